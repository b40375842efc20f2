/*
 * Pet that shoots food once RequestFood is called. FeedFish waits for the request, then fires one
 * food, or three half a second apart when upgraded, waits for the countdown and starts again.
 * canFeedFood is false while a shot and its countdown are running. Start and OnDestroy call
 * InitPet on the guppies and breeders in the fish container.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Zorf : Pet_Fish
{
	[SerializeField]
	private GameObject[] Food;
	private Transform _Foods;
	[HideInInspector]
	public bool canFeedFood = false;
	private bool feedFood = false;
	[SerializeField]
	private float countdownTime;
	[SerializeField]
	private float countdownTime_Upgrade;
	public float Force;

	public override void Start ()
	{
		_Foods = GamePlayController.Instance._ZorfFoods;
		base.Start ();
		// An upgraded pet uses countdownTime_Upgrade from then on, so GetParameter reports the
		// same value in slots 1 and 2.
		if (isUpgraded) {
			countdownTime = countdownTime_Upgrade;
		}
		Debug.Log (isUpgraded);
		StartCoroutine (FeedFish ());
		// canFeedFood becomes true only after the feeding loop has started.
		canFeedFood = true;
		ResetInitPet ();
	}

	#region override

	protected override void ResetInitPet ()
	{
		Guppy[] FishesList1 = GamePlayController.Instance._Fishes.GetComponentsInChildren<Guppy> ();
		foreach (Guppy nam in FishesList1) {
			nam.InitPet ();
		}

		Breeder[] FishesList2 = GamePlayController.Instance._Fishes.GetComponentsInChildren<Breeder> ();
		foreach (Breeder nam in FishesList2) {
			nam.InitPet ();
		}
	}
	#endregion

	public void RequestFood ()
	{
		feedFood = true;
		Debug.Log ("RequestFood");
	}

	public IEnumerator FeedFish ()
	{
		// Checks once per frame until RequestFood sets the flag.
		while (!feedFood) {
			yield return null;
		}
		canFeedFood = false;
		// In battle mode the request is used up without a shot or a countdown.
		if (GamePlayController.Instance.currentMode != Mode.Battle) {
			// A negative x scale gives a positive force and any other scale a negative one. For
			// example, Force 50 with scale 1 becomes -50.
			if (transform.localScale.x < 0) {
				Force = Mathf.Abs (Force);
			} else {
				Force = -Mathf.Abs (Force);
			}
			if (isUpgraded) {
				// Upgraded shots fire in the order food 2, 1, 0.
				ShootFood (2);
				yield return new WaitForSeconds (0.5f);
				ShootFood (1);
				yield return new WaitForSeconds (0.5f);
				ShootFood (0);
			} else {
				ShootFood (1);
			}
			yield return new WaitForSeconds (countdownTime);
		}
		// Requests that arrive during the countdown are cleared here before the next wait starts.
		feedFood = false;
		canFeedFood = true;
		StartCoroutine (FeedFish ());
	}

	private void ShootFood (int foodIndex)
	{
		GameObject foodFlying = Instantiate (Food [foodIndex], transform.position, Quaternion.identity, _Foods) as GameObject;
		// The upward part is 0.8 of the horizontal size; for example, Force 100 gives (100, 80).
		foodFlying.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (Force, Mathf.Abs (Force) * 0.8f));
		foodFlying.GetComponent<Food> ().IsShooted = true;
	}

	private void OnDestroy ()
	{
		gameObject.transform.parent = null;
		// Guppies and breeders are re-initialised once this pet is removed.
		ResetInitPet ();

	}

	#region  ModifyParameter::GetParameter+SetParameter

	public override float[] GetParameter ()
	{
		float[] temp = new float[3];
		temp [0] = speed;
		temp [1] = countdownTime;
		temp [2] = countdownTime_Upgrade;
		return temp;
	}

	public override void SetParameter (float[] newValue)
	{
		// An entry of negative infinity keeps the current value.
		if (!float.IsNegativeInfinity (newValue [0]))
			speed = newValue [0];
		if (!float.IsNegativeInfinity (newValue [1]))
			countdownTime = newValue [1];
		if (!float.IsNegativeInfinity (newValue [2]))
			countdownTime_Upgrade = newValue [2];
	}

	#endregion
}
