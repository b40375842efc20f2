using System.Collections;
using UnityEngine;

/// <summary>
/// Alien that wanders and, instead of eating, launches an energy ball at a fish every launchDelay
/// seconds; a ball shot back hurts it.
/// </summary>
public class Ulysses : Enemies
{
	[SerializeField]
	private GameObject energyBallPrefab;
	[SerializeField]
	private float launchDelay;

	protected override void Start()
	{
		base.Start();
		StartCoroutine(LaunchEnergyBall());
	}

	IEnumerator LaunchEnergyBall()
	{
		yield return new WaitForSeconds(launchDelay);
		if (IsDead)
			yield break;
		Instantiate(energyBallPrefab, transform.position, Quaternion.identity).GetComponent<EnergyBall>().Init(this);
		StartCoroutine(LaunchEnergyBall());
	}

	/// <summary>
	/// A random fish for a ball; its own target stays unset so it keeps wandering.
	/// </summary>
	public override Transform FindTarget()
	{
		return Fishes.childCount > 0 ? Fishes.GetChild(Random.Range(0, Fishes.childCount)) : null;
	}

	// It never gets hungry.
	protected override IEnumerator DelayEating(float time)
	{
		yield break;
	}

	public override float[] GetParameter()
	{
		return new float[] { speed, maxHP, launchDelay };
	}

	public override void SetParameter(float[] newValue)
	{
		if (!float.IsNegativeInfinity(newValue[0]))
			speed = newValue[0];
		if (!float.IsNegativeInfinity(newValue[1]))
			maxHP = (int)newValue[1];
		if (!float.IsNegativeInfinity(newValue[2]))
			launchDelay = newValue[2];
	}
}
