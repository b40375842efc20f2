using System.Collections;
using UnityEngine;

/// <summary>
/// Alien that, instead of eating, launches a homing shot at a random fish every launchDelay seconds.
/// </summary>
public abstract class Launcher : Enemies
{
	[SerializeField]
	private float launchDelay;

	protected override void Start()
	{
		base.Start();
		StartCoroutine(LaunchShots());
	}

	IEnumerator LaunchShots()
	{
		yield return new WaitForSeconds(launchDelay);
		if (IsDead)
			yield break;
		Launch();
		StartCoroutine(LaunchShots());
	}

	protected abstract void Launch();

	/// <summary>
	/// A random fish for a shot; its own target stays unset so it keeps wandering.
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
