/*
 * Builds the bonus round scene: a static ground, an empty Shells container, a UI object carrying
 * BonusRoundController and ShellsSpawner, a PopupScore prefab, and a canvas of score, time and
 * pause controls with the pause, warning, exit, result, ad and connection panels. Buttons and
 * sliders are wired to controller handlers as they are made. The final Set chain then hands the
 * controller every text, panel, clip and timing value it reads. The controller is added early
 * because method groups such as controller._ReturnMainMenu need its instance when each delegate is
 * created.
 */
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes
{
	static partial void RegisterBonusRound() => Engine.RegisterScene("BonusRound", BonusRound);

	/// <summary>
	/// The bonus round: shells fall from the top of the tank (x 40 to 1240, y 610) to the ground
	/// (y 50) and are clicked into the collector at the top left.
	/// </summary>
	static void BonusRound()
	{
		Build.Obj<SpriteRenderer>("Background", null, 640, 360);
		var ground = Build.Obj<BoxCollider2D>("Ground");
		ground.size = new Vector2(2600, 40);
		ground.tag = "Ground";
		// A gravity scale of 0 keeps the ground's Rigidbody2D from falling under gravity while it
		// still takes part in physics contacts.
		ground.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
		Build.Obj("Shells");

		// Width 1200 and height 560 centred at (640, 330) give the drop area of the summary: 640 ±
		// 600 is x 40 to 1240, and 330 ± 280 is y 50 to 610.
		var tank = Build.UI("BonusRoundController", null, 1200, 560, 640, 330);
		var controller = tank.AddComponent<BonusRoundController>();
		// The weights 6, 3 and 1 are given in the same order as the prefabs Shell10, Shell20 and
		// Shell50, with a spawn delay of 0.6 and falling speeds from 60 to 120.
		tank.AddComponent<ShellsSpawner>()
			.Set("shellPrefabs", new[] { ShellPrefab("Shell10", 10, 200), ShellPrefab("Shell20", 20, 400), ShellPrefab("Shell50", 50, 1000) })
			.Set("appearProportion", new[] { 6, 3, 1 })
			.Set("timeDeplay", 0.6f).Set("fallingSpeed_min", 60f).Set("fallingSpeed_max", 120f);

		// PopupScore is a prefab, not a scene object; layer 5 is Unity's built-in UI layer.
		var popup = Engine.NewPrefab("PopupScore");
		popup.AddComponent<RectTransform>();
		popup.layer = 5;
		popup.AddComponent<Text>();

		var canvas = Canvas();
		// A 60 by 60 image centred at (80, 680) sits in the top left of the 1280 by 720 view.
		var collector = Build.UI("ShellsCollector", canvas, 60, 60, 80, 680);
		collector.AddComponent<Image>();
		var score = Build.Text("ScoreText", canvas, "0");
		var time = Build.Text("TimeRemainingText", canvas);
		Build.Button("Pause", canvas, () => controller._ShowHidePausePanel(true), "Pause");

		var intro = Build.UI("BonusRoundStart", canvas, 800, 300);
		Build.Text("Title", intro.transform, "Bonus Round");
		Build.Text("Instructions", intro.transform, "Click the falling shells. The same shell in a row builds a chain; the tenth pays the max chain score.");
		Build.Text("GetReady", intro.transform, "Get ready!");
		intro.SetActive(false);

		var pause = Build.Panel("PausePanel", canvas);
		Build.Text("Text", pause.transform, "Paused");
		var music = Build.Slider("Music", pause.transform);
		// The slider value v is ignored, because the controller handlers take no argument; the
		// sliders themselves reach the controller later as musicSlider and soundSlider.
		music.onValueChanged.AddListener(v => controller._ChangedMusicVol());
		var sound = Build.Slider("Sound", pause.transform);
		sound.onValueChanged.AddListener(v => controller._ChangedSoundVol());
		Build.Button("Resume", pause.transform, () => controller._ShowHidePausePanel(false), "Resume");
		// Main menu does not leave at once: it opens the warning panel, and only that panel's Yes
		// calls _ReturnMainMenu.
		Build.Button("Menu", pause.transform, () => controller._ShowHideWarningPanel(true), "Main menu");
		Build.Button("Exit", pause.transform, () => controller._ShowHideConfirmExitPanel(true), "Exit");

		var warning = Build.Panel("WarningPanel", canvas);
		Build.Text("Text", warning.transform, "Leave the bonus round? The shells of this round will be lost.");
		Build.Button("Yes", warning.transform, controller._ReturnMainMenu, "Yes");
		Build.Button("No", warning.transform, () => controller._ShowHideWarningPanel(false), "No");

		var confirmExit = Build.Panel("ConfirmExitPanel", canvas);
		Build.Text("Text", confirmExit.transform, "Quit the game?");
		Build.Button("Yes", confirmExit.transform, controller._QuitButton, "Yes");
		Build.Button("No", confirmExit.transform, () => controller._ShowHideConfirmExitPanel(false), "No");

		var result = Build.Panel("ResultPanel", canvas);
		var message = Build.Text("BonusMessage", result.transform);
		var tally = Build.UI("Result", result.transform, 600, 300);
		// The tally starts inactive and Continue starts not interactable, so the result panel at
		// first shows only the message.
		Build.Animator(tally);
		// Each row returns the value Text under its label; the controller receives these four as
		// its result texts.
		var bonusReward = ResultRow(tally.transform, "BonusReward", "Shells collected");
		var tankReward = ResultRow(tally.transform, "TankReward", "Bonus tank");
		var oldBalance = ResultRow(tally.transform, "OldBalance", "Old shells");
		var newBalance = ResultRow(tally.transform, "NewBalance", "New shells");
		tally.SetActive(false);
		// Continue on the result panel opens the watch-ads panel, and that panel's No thanks calls
		// _ContinueButton.
		var continueButton = Build.Button("Continue", result.transform, () => controller._ShowHideWatchAdsPanel(true), "Continue");
		continueButton.interactable = false;

		var watchAds = Build.Panel("WatchAdsPanel", canvas);
		Build.Text("Text", watchAds.transform, "Watch an ad to play the bonus round once more?");
		var watchAdsButton = Build.Button("WatchAds", watchAds.transform, controller._ShowAds, "Watch Ads");
		Build.Button("NoThanks", watchAds.transform, controller._ContinueButton, "No thanks");

		var loadingAds = Build.Panel("LoadingAdsPanel", canvas);
		Build.Text("Text", loadingAds.transform, "Loading ads...");
		// The auto-close duration here is 5, half the 10 used in GamePlay.
		loadingAds.AddComponent<LoadingAdsPanel>().Set("autoCloseDuration", 5f)
			.Set("timeRemainText", Build.Text("TimeRemain", loadingAds.transform));

		var adsError = Build.Panel("AdsErrorPanel", canvas);
		Build.Text("Text", adsError.transform, "The ad could not be loaded.");
		Build.Button("Retry", adsError.transform, controller._RetryShowAds, "Retry");
		Build.Button("Close", adsError.transform, controller._HideAdsErrorPanel, "Close");

		var internetError = Build.Panel("InternetErrorPanel", canvas);
		Build.Text("Text", internetError.transform, "Your progress could not be saved. Check the connection.");
		Build.Button("TryAgain", internetError.transform, controller._InternetErrorPanel_TryagainButton, "Try again");
		Build.Button("Continue", internetError.transform, controller._InternetErrorPanel_ContinueButton, "Continue");

		// The field names are plain strings, so renaming a field on the controller needs the same
		// change here, including the spellings as they stand.
		controller.Set("popupScore", popup).Set("musicSlider", music).Set("soundSlider", sound)
			.Set("ScoreText", score).Set("TimeRemainingText", time)
			.Set("calculateTime", 2f).Set("calculateSpeedTime", 0.1f).Set("continueButton", continueButton)
			.Set("bonusRewardResultText", bonusReward).Set("tankRewardResultText", tankReward)
			.Set("oldBalanceResultText", oldBalance).Set("newBalanceResultText", newBalance).Set("bonusMessageText", message)
			.Set("BGMusic", Build.Clip("BG Bonus Round")).Set("resultPanelBGMusic", Build.Clip("BG Bonus Result"))
			.Set("coinClip", Build.Clip("Coin")).Set("clickClip", Build.Clip("Click"))
			.Set("showResultTextClip", Build.Clip("Result Tick")).Set("showResultTextCompleteClip", Build.Clip("Result Complete"))
			.Set("pausePanel", pause).Set("warningPanel", warning).Set("confirmExitPanel", confirmExit).Set("resultPanel", result)
			.Set("adsErrorPanel", adsError).Set("internetErrorPanel", internetError).Set("loadingAdsPanel", loadingAds)
			.Set("watchAdsPanel", watchAds).Set("bonusRoundStart", intro)
			.Set("watchAdsButtonText", watchAdsButton.transform.GetChild(0).GetComponent<Text>()).Set("ShellsCollector", collector.transform);
	}

	/// <summary>A falling shell worth score, or maxChain as the tenth of a chain; clicked through the coin layer.</summary>
	static GameObject ShellPrefab(string name, int score, int maxChain)
	{
		var prefab = Engine.NewPrefab(name);
		prefab.tag = "Money";
		prefab.layer = 12;
		prefab.AddComponent<SpriteRenderer>().sprite = Build.Sprite(name);
		prefab.AddComponent<BoxCollider2D>().size = new Vector2(60, 60);
		var shell = prefab.AddComponent<Shell>();
		// The score and max-chain pairs are 10/200, 20/400 and 50/1000, so each max chain is
		// twenty times the shell's score.
		shell.score = score;
		shell.MaxChainScore = maxChain;
		return prefab;
	}

	/// <summary>A result label with its value text as child.</summary>
	static Text ResultRow(Transform parent, string name, string label)
	{
		// The inner Build.Text makes the label under parent, and its transform becomes the parent
		// of Value. Only Value is returned, so callers fill in the number while the label keeps
		// its fixed wording.
		return Build.Text("Value", Build.Text(name, parent, label).transform);
	}
}
