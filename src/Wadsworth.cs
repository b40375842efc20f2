/*
 * Pet that holds guppies. AddGuppy takes a guppy out of play by deactivating and detaching it and
 * lowering the active fish count. ReleaseGuppy puts every held guppy back at the pet's position.
 * In FixedUpdate, leaving cruise mode moves the pet to the tank centre once per change and opens
 * its mouth if a living guppy has warsworth set; returning to cruise releases the guppies.
 * ResetInitPet calls InitPet on every guppy under the fish container.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Wadsworth : Pet_Fish
{
	/// <summary>
	/// Guppies held outside cruise. They stay inactive and outside the fish container until
	/// released.
	/// </summary>
	private List<GameObject> guppyList;
	private Transform Fishes;
	/// <summary>
	/// Set once the battle transition has run, so the transition happens only once per non-cruise
	/// period.
	/// </summary>
	private bool isBattleMode = false;
	[HideInInspector]
	public bool hasGuppy = false;
	private Vector3 centerPos;

	public override void Start ()
	{
		guppyList = new List<GameObject> ();
		Fishes = GamePlayController.Instance._Fishes;
		// Centre of the tank from the controller's bounds; the pet moves here when cruise mode
		// ends.
		centerPos = new Vector3 (
			(GamePlayController.Instance.tank_minX + GamePlayController.Instance.tank_maxX) / 2,
			(GamePlayController.Instance.tank_minY + GamePlayController.Instance.tank_maxY) / 2, 0);
		base.Start ();
		// Runs only when this is the only Wadsworth among the pets.
		if (GamePlayController.Instance._Pets.GetComponentsInChildren<Wadsworth> ().Length == 1) {
			ResetInitPet ();
		}
	}

	public int CountGuppy ()
	{
		if (!hasGuppy)
			return 0;
		return guppyList.Count;
	}

	#region override

	protected override void ResetInitPet ()
	{
		Guppy[] FishesList = Fishes.GetComponentsInChildren<Guppy> ();
		foreach (Guppy nam in FishesList) {
			nam.InitPet ();
		}
	}
	#endregion

	public void CheckOpenMouth ()
	{
		Guppy[] temp = Fishes.GetComponentsInChildren<Guppy> ();
		bool isHavingFishGotEaten = false;
		foreach (Guppy one in temp) {
			// Any living guppy with warsworth set keeps this pet's mouth open. Otherwise every
			// Wadsworth closes its mouth.
			if (!one.IsDead && one.warsworth != null) {
				isHavingFishGotEaten = true;
				break;
			}
		}
		if (!isHavingFishGotEaten) {
			Wadsworth[] list = GamePlayController.Instance._Pets.GetComponentsInChildren<Wadsworth> ();
			foreach (Wadsworth one in list) {
				one.CloseMouth ();
			}
		} else {
			myAni.SetBool ("OpenMouth", true);
		}
	}

	public void CloseMouth ()
	{
		myAni.SetBool ("OpenMouth", false);
	}

	public void AddGuppy (GameObject newGuppy)
	{
		guppyList.Add (newGuppy);
		newGuppy.SetActive (false);
		hasGuppy = true;
		// Once detached and inactive, the guppy is no longer found under _Fishes.
		newGuppy.transform.parent = null;
		CheckOpenMouth ();
		// Each held guppy lowers the active count, and ReleaseGuppy adds one back for each guppy.
		GamePlayController.Instance.activeFishCount--;
	}

	/// <summary>
	/// Each released guppy counts as an active fish again.
	/// playAnimation need to be false when change scene
	/// </summary>
	/// <param name="playAnimation"> Play animation = true, no animation = false</param>
	private void ReleaseGuppy (bool playAnimation = true)
	{
		if (playAnimation)
			myAni.SetBool ("OpenMouth", true);
		// Guppies reappear at the pet's position under _Fishes, and their coroutines, stopped when
		// they were deactivated, are restarted through RestartCoroutine.
		foreach (GameObject onefish in guppyList) {
			onefish.transform.position = this.transform.position;
			onefish.transform.parent = GamePlayController.Instance._Fishes;
			onefish.SetActive (true);
			onefish.GetComponent<Guppy> ().RestartCoroutine ();
			GamePlayController.Instance.activeFishCount++;
		}
		guppyList.Clear ();
		hasGuppy = false;
		if (playAnimation)
			StartCoroutine (DelayCloseMouth ());
	}

	private IEnumerator DelayCloseMouth ()
	{
		yield return new WaitForSeconds (0.8f);
		myAni.SetBool ("OpenMouth", false);
	}

	private void FixedUpdate ()
	{
		// Outside cruise the pet's own velocity is zeroed, and the tween below moves it instead.
		if (GamePlayController.Instance.currentMode == Mode.Cruise)
			Movement ();
		else
			myBody.velocity = Vector3.zero;
		if (GamePlayController.Instance.currentMode != Mode.Cruise && !isBattleMode) {
			isBattleMode = true;
			CheckOpenMouth ();
			float tempFlipX = FishMovement.x;
			// FishMovement points towards the centre with length 2. The previous x is passed to
			// _UpdateScale.
			FishMovement = Vector3.Normalize (new Vector3 (centerPos.x - transform.position.x, centerPos.y - transform.position.y, 0)) * 2;
			//			pet's speed when battle mode is 2
			_UpdateScale (tempFlipX);
			// Reaches the centre over 3 seconds.
			transform.DOMove (centerPos, 3);
		} else if (GamePlayController.Instance.currentMode == Mode.Cruise && isBattleMode) {
			isBattleMode = false;
			ReleaseGuppy ();
		}
	}

	private void OnDestroy ()
	{
		// Releases without animation, then detaches itself so the count below leaves it out. Any
		// remaining Wadsworth pets then re-initialise the guppies.
		ReleaseGuppy (false);
		gameObject.transform.parent = null;
		if (GamePlayController.Instance._Pets.GetComponentsInChildren<Wadsworth> ().Length > 0) {
			ResetInitPet ();
		}
	}

	#region  ModifyParameter::GetParameter+SetParameter

	public override float[] GetParameter ()
	{
		float[] temp = new float[1];
		temp [0] = speed;
		return temp;
	}

	public override void SetParameter (float[] newValue)
	{
		if (!float.IsNegativeInfinity (newValue [0]))
			speed = newValue [0];
	}

	#endregion
}
