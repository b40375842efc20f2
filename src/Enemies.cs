using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the aliens: roars on arrival, chases and eats the nearest fish, wanders while full, is
/// knocked back and worn down by shots, and drops its item when it dies. The last alien to die
/// brings the tank back to the peaceful mode.
/// </summary>
public abstract class Enemies : MonoBehaviour
{
	public EnemyName alienType;
	[SerializeField]
	protected float speed;
	[SerializeField]
	protected int maxHP;
	[SerializeField]
	protected float delayEatingDuration;
	[SerializeField]
	protected SpriteRenderer healthBar;
	[SerializeField]
	protected AudioClip roarClip, dieClip;
	[SerializeField]
	protected GameObject portalPrefab;
	public GameObject ItemHold;

	protected int HP;
	protected bool IsDead;
	protected bool isFull;
	protected bool isUpgraded;
	protected Rigidbody2D myBody;
	protected Animator myAni;
	protected Transform target;
	protected Transform Fishes;
	protected Transform EnemyContainer;
	protected Vector3 EnemiesMovement;
	protected Vector2 avoidVelo;
	protected float deplayTime;
	protected Vector3 healthBarScale;

	protected virtual void Start()
	{
		isUpgraded = GameData.playerData.currentTank > 4;
		myBody = GetComponent<Rigidbody2D>();
		myAni = GetComponent<Animator>();
		Fishes = GamePlayController.Instance._Fishes;
		EnemyContainer = GamePlayController.Instance._Enemies;

		GameManager.SoundAudio.PlayOneShot(roarClip);
		healthBarScale = healthBar.transform.parent.localScale;
		EnemiesMovement = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
		_UpdateScale(0);
		HP = maxHP;
		HPChanged(0);
		InitPet();

		// It arrives full, so it wanders a while before it hunts.
		isFull = true;
		StartCoroutine(DelayEating(delayEatingDuration));
		StartCoroutine(ChangedMovement(3f));
	}

	/// <summary>
	/// The health bar shows only while a Blip is in the tank, as the fish's hunger does.
	/// </summary>
	public virtual void InitPet()
	{
		if (healthBar != null)
			healthBar.transform.parent.gameObject.SetActive(GamePlayController.Instance._Pets.GetComponentInChildren<Blip>() != null);
	}

	private void FixedUpdate()
	{
		Movement();
	}

	public virtual void Movement()
	{
		if (IsDead)
			return;
		if (deplayTime > 0)
		{
			myBody.velocity = avoidVelo;
			deplayTime -= Time.deltaTime;
			return;
		}
		if (!isFull)
		{
			FindTarget();
			if (target != null)
			{
				float tempX = EnemiesMovement.x;
				EnemiesMovement = Vector3.Normalize(new Vector3(target.position.x - transform.position.x, target.position.y - transform.position.y, 0));
				_UpdateScale(tempX);
			}
		}
		myBody.velocity = EnemiesMovement * speed;
	}

	/// <summary>
	/// Sets target to the nearest live fish and returns it (null when there is none).
	/// </summary>
	public virtual Transform FindTarget()
	{
		target = null;
		float distance = float.MaxValue;
		foreach (Transform fish in Fishes)
		{
			float tempDis = Vector2.Distance(fish.position, transform.position);
			if (tempDis < distance && !fish.GetComponent<Fish>().IsDead)
			{
				distance = tempDis;
				target = fish;
			}
		}
		return target;
	}

	/// <summary>
	/// Faces the way it moves (the art faces right); the health bar is turned back so it never shows
	/// mirrored.
	/// </summary>
	protected void _UpdateScale(float tempX)
	{
		if (tempX * EnemiesMovement.x > 0)
			return;
		Vector3 scale = transform.localScale;
		if (EnemiesMovement.x > 0)
			scale.x = Mathf.Abs(scale.x);
		else if (EnemiesMovement.x < 0)
			scale.x = -Mathf.Abs(scale.x);
		transform.localScale = scale;
		if (healthBar != null)
			healthBar.transform.parent.localScale = new Vector3(scale.x < 0 ? -healthBarScale.x : healthBarScale.x, healthBarScale.y, healthBarScale.z);
	}

