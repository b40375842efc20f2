/*
 * Makes one shop button prefab per purchasable item and registers each under
 * "Prefabs/ShopItemButtons/" plus the item name and "Button". The button's label and image
 * children stay empty apart from the label text. It also builds the tank 1-1 instructions panel
 * and registers it under its own path.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop buttons that GamePlayController loads into its slots by the level's item names, and
/// tank 1-1's instructions panel.
/// </summary>
static partial class Prefabs
{
	static partial void CreateOthers()
	{
		foreach (FishName fish in new[] { FishName.Guppy, FishName.Breeder, FishName.Carnivore, FishName.Ultravore, FishName.StarCatcher, FishName.GuppyCruncher })
		{
			// The item name comes from the enum's ToString, so the Guppy entry registers as
			// "GuppyButton" and holds Fish[(int)FishName.Guppy].
			ShopButton<AddFishButton>(fish.ToString()).Set("fish", Fish[(int)fish]);
		}
		ShopButton<FoodQualityButton>("FoodQuality").Set("Foodlv3", Build.Sprite("Food lv3"));
		ShopButton<FoodQuantityButton>("FoodQuantity", true);
		ShopButton<StarPotionButton>("StarPotion");
		// This makes 11 sprites named "Gun lv 0" to "Gun lv 10"; the egg gets "Egg piece 0" and
		// "Egg piece 1".
		ShopButton<UpgradeGunButton>("UpgradeGun").Set("itemImages", Sprites("Gun lv", 11));
		ShopButton<EggButton>("Egg").Set("itemImages", Sprites("Egg piece", 2));

		var panel = Engine.NewPrefab("InstructionsPanel_Tank1_1");
		panel.AddComponent<RectTransform>().sizeDelta = new Vector2(800, 600);
		panel.layer = 5;
		panel.tag = "Panel";
		panel.AddComponent<Image>();
		var close = panel.AddComponent<InstructionsPanel>();
		Build.Text("Text", panel.transform, "Click in the tank to drop food (it costs money). Fed fish grow and drop coins: "
			+ "click the coins to collect them. Buy more fish and better food in the shop, "
			+ "and buy the three pieces of the egg to win the level.");
		// OK calls the panel's own InstructionsPanel._Close.
		Build.Button("Close", panel.transform, close._Close, "OK");
		Engine.RegisterPrefab("Prefabs/InstructionsPanels/InstructionsPanel_Tank1_1", panel);
	}

	/// <summary>A locked shop button: its label, item image (a text for food quantity), price, and
	/// the ad button (child 0 a button, whose child 1 is the rest countdown) shown for free unlocks.</summary>
	static T ShopButton<T>(string item, bool textItem = false) where T : ShopItemButton
	{
		var go = Engine.NewPrefab(item + "Button");
		go.AddComponent<RectTransform>().sizeDelta = new Vector2(120, 100);
		go.layer = 5;
		go.tag = "UI";
		go.AddComponent<Image>();
		go.AddComponent<Animator>();
		var button = go.AddComponent<Button>();
		// Every shop button starts locked; its click goes to the component's BuyItem.
		button.interactable = false;
		var shop = go.AddComponent<T>();
		button.onClick.AddListener(shop.BuyItem);
		Build.Text("Label", go.transform, item);
		if (textItem)
		{
			Build.Text("Item", go.transform);
		}
		else
		{
			Build.UI("Item", go.transform).AddComponent<Image>();
		}
		Build.Text("Price", go.transform);
		var ads = Build.UI("Ads", go.transform);
		// Build.Button gives Watch a "Text" child first, so this slider, which starts at 0,
		// becomes child 1.
		Build.Slider("Countdown", Build.Button("Watch", ads.transform, shop.ShowAds, "Watch ad").transform, 0);
		ads.SetActive(false);
		shop.Set("adsButton", ads);
		Engine.RegisterPrefab("Prefabs/ShopItemButtons/" + item + "Button", go);
		return shop;
	}

	static Sprite[] Sprites(string name, int count)
	{
		var sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
		{
			// Names are the prefix, a space and the zero-based index.
			sprites[i] = Build.Sprite(name + " " + i);
		}
		return sprites;
	}
}
