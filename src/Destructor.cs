using System.Collections;
using UnityEngine;

/// <summary>
/// Alien that walks the tank floor and, instead of eating, launches a homing missile at a fish every
/// launchDelay seconds.
/// </summary>
public class Destructor : Enemies
{
	[SerializeField]
	private GameObject missilePrefab;
	[SerializeField]
	private float launchDelay;
	[SerializeField]
	private float floorHeight = 1.2f;

	protected override void Start()
	{
		base.Start();
		transform.position = new Vector3(transform.position.x, GamePlayController.Instance.tank_minY + floorHeight, 0);
		StartCoroutine(LaunchMissile());
	}

	IEnumerator LaunchMissile()
	{
		yield return new WaitForSeconds(launchDelay);
		if (IsDead)
			yield break;
		Instantiate(missilePrefab, transform.position, Quaternion.identity).GetComponent<Missile>().Init(this);
		StartCoroutine(LaunchMissile());
	}

	/// <summary>
	/// A random fish for a missile; its own target stays unset so it keeps wandering.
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

	public override void Movement()
	{
		base.Movement();
		if (!IsDead)
			myBody.velocity = new Vector2(myBody.velocity.x, 0);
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
