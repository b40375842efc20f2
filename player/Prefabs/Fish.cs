/*
 * Creates the money, fish, food and effect prefabs, and fills Fish and Food for the other files.
 * Coins are made first because fish take them as ItemHold. Each growth chain is built from its top
 * level down, because a level's GrowthFish must already exist when it is set. Fish holds only the
 * first level of each chain; later levels are reached through GrowthFish. The star guppy stays out
 * of Fish and is reached only through the star potion.
 */
using UnityEngine;

/// <summary>
/// The fish (Prefabs.Fish by FishName, with their growth chains), the coins and stars they drop,
/// the food, the bullet and the blood and smoke effects. Sizes and speeds are in pixels.
/// </summary>
static partial class Prefabs
{
	/// <summary>Food by level 1-3, then the star potion, as GamePlayController.Food holds them.</summary>
	internal static GameObject[] Food;
	internal static GameObject Bullet, Blood, Smoke;

	static partial void CreateFish()
	{
		// Layer-12 coins share the "Money" tag. The star and the beetle go on layer 30 with tags
		// of their own, worth 40 and 150.
		var silver = Coin<Money>("Silver", 15, 12, "Money");
		var gold = Coin<Money>("Gold", 35, 12, "Money");
		var diamond = Coin<Money>("Diamond", 200, 12, "Money");
		var treasure = Coin<Money>("Treasure", 1000, 12, "Money");
		var star = Coin<Star>("Star", 40, 30, "Star");
		var beetle = Coin<Beetle>("Beetle", 150, 30, "Beetle");

		var starGuppy = Guppy("StarGuppy", 0, null, 0, star);
		// A guppy is 30+8·level by 20+5·level, with time_Min 6+2·level and time_Max 9+3·level. So
		// the small guppy (level 1) is 38 by 25 with times 8 and 12 and no coin, and the king
		// (level 4) is 62 by 40 with 14 and 21.
		var king = Guppy("KingGuppy", 4, null, 0, diamond);
		var large = Guppy("LargeGuppy", 3, king, 8, gold);
		var medium = Guppy("MediumGuppy", 2, large, 3, silver);
		var small = Guppy("SmallGuppy", 1, medium, 2, null);
		// This runs after Guppy has tagged the prefab "Untagged", so only the chain's first level
		// carries this tag.
		small.tag = "Small Fish";

		// A breeder is 40+10·level by 30+6·level, and its ItemHold is the small guppy it gives.
		// The small breeder gets no baby and zero times.
		var largeBreeder = Breeder("LargeBreeder", 3, null, 0, small, 6, 9);
		var mediumBreeder = Breeder("MediumBreeder", 2, largeBreeder, 4, small, 9, 12);
		var smallBreeder = Breeder("SmallBreeder", 1, mediumBreeder, 2, null, 0, 0);

		// The entries run in FishName order, so Shop.cs can index six of them by name.
		Fish = new[]
		{
			small,
			smallBreeder,
			NewFish<Carnivore>("Carnivore", "Carnivore", 100, 70, 45, 3, diamond, 12, 16),
			NewFish<Ultravore>("Ultravore", "Untagged", 140, 100, 40, 2, treasure, 18, 24),
			NewFish<StarCatcher>("StarCatcher", "StarCatcher", 80, 50, 50, 1, diamond, 0, 0),
			NewFish<GuppyCruncher>("GuppyCruncher", "GuppyCruncher", 80, 160, 40, 5, beetle, 12, 16),
			NewFish<FinalBossFish>("FinalBossFish", "Untagged", 60, 40, 60, 0, null, 0, 0),
		};

		// growthpoint runs 1 to 3 with the food level. The star potion gets 0 and sits at index 3,
		// which the next line relies on.
		Food = new[] { Pellet<Food>("Food", 1, "Food"), Pellet<Food>("FoodLv2", 2, "Food"), Pellet<Food>("FoodLv3", 3, "Food"),
			Pellet<StarPotion>("StarPotion", 0, "StarPotion") };
		Food[3].GetComponent<StarPotion>().starGuppy = starGuppy;

		Bullet = Engine.NewPrefab("Bullet");
		Bullet.AddComponent<Animator>();
		Bullet.AddComponent<Bullet>().time = 0.3f;
		Blood = Engine.NewPrefab("Blood");
		Blood.AddComponent<Animator>();
		Smoke = Engine.NewPrefab("Smoke");
		Smoke.AddComponent<Animator>();
	}

