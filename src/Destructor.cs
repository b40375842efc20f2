using UnityEngine;

/// <summary>
/// Alien that walks the tank floor and, instead of eating, launches a homing missile at a fish every
/// launchDelay seconds.
/// </summary>
public class Destructor : Launcher
{
	[SerializeField]
	private GameObject missilePrefab;
	[SerializeField]
	private float floorHeight = 1.2f;

	protected override void Start()
	{
		base.Start();
		transform.position = new Vector3(transform.position.x, GamePlayController.Instance.tank_minY + floorHeight, 0);
	}

	protected override void Launch()
	{
		Instantiate(missilePrefab, transform.position, Quaternion.identity).GetComponent<Missile>().Init(this);
	}

	public override void Movement()
	{
		base.Movement();
		if (!IsDead)
			myBody.velocity = new Vector2(myBody.velocity.x, 0);
	}
}
