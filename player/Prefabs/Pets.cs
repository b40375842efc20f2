using UnityEngine;

/// <summary>
/// The pets by PetName (Guppy is Presto's guppy form) and the items they make: Niko's pearl, Zorf's
/// food (the fish's), Vert's coin, Shrapnel's bomb, Amp's pearls.
/// </summary>
static partial class Prefabs
{
	static partial void CreatePets()
	{
		Pets = new GameObject[21];
		var guppy = Fish[(int)FishName.Guppy];

		Pet<Stinky>(PetName.Stinky, 60).Set("TimeChangeWhenSeenMoney", 0.5f).Set("speed_Upgrade", 100f);
		var niko = Pet<Niko>(PetName.Niko, 0, "Niko", 14);
		niko.Set("timePearl", 20f).Set("timePearl_Upgrade", 15f).Set("Pearls", Item<Money>("Pearl", 250, 0))
			.Set("openClip", Build.Clip("Niko Open")).Set("closeClip", Build.Clip("Niko Close"));
		var itchy = Pet<Itchy>(PetName.Itchy, 40);
		itchy.timeChangedInAttack = 0.3f;
		itchy.Set("speed_Upgrade", 60f).Set("AttackDamage", 10).Set("AttackDamage_Upgrade", 20).Set("delayAttackTime", 0.5f)
			.Set("delayAttackTime_Upgrade", 0.3f).Set("attackClip", Build.Clip("Itchy Attack"));
		var prego = Pet<Prego>(PetName.Prego, 30);
		prego.breedTime = 2;
		prego.delayTime = 20;
		prego.smallGuppy = guppy;
		prego.Set("babyClip", Build.Clip("Prego Baby"));
		Pet<Zorf>(PetName.Zorf, 30).Set("Food", Food).Set("countdownTime", 5f).Set("countdownTime_Upgrade", 3f).Force = 150;
		Pet<Clyde>(PetName.Clyde, 40).Set("timeChangeWhenSeenMoney", 0.3f);
		Pet<Vert>(PetName.Vert, 30).Set("ItemHold", Item<Money>("Gold Coin", 35, 40)).Set("dropItem_Min", 10f).Set("dropItem_Max", 20f);
		var rufus = Pet<Rufus>(PetName.Rufus, 40);
		rufus.AttackDamage = 10;
		rufus.timeChangedInAttack = 0.3f;
		rufus.Set("delayAttackTime", 0.5f).Set("attackClip", Build.Clip("Rufus Attack"));
		var meryl = Pet<Meryl>(PetName.Meryl, 30);
		meryl.speedUpAmount = 2;
		meryl.Set("delayTime", 20f).Set("speedUpTime", 5f).Set("singClip", Build.Clip("Meryl Sing"));
		Pet<Wadsworth>(PetName.Wadsworth, 30, "Warsworth");
		Pet<Seymour>(PetName.Seymour, 30).speedChange = 0.5f;
		var bomb = Item<Bomb>("Bomb", 100, 40, 30);
		bomb.GetComponent<Bomb>().Set("explodeClip", Build.Clip("Bomb Explode"));
		Pet<Shrapnel>(PetName.Shrapnel, 30).Set("ItemHold", bomb).Set("spawnItemClip", Build.Clip("Shrapnel Spawn"))
			.Set("dropItem_Min", 15f).Set("dropItem_Max", 25f);
		Pet<Gumbo>(PetName.Gumbo, 40);
		Pet<Blip>(PetName.Blip, 30).Set("autoUnlockTime", 15f).Set("unlockClip", Build.Clip("Blip Unlock"));
		Pet<Rhubarb>(PetName.Rhubarb, 40).Set("pushClip", Build.Clip("Rhubarb Push")).delayTime = 3;
		Pet<Nimbus>(PetName.Nimbus, 40).Set("pushClip", Build.Clip("Nimbus Push")).delayTime = 3;
		var amp = Pet<Amp>(PetName.Amp, 30, "Amp", 14);
		Build.Obj<SpriteRenderer>("Effect", amp.transform);
		amp.Set("ItemHold", Item<Money>("Amp Pearl", 200, 40)).Set("guppyPrefab", guppy).Set("rechargeTime", 20f)
			.Set("effectColor", new[] { Color.white, new Color(0.6f, 0.8f, 1), new Color(0.3f, 0.6f, 1), new Color(0, 0.4f, 1) })
			.Set("fullChargeClip", Build.Clip("Amp Full")).Set("levelUpClip", Build.Clip("Amp Level Up")).Set("releasePowerClip", Build.Clip("Amp Release"));
		Pet<Gash>(PetName.Gash, 40).Set("AttackDamage", 20).Set("timeChangedInAttack", 0.3f).Set("hungryTime", 30f).Set("delayAttackTime", 0.5f)
			.Set("attackClip", Build.Clip("Gash Attack")).Set("eatClip", Build.Clip("Gash Eat"));
		// Angie has no children: the game-over check waits while she has any.
		Pet<Angie>(PetName.Angie, 40).Set("resurrectClip", Build.Clip("Angie Resurrect"));
		// Presto's animator and flipped sprite are on its first child, the countdown text on its second.
		var presto = Pet<Presto>(PetName.Presto, 40).Set("disableButtonTime", 3f).Set("transformClip", Build.Clip("Presto Transform"));
		foreach (var part in new[] { "Body", "Countdown" })
		{
			Build.Animator(Build.Obj<SpriteRenderer>(part, presto.transform).gameObject);
		}
		Pet<Pet_Fish>(PetName.Guppy, 30);
	}

	/// <summary>A pet prefab: sprite, animator, a body without gravity, a trigger box and its script.</summary>
	static T Pet<T>(PetName name, float speed, string tag = "Untagged", int layer = 0) where T : Pet_Fish
	{
		var go = Engine.NewPrefab(name.ToString());
		go.tag = tag;
		go.layer = layer;
		go.AddComponent<SpriteRenderer>().sprite = Build.Sprite(name.ToString());
		Build.Animator(go);
		PetBody(go, 60, 40, true);
		// Keeps the pet in the tank, and floor pets on its floor: Niko too, whose spot AddPet gives in the
		// engine's units (off this pixel screen), so it sits at the floor's left end.
		bool floor = name == PetName.Stinky || name == PetName.Niko || name == PetName.Rufus || name == PetName.Rhubarb;
		go.AddComponent<FishBound>().Set("scale_maxY", floor ? 0.01f : 1f);
		var pet = go.AddComponent<T>().Set("petName", name);
		pet.speed = speed;
		pet.timeChangedVelocity = 2;
		Pets[(int)name] = go;
		return pet;
	}

	static void PetBody(GameObject go, float w, float h, bool trigger)
	{
		var box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		box.isTrigger = trigger;
		go.AddComponent<Rigidbody2D>().gravityScale = 0;
	}

	/// <summary>A clickable coin (layer 12) or special item (layer 30) worth value, falling at speed.</summary>
	static GameObject Item<T>(string name, int value, float speed, int layer = 12) where T : Money
	{
		var go = Engine.NewPrefab(name);
		go.tag = layer == 12 ? "Money" : name;
		go.layer = layer;
		go.AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
		PetBody(go, 30, 30, false);
		go.AddComponent<T>().Set("money", value).Set("speed", speed);
		return go;
	}
}