	/// <summary>A fish on layer 9 with a trigger box, a body without gravity, FishBound, and as its
	/// first child the hungry pointer that Blip shows.</summary>
	static GameObject NewFish<T>(string name, string tag, float w, float h, float speed, float hunger, GameObject item, float timeMin, float timeMax) where T : Fish
	{
		// The tag is set by the caller: Guppy and Breeder pass "Untagged" and may retag
		// afterwards.
		var go = Engine.NewPrefab(name);
		go.tag = tag;
		go.layer = 9;
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<Rigidbody2D>().gravityScale = 0;
		var box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		box.isTrigger = true;
		go.AddComponent<Animator>();
		var fish = go.AddComponent<T>();
		fish.speed = speed;
		fish.timeChanged = 3;
		fish.hungry_point = hunger;
		fish.ItemHold = item;
		fish.time_Min = timeMin;
		fish.time_Max = timeMax;
		fish.Set("eatClip", Build.Clip("eat")).Set("dieClip", Build.Clip("die"));
		go.AddComponent<FishBound>().Set("canChangeDirection", true);
		// Nothing else adds a child before this, so the pointer is always child 0. It sits at the
		// top edge, h/2 above the centre, and starts hidden.
		Build.Obj("Hungry", go.transform, 0, h / 2).SetActive(false);
		return go;
	}

	static GameObject Guppy(string name, int level, GameObject growth, int limit, GameObject coin)
	{
		var go = NewFish<Guppy>(name, "Untagged", 30 + 8 * level, 20 + 5 * level, 50, 4, coin, 6 + 2 * level, 9 + 3 * level);
		// Set returns the Guppy component itself, so growthLimited can be assigned at the end of
		// the chain. The limits are 8, 3 and 2 from king down.
		go.GetComponent<Guppy>().Set("GrowthFish", growth).Set("growthClip", Build.Clip("grow")).Set("guppyLevel", level).growthLimited = limit;
		return go;
	}

	static GameObject Breeder(string name, int level, GameObject growth, int limit, GameObject baby, float timeMin, float timeMax)
	{
		var go = NewFish<Breeder>(name, "Untagged", 40 + 10 * level, 30 + 6 * level, 45, 3, baby, timeMin, timeMax);
		go.GetComponent<Breeder>().Set("GrowthFish", growth).Set("growthClip", Build.Clip("grow")).Set("babyClip", Build.Clip("baby"))
			.Set("breederLevel", level).growthLimited = limit;
		return go;
	}

	/// <summary>Money that falls (a beetle rises), clicked on its layer: 12 for coins, 30 for special money.</summary>
	static GameObject Coin<T>(string name, int value, int layer, string tag) where T : Money
	{
		var go = Engine.NewPrefab(name);
		go.tag = tag;
		go.layer = layer;
		go.AddComponent<Rigidbody2D>().gravityScale = 0;
		go.AddComponent<BoxCollider2D>().size = new Vector2(36, 36);
		// Every coin falls at 40. The money field takes the worth passed in, e.g. 1000 for the
		// treasure.
		go.AddComponent<T>().Set("money", value).Set("speed", 40f);
		return go;
	}

	static GameObject Pellet<T>(string name, int growth, string tag) where T : Food
	{
		var go = Engine.NewPrefab(name);
		go.tag = tag;
		go.AddComponent<Rigidbody2D>().gravityScale = 0;
		go.AddComponent<BoxCollider2D>().size = new Vector2(16, 16);
		var food = go.AddComponent<T>();
		// All pellets share speed 60 and a 16-pixel box, and differ only in growthpoint and
		// script.
		food.speed = 60;
		food.growthpoint = growth;
		return go;
	}
}