	public void HPChanged(int change)
	{
		HP += change;
		if (healthBar != null)
		{
			Vector3 scale = healthBar.transform.localScale;
			scale.x = HP > 0 ? (float)HP / maxHP : 0;
			healthBar.transform.localScale = scale;
		}
		if (HP <= 0)
			DiedDropItem();
	}

	public void DeplayWhenBeShoot(Vector3 bulletPos, int damage)
	{
		DeplayWhenBeShoot(bulletPos, damage, 0.3f);
	}

	/// <summary>
	/// A shot costs HP and knocks the alien away from the bullet for the given time.
	/// </summary>
	public virtual void DeplayWhenBeShoot(Vector3 bulletPos, int damage, float time)
	{
		target = null;
		avoidVelo = new Vector2(transform.position.x - bulletPos.x, transform.position.y - bulletPos.y) * 3;
		deplayTime = time;
		HPChanged(-damage);
	}

	/// <summary>
	/// A fighting pet's hit; false when it does not count.
	/// </summary>
	public virtual bool PetAttack(int damage)
	{
		if (IsDead)
			return false;
		HPChanged(-damage);
		return true;
	}

	public virtual void DiedDropItem()
	{
		if (IsDead)
			return;
		IsDead = true;
		// Leaves the container first, so an empty container means it was the last alien.
		transform.parent = null;
		if (EnemyContainer.childCount < 1)
			GamePlayController.Instance.ChangeMode(Mode.Normal, false);
		GameManager.SoundAudio.PlayOneShot(dieClip);
		if (ItemHold != null)
			Instantiate(ItemHold, transform.position, Quaternion.identity, GamePlayController.Instance._Coins);
		StartCoroutine(Die());
	}

	protected virtual IEnumerator Die()
	{
		myBody.velocity = Vector2.zero;
		myAni.SetTrigger("Die");
		yield return new WaitForSeconds(0.8f);
		Destroy(gameObject);
	}

	protected virtual IEnumerator DelayEating(float time)
	{
		yield return new WaitForSeconds(time);
		isFull = false;
		// A fish already touching raises no new trigger, so it is eaten here.
		if (FindTarget() != null)
		{
			Collider2D fish = target.GetComponent<Collider2D>();
			if (fish != null && fish.IsTouching(GetComponent<Collider2D>()))
				OnTriggerEnter2D(fish);
		}
	}

	/// <summary>
	/// Picks a new wander heading every interval while it has no live target.
	/// </summary>
	protected virtual IEnumerator ChangedMovement(float time)
	{
		if (!IsDead && (target == null || !target.gameObject.activeInHierarchy))
		{
			float tempX = EnemiesMovement.x;
			EnemiesMovement = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
			_UpdateScale(tempX);
		}
		yield return new WaitForSeconds(time);
		StartCoroutine(ChangedMovement(time));
	}

	protected virtual void OnTriggerEnter2D(Collider2D collision)
	{
		if (IsDead || isFull || collision.gameObject.layer != 9)
			return;
		if (collision.GetComponent<Fish>().BeEaten())
		{
			target = null;
			isFull = true;
			StartCoroutine(DelayEating(delayEatingDuration));
		}
	}

	/// <summary>
	/// The tunable values, in the order SetParameter reads them: speed, max HP, eating delay.
	/// </summary>
	public virtual float[] GetParameter()
	{
		return new float[] { speed, maxHP, delayEatingDuration };
	}

	/// <summary>
	/// Negative infinity marks a value to keep.
	/// </summary>
	public virtual void SetParameter(float[] newValue)
	{
		if (!float.IsNegativeInfinity(newValue[0]))
			speed = newValue[0];
		if (!float.IsNegativeInfinity(newValue[1]))
			maxHP = (int)newValue[1];
		if (!float.IsNegativeInfinity(newValue[2]))
			delayEatingDuration = newValue[2];
	}
}
