using UnityEngine;

/// <summary>
/// Alien that wanders and, instead of eating, launches an energy ball at a fish every launchDelay
/// seconds; a ball shot back hurts it.
/// </summary>
public class Ulysses : Launcher
{
	[SerializeField]
	private GameObject energyBallPrefab;

	protected override void Launch()
	{
		Instantiate(energyBallPrefab, transform.position, Quaternion.identity).GetComponent<EnergyBall>().Init(this);
	}
}
