using System.Collections;
using UnityEngine;

/// <summary>
/// Alien that turns between a calm spell, when it only drifts and nothing hurts it, and an attack
/// spell, when it hunts fish and can be fought.
/// </summary>
public class PsychoSquid : Enemies
{
	[SerializeField]
	private float attackModeDuration, calmModeDuration;
	private bool attackMode;

	protected override void Start()
	{
		base.Start();
		StartCoroutine(SwitchMode());
	}

	public bool IsAttackMode()
	{
		return attackMode;
	}

	IEnumerator SwitchMode()
	{
		while (!IsDead)
		{
			yield return new WaitForSeconds(attackMode ? attackModeDuration : calmModeDuration);
			attackMode = !attackMode;
			myAni.SetBool("Attack", attackMode);
		}
	}

	public override Transform FindTarget()
	{
		if (attackMode)
			return base.FindTarget();
		target = null;
		return null;
	}

	public override void DeplayWhenBeShoot(Vector3 bulletPos, int damage, float time)
	{
		base.DeplayWhenBeShoot(bulletPos, attackMode ? damage : 0, time);
	}

	public override bool PetAttack(int damage)
	{
		return attackMode && base.PetAttack(damage);
	}

	protected override void OnTriggerEnter2D(Collider2D collision)
	{
		if (attackMode)
			base.OnTriggerEnter2D(collision);
	}

	// A fish it drifted onto while calm is eaten once the attack starts.
	private void OnTriggerStay2D(Collider2D collision)
	{
		OnTriggerEnter2D(collision);
	}

	public override float[] GetParameter()
	{
		return new float[] { speed, maxHP, delayEatingDuration, attackModeDuration, calmModeDuration };
	}

	public override void SetParameter(float[] newValue)
	{
		base.SetParameter(newValue);
		if (!float.IsNegativeInfinity(newValue[3]))
			attackModeDuration = newValue[3];
		if (!float.IsNegativeInfinity(newValue[4]))
			calmModeDuration = newValue[4];
	}
}
