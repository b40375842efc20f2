using UnityEngine;

/// <summary>
/// The aliens by EnemyName, Sylvester's smaller forms, and the missile, energy ball and portal they
/// use. Sizes and speeds are in pixels: the world is the screen.
/// </summary>
static partial class Prefabs
{
	/// <summary>Sylvester's forms f1 and f2; f2 is the mini Sylvester that Cyrax brings.</summary>
	public static GameObject[] SylvesterForms;
	/// <summary>The portal Cyrax's aliens and the final boss's pets pass through.</summary>
	public static GameObject Portal;

	const int ShootingLayer = 13;

	static partial void CreateAliens()
	{
		Portal = Engine.NewPrefab("Portal");
		Portal.AddComponent<SpriteRenderer>();
		Build.Animator(Portal).enabled = false;
		var coin = AlienCoin();

		Aliens = new GameObject[8];
		Aliens[(int)EnemyName.Sylvester] = Sylvester("Sylvester", 3, 80, 100, coin);
		SylvesterForms = new[] { Sylvester("SylvesterF1", 2, 60, 60, coin), Sylvester("MiniSylvester", 1, 40, 30, coin) };

		var balrog = Alien<Balrog>("Balrog", EnemyName.Balrog, 100, 80, 200, 5, coin);
		balrog.GetComponent<Balrog>().Set("speedUpClip", Build.Clip("Balrog speed up"))
			.Set("delaySpeedUpTime", 4f).Set("speedUpDuration", 2f).Set("speedChange", 300f);
		Aliens[(int)EnemyName.Balrog] = balrog;

		var gus = Alien<Gus>("Gus", EnemyName.Gus, 90, 50, 30, 5, coin);
		gus.GetComponent<Gus>().Set("foodDamage", 10);
		Aliens[(int)EnemyName.Gus] = gus;

		var destructor = Alien<Destructor>("Destructor", EnemyName.Destructor, 100, 40, 150, 0, coin);
		destructor.GetComponent<Destructor>().Set("missilePrefab", Shot<Missile>("Missile", 80)).Set("launchDelay", 4f).Set("floorHeight", 40f);
		Aliens[(int)EnemyName.Destructor] = destructor;

		var ulysses = Alien<Ulysses>("Ulysses", EnemyName.Ulysses, 90, 50, 250, 0, coin);
		ulysses.GetComponent<Ulysses>().Set("energyBallPrefab", Shot<EnergyBall>("EnergyBall", 70)).Set("launchDelay", 4f);
		Aliens[(int)EnemyName.Ulysses] = ulysses;

		var squid = Alien<PsychoSquid>("PsychoSquid", EnemyName.PsychoSquid, 90, 60, 100, 4, coin);
		squid.GetComponent<PsychoSquid>().Set("attackModeDuration", 5f).Set("calmModeDuration", 3f);
		Aliens[(int)EnemyName.PsychoSquid] = squid;

		Aliens[(int)EnemyName.Bilaterus] = Bilaterus(coin);

		var cyrax = Alien<Cyrax>("Cyrax", EnemyName.Cyrax, 140, 30, 25, 0, null);
		cyrax.GetComponent<Cyrax>().Set("miniSylvester", SylvesterForms[1]).Set("portalPrefab", Portal)
			.Set("AlienList", new[] { Aliens[0], Aliens[1], Aliens[4], Aliens[3] })
			.Set("timeDelaySpawnMiniSylvester", 8f).Set("timePortal", 1.5f).Set("timeDelaySpawnAliens", 10f).Set("timeStartSpawnAliens", 5f);
		Aliens[(int)EnemyName.Cyrax] = cyrax;
	}

	/// <summary>What a dead alien drops: a coin worth more than the fish's.</summary>
	static GameObject AlienCoin()
	{
		var coin = Engine.NewPrefab("Diamond");
		coin.layer = 12;
		coin.tag = "Money";
		coin.AddComponent<Rigidbody2D>().gravityScale = 0;
		coin.AddComponent<BoxCollider2D>().size = new Vector2(40, 40);
		coin.AddComponent<Money>().Set("money", 200).Set("speed", 40f);
		return coin;
	}

	static GameObject Sylvester(string name, int level, float size, int hp, GameObject coin)
	{
		var go = Alien<Sylvester>(name, EnemyName.Sylvester, size, 100, hp, 4, coin);
		go.GetComponent<Sylvester>().level = level;
		return go;
	}

