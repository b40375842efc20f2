/*
 * Pet that keeps dropping an ItemHold instance into the coins container after a random delay
 * between dropItem_Min and dropItem_Max, except in battle mode. The speed-up methods shorten that
 * delay. GetParameter and SetParameter expose speed and both limits to the test screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Vert : Pet_Fish
{
	[SerializeField]
	private GameObject ItemHold;
	[SerializeField]
	private float dropItem_Min;
	[SerializeField]
	private float dropItem_Max;
	private float dropItemTime;
	private Transform Coins;

	public override void Start ()
	{
		base.Start ();
		Coins = GamePlayController.Instance._Coins;
		StartCoroutine (SpawnItem ());
	}

	virtual public IEnumerator SpawnItem ()
	{
		float time = 0;
		dropItemTime = Random.Range (dropItem_Min, dropItem_Max);
		// The wait counts scaled deltaTime, so it stops while the time scale is zero.
		while (time < dropItemTime) {
			time += Time.deltaTime;
			yield return null;
		}
		if (GamePlayController.Instance.currentMode != Mode.Battle) {
			GameObject temp = Instantiate (ItemHold, transform.position, Quaternion.identity) as GameObject;
			temp.transform.SetParent (Coins);
		}
		// Each cycle starts a new coroutine, which picks a new delay.
		StartCoroutine (SpawnItem ());
	}

	public void StartSpeedUpSpawnItem (float speed)
	{
		// Divides the minimum by speed and uses it as a fixed delay. Setting dropItemTime to 0
		// ends the current wait on the next frame. For example, min 6 at speed 2 gives drops every
		// 3 seconds.
		dropItem_Min /= speed;
		dropItem_Max = dropItem_Min;
		dropItemTime = 0;
	}

	public void StopSpeedUpSpawnItem (float speed)
	{
		// Multiplies the minimum back and sets the maximum to three times it, whatever it was
		// before. For example, 3 at speed 2 gives min 6 and max 18.
		dropItem_Min *= speed;
		dropItem_Max = dropItem_Min * 3;
	}

	#region  ModifyParameter::GetParameter+SetParameter

	public override float[] GetParameter ()
	{
		float[] temp = new float[3];
		temp [0] = speed;
		temp [1] = dropItem_Min;
		temp [2] = dropItem_Max;
		return temp;
	}

	public override void SetParameter (float[] newValue)
	{
		// An entry of negative infinity leaves the current value unchanged.
		if (!float.IsNegativeInfinity (newValue [0]))
			speed = newValue [0];
		if (!float.IsNegativeInfinity (newValue [1]))
			dropItem_Min = newValue [1];
		if (!float.IsNegativeInfinity (newValue [2]))
			dropItem_Max = newValue [2];
	}

	#endregion
}
