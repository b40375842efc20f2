using UnityEngine;

/// <summary>
/// Alien that is fought by feeding it: it goes for the food first, each piece it eats costs it HP
/// until it bursts, and bullets do not hurt it. Without food it hunts fish.
/// </summary>
public class Gus : Enemies
{
	[SerializeField]
	private int foodDamage;

	public override Transform FindTarget()
	{
		Transform foods = GamePlayController.Instance._Foods;
		if (foods.childCount == 0)
			return base.FindTarget();
		target = foods.GetChild(0);
		return target;
	}

	public override void DeplayWhenBeShoot(Vector3 bulletPos, int damage, float time)
	{
	}

	protected override void OnTriggerEnter2D(Collider2D collision)
	{
		Food food = collision.tag == "Food" ? collision.GetComponent<Food>() : null;
		if (IsDead || food == null || food.isEaten)
		{
			base.OnTriggerEnter2D(collision);
			return;
		}
		food.isEaten = true;
		Destroy(food.gameObject);
		HPChanged(-foodDamage);
	}

	public override float[] GetParameter()
	{
		return new float[] { speed, maxHP, delayEatingDuration, foodDamage };
	}

	public override void SetParameter(float[] newValue)
	{
		base.SetParameter(newValue);
		if (!float.IsNegativeInfinity(newValue[3]))
			foodDamage = (int)newValue[3];
	}
}
