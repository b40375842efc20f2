/*
 * Builds the shared gameplay scene: the ground, a tank UI object holding GamePlayController and
 * EnemiesSpawner, the world containers, a shop bar with seven slots and a free-money ad button,
 * speed and pause buttons, and the pause, Presto, loading-ads and message panels. Each button is
 * wired to a controller handler as it is made. One Set chain then hands the controller its
 * prefabs, panels, texts, starting money and clips. The tank object is returned so the final boss
 * build can add its own controller beside GamePlayController.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The GamePlay scene: the tank (GamePlayController and EnemiesSpawner on its RectTransform), the
/// world containers, the shop bar, the speed and pause buttons and the panels.
/// </summary>
static partial class Scenes
{
	/// <summary>
	/// The lambda drops the returned object, which only the final boss build uses.
	/// </summary>
	static partial void RegisterGamePlay() => Engine.RegisterScene("GamePlay", () => GamePlayScene());

	/// <summary>Builds what GamePlay and Gameplay_FinalBoss share; returns the object holding
	/// GamePlayController and EnemiesSpawner.</summary>
	static GameObject GamePlayScene()
	{
		Build.Obj<SpriteRenderer>("Background", null, 640, 360);
		var ground = Build.Obj<BoxCollider2D>("Ground");
		ground.tag = "Ground";
		ground.size = new Vector2(3000, 20);
		// With a height of 20 and an offset of 10, the collider spans 0 to 20 above the ground
		// object's origin, so its bottom edge rests on that origin.
		ground.offset = new Vector2(0, 10);

		var canvas = Canvas();
		// The tank spans x 0..1280 and y 80..600; the controller moves the ground to its bottom.
		var tank = Build.UI("GamePlayController", canvas, 1280, 520, 640, 340);
		var c = tank.AddComponent<GamePlayController>();
		// Each container is a new root object, and each tuple pairs a controller field with an
		// object name; for example, _Coins gets the Coins transform.
		foreach (var (field, name) in new[] { ("_Fishes", "Fishes"), ("_DeadFishes", "DeadFishes"), ("_Foods", "Foods"), ("_ZorfFoods", "ZorfFoods"),
			("_Coins", "Coins"), ("_SpecialMoney", "SpecialMoney"), ("_Enemies", "Enemies"), ("_Pets", "Pets") })
		{
			c.Set(field, Build.Obj(name).transform);
		}
		tank.AddComponent<EnemiesSpawner>().Set("enemyPrefabs", Prefabs.Aliens);

		// The shop bar: Presto's button first, the seven slots, the free money button, the money.
		var shop = Build.UI("ShopItemPanel", canvas, 1280, 120, 640, 660).transform;
		var presto = Build.Button("PrestoButton", shop, () => c._ShowHidePrestoPanel(true), "Presto");
		presto.gameObject.SetActive(false);
		// Seven 120-wide slots sit 130 apart at x = -390 + 130 * i, giving -390, -260, up to 390
		// with 10 between slots; 7 * 130 = 910 is the panel's width.
		var slots = Build.UI("ShopItemButtons", shop, 910, 100, -180, 0).transform;
		for (int i = 0; i < 7; i++)
		{
			Build.UI("Slot" + i, slots, 120, 100, -390 + 130 * i);
		}
		// After an ad the free money button rests like the shop's ad buttons: its parent stands as
		// the ad button, whose child 0 is the button, whose child 1 is the countdown.
		var freeMoney = Build.UI("FreeMoney", shop, 160, 100, 390).transform;
		// The button starts with no handler and an empty label; its BuyItem listener is added only
		// once the FreeMoneyButton component exists.
		var free = Build.Button("FreeMoneyButton", freeMoney, null, "");
		var freeComp = free.gameObject.AddComponent<FreeMoneyButton>().Set("adsButton", freeMoney.gameObject);
		free.onClick.AddListener(freeComp.BuyItem);
		Build.Slider("Countdown", free.transform, 0);
		Build.UI("Money Icon", shop, 40, 40, 500, 20);
		var moneyText = Build.Text("MoneyText", shop);
		moneyText.transform.localPosition = new Vector3(580, 20, 0);
		Build.Text("TxtCurrentLevel", shop).transform.localPosition = new Vector3(560, -30, 0);

		var bar = Build.UI("BottomBar", canvas, 1280, 80, 640, 40).transform;
		var speeds = new Button[3];
		for (int i = 0; i < 3; i++)
		{
			// i is copied because the lambda captures a variable, and the for loop's i is shared
			// across iterations. Without the copy, every speed button would pass 3 when clicked.
			int index = i;
			speeds[i] = Build.Button("Speed" + (i + 1) + "x", bar, () => c._SpeedButton(index), (i + 1) + "x");
		}
		Build.Button("Pause", bar, () => c._ShowHidePausePanel(true), "Pause");

		var pause = Build.Panel("PausePanel", canvas);
		Build.Text("Text", pause.transform, "Paused");
		var music = Build.Slider("MusicSlider", pause.transform);
		var sound = Build.Slider("SoundSlider", pause.transform);
		music.onValueChanged.AddListener(_ => c._ChangedMusicVol());
		sound.onValueChanged.AddListener(_ => c._ChangedSoundVol());
		Build.Button("Resume", pause.transform, () => c._ShowHidePausePanel(false), "Resume");
		Build.Button("Menu", pause.transform, () => c._ShowHideWarningPanel(true), "Main menu");

		var prestoPanel = Build.Panel("PrestoPanel", canvas);
		prestoPanel.tag = "UI";
		// Each PetName value gets one form button, and that button's PrestoTransformButton carries
		// the pet.
		foreach (PetName pet in System.Enum.GetValues(typeof(PetName)))
		{
			var form = Build.Button(pet.ToString(), prestoPanel.transform, null, pet.ToString());
			form.onClick.AddListener(form.gameObject.AddComponent<PrestoTransformButton>().Set("petName", pet)._TransformPet);
		}
		Build.Button("Close", prestoPanel.transform, () => c._ShowHidePrestoPanel(false), "Close");

		var loadingAds = Build.Panel("LoadingAdsPanel", canvas);
		// The auto-close duration here is 10, against 5 in the bonus round.
		loadingAds.AddComponent<LoadingAdsPanel>().Set("autoCloseDuration", 10f)
			.Set("timeRemainText", Build.Text("TimeRemain", loadingAds.transform));

		// The player starts each level with 200 money.
		c.Set("musicSlider", music).Set("soundSlider", sound).Set("ground", ground).Set("speedButtons", speeds)
			.Set("fishPrefabs", Prefabs.Fish).Set("petPrefabs", Prefabs.Pets).Set("Food", Prefabs.Food)
			.Set("money", 200).Set("MoneyText", moneyText).Set("moneyAnimator", Build.Animator(moneyText.gameObject))
			.Set("bullet", Prefabs.Bullet).Set("blood", Prefabs.Blood).Set("smoke", Prefabs.Smoke)
			.Set("gameOverPanel", GamePlayPanel(canvas, "GameOverPanel", "Game over", ("TryAgain", "Try again", c._TryAgainButton), ("Menu", "Main menu", c._ReturnMainMenu)))
			.Set("pausePanel", pause)
			.Set("warningPanel", GamePlayPanel(canvas, "WarningPanel", "Leave this level? Its progress will be lost.",
				("Yes", "Yes", c._ReturnMainMenu), ("No", "No", () => c._ShowHideWarningPanel(false))))
			.Set("confirmExitPanel", GamePlayPanel(canvas, "ConfirmExitPanel", "Quit the game?",
				("Yes", "Yes", c._QuitButton), ("No", "No", () => c._ShowHideConfirmExitPanel(false))))
			.Set("internetErrorPanel", GamePlayPanel(canvas, "InternetErrorPanel", "Could not save your progress: no internet connection",
				("TryAgain", "Try again", c._InternetErrorPanel_TryagainButton), ("Continue", "Continue", c._InternetErrorPanel_ContinueButton)))
			.Set("adsErrorPanel", GamePlayPanel(canvas, "AdsErrorPanel", "Could not load an ad",
				("Retry", "Retry", c._RetryShowAds), ("Close", "Close", c._HideAdsErrorPanel)))
			.Set("watchAdsSuccessfulPanel", GamePlayPanel(canvas, "WatchedAdsPanel", "Thanks for watching!",
				("OK", "OK", () => c._ShowHideWatchAdsSuccessfulPanel(false))))
			.Set("loadingAdsPanel", loadingAds).Set("prestoPanel", prestoPanel);
		// Each string serves both as the controller field name and as the clip name passed to
		// Build.Clip.
		foreach (var clip in new[] { "battleMusic", "buyClip", "notEnoughMoneyClip", "coinClip", "feedClip", "shootingClip", "clickClip", "explosionClip", "chompClip" })
		{
			c.Set(clip, Build.Clip(clip));
		}
		return tank;
	}

	/// <summary>An inactive panel with a message and its buttons.</summary>
	static GameObject GamePlayPanel(Transform canvas, string name, string message, params (string name, string label, UnityAction onClick)[] buttons)
	{
		var panel = Build.Panel(name, canvas);
		Build.Text("Text", panel.transform, message);
		foreach (var b in buttons)
		{
			// Buttons are added in argument order, so the first tuple becomes the first button.
			Build.Button(b.name, panel.transform, b.onClick, b.label);
		}
		return panel;
	}
}