	/// <summary>
	/// An alien: a trigger body that eats fish, a ShootingZone child that clicks reach, a health
	/// bar, and FishBound to keep it in the tank.
	/// </summary>
	static GameObject Alien<T>(string name, EnemyName type, float size, float speed, int hp, float eatingDelay, GameObject coin) where T : Enemies
	{
		var go = Engine.NewPrefab(name);
		go.tag = "Enemies";
		Body(go, size);
		go.AddComponent<FishBound>();
		var bar = HealthBar(go.transform, size);
		var alien = go.AddComponent<T>();
		alien.alienType = type;
		alien.ItemHold = coin;
		alien.Set("speed", speed).Set("maxHP", hp).Set("delayEatingDuration", eatingDelay).Set("healthBar", bar)
			.Set("roarClip", Build.Clip(name + " roar")).Set("dieClip", Build.Clip(name + " die"));
		return go;
	}

	/// <summary>Rigidbody without gravity, animator, trigger collider, and the ShootingZone child (returned).</summary>
	static BoxCollider2D Body(GameObject go, float size, bool shootable = true)
	{
		go.AddComponent<Rigidbody2D>().gravityScale = 0;
		Build.Animator(go);
		var box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(size, size * 0.75f);
		box.isTrigger = true;
		if (shootable)
		{
			var zone = Build.Obj("ShootingZone", go.transform);
			zone.tag = "ShootingZone";
			zone.layer = ShootingLayer;
			// Square, a little taller than the body, so a knocked-back alien is still under the pointer.
			var hit = zone.AddComponent<BoxCollider2D>();
			hit.size = new Vector2(size, size);
			hit.isTrigger = true;
			return hit;
		}
		return null;
	}

	static SpriteRenderer HealthBar(Transform parent, float size)
	{
		var bar = Build.Obj("HealthBar", parent, 0, size * 0.5f);
		return Build.Obj<SpriteRenderer>("Bar", bar.transform);
	}

	/// <summary>
	/// Bilaterus: two heads and three body parts in a line; the shared health bar starts on the
	/// first head, so every direct child is a part with SetParameter.
	/// </summary>
	static GameObject Bilaterus(GameObject coin)
	{
		var go = Engine.NewPrefab("Bilaterus");
		go.tag = "Enemies";
		var head1 = Part<BilaterusHead>("Head1", go.transform, -120);
		var bar = HealthBar(head1.transform, 70);
		var head2 = Part<BilaterusHead>("Head2", go.transform, 120);
		var body = new BilaterusBody[3];
		for (int i = 0; i < 3; i++)
			body[i] = Part<BilaterusBody>("Body" + (i + 1), go.transform, -60 + 60 * i);
		head1.Set("bilaterusHealthBar", bar);
		head2.Set("bilaterusHealthBar", bar);
		var bilaterus = go.AddComponent<Bilaterus>();
		bilaterus.alienType = EnemyName.Bilaterus;
		bilaterus.ItemHold = coin;
		bilaterus.Set("head1", head1).Set("head2", head2).Set("bodyParts", body).Set("healthBar", bar)
			.Set("changeHeadTime", 6f).Set("HPLostLimit", 100).Set("maxHP", 200).Set("speed", 60f).Set("delayEatingDuration", 5f)
			.Set("roarClip", Build.Clip("Bilaterus roar")).Set("dieClip", Build.Clip("Bilaterus die"));
		return go;
	}

	static T Part<T>(string name, Transform parent, float x) where T : Enemies
	{
		var go = Build.Obj(name, parent, x);
		bool head = typeof(T) == typeof(BilaterusHead);
		Body(go, head ? 70 : 60, head);
		if (head)
			go.AddComponent<FishBound>();
		var part = go.AddComponent<T>();
		part.alienType = EnemyName.Bilaterus;
		return part.Set("speed", 60f).Set("maxHP", 200).Set("delayEatingDuration", 5f);
	}

	/// <summary>A Destructor's missile or an Ulysses' energy ball: a homing trigger body with an aim mark.</summary>
	static GameObject Shot<T>(string name, float speed) where T : MonoBehaviour
	{
		var go = Engine.NewPrefab(name);
		go.tag = name;
		// The zone is larger, so it meets a fish or alien before the body does.
		Body(go, 40).size = new Vector2(60, 60);
		var aim = Build.Obj<SpriteRenderer>("Aim", go.transform);
		aim.gameObject.SetActive(false);
		var shot = go.AddComponent<T>().Set("aimEffect", aim.transform).Set("speed", speed);
		if (shot is Missile)
			shot.Set("HP", 3);
		return go;
	}
}
