/*
 * Builds the main menu and hall of fame scenes. MainMenu creates a MainMenuController object, its
 * buttons, the option, update, loading, tank selection and confirm panels, three NotificationPanel
 * prefabs and a row of testing buttons. It then hands the controller its panels, prefabs, sliders
 * and texts. Menu buttons go through ClickButton so they also play the shared Click clip.
 * HallOfFame lays out five tanks of five level texts and a hidden final boss entry for
 * HallOfFameController.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>The main menu (with tank selection, notifications and the testing buttons) and the hall of fame.</summary>
static partial class Scenes
{
	static partial void RegisterMenus()
	{
		Engine.RegisterScene("MainMenu", MainMenu);
		Engine.RegisterScene("HallOfFame", HallOfFame);
	}

	/// <summary>A button that also plays the click through ButtonController, as the menu's buttons do.</summary>
	static Button ClickButton(string name, Transform parent, UnityAction onClick, string label, AudioClip click)
	{
		// The click sound is a second listener, added after the action the button is built with.
		var button = Build.Button(name, parent, onClick, label);
		button.onClick.AddListener(button.gameObject.AddComponent<ButtonController>().Set("clickClip", click)._Click);
		return button;
	}

	static void MainMenu()
	{
		var canvas = Canvas();
		var menu = Build.Obj<MainMenuController>("GameMenuController");
		// One Click clip is loaded and shared by every ClickButton and by the controller's
		// clickClip.
		var click = Build.Clip("Click");
		Build.Text("VersionText", canvas);
		var progress = Build.Text("AdventureProgress", canvas);
		var shells = Build.Text("Shells", canvas);
		var play = ClickButton("Play", canvas, menu._PlayButton, "Play", click);
		// Play carries three listeners: its action, the click, and BubbleButtonEffect.ClickEffect.
		play.onClick.AddListener(play.gameObject.AddComponent<BubbleButtonEffect>().ClickEffect);
		ClickButton("SelectTank", canvas, () => menu._ShowHideSelectTankPanel(true), "Select tank", click);
		ClickButton("HallOfFame", canvas, menu._HallOfFameButton, "Hall of fame", click);
		ClickButton("Option", canvas, menu._OptionButton, "Option", click);
		ClickButton("Quit", canvas, menu._QuitButton, "Quit", click);

		var option = Build.Panel("OptionPanel", canvas);
		var music = Build.Slider("MusicSlider", option.transform);
		var sound = Build.Slider("SoundSlider", option.transform);
		music.onValueChanged.AddListener(v => menu._ChangedMusicVol());
		sound.onValueChanged.AddListener(v => menu._ChangedSoundVol());
		// Close reuses _OptionButton, the same handler the Option button calls.
		ClickButton("Close", option.transform, menu._OptionButton, "Close", click);

		var bubble = Build.UI("SpeechBubble", canvas, 300, 100);
		Build.Text("Text", bubble.transform);
		// Sign out sits in the welcome bubble, which only a signed-in player sees.
		ClickButton("SignOut", bubble.transform, menu._SignOutButton, "Sign out", click);
		bubble.SetActive(false);
		var update = Build.Panel("UpdateGamePanel", canvas);
		Build.Text("Text", update.transform, "A new version is out");
		ClickButton("Update", update.transform, menu._CloseUpdateGamePanel, "Update", click);
		var loading = Build.Panel("LoadingPanel", canvas, true);
		Build.Text("Text", loading.transform, "Loading...");

		// Tank 0 continues; tanks 1 to 5 ask first; tank 5 sits in its own box, which hides without Presto.
		var select = Build.Panel("SelectTankPanel", canvas);
		for (int tank = 0; tank <= 5; tank++)
		{
			var holder = tank == 5 ? Build.UI("PrestoTank", select.transform).transform : select.transform;
			var button = Build.Button("Tank" + tank, holder, null, tank == 0 ? "Continue" : "Tank " + tank);
			var selector = button.gameObject.AddComponent<ButtonSelectTank>();
			selector.tank = tank;
			button.onClick.AddListener(tank == 0 ? selector._PlayButton : selector._ConfirmSelectTank);
		}
		ClickButton("Close", select.transform, () => menu._ShowHideSelectTankPanel(false), "Close", click);
		var confirm = Build.Panel("ConfirmSelectTankPanel", canvas);
		var box = Build.UI("Box", confirm.transform);
		Build.Text("Text", box.transform, "Start this tank from level 1?");
		// Yes is made with Build.Button rather than ClickButton, so unlike No it gets no click
		// listener.
		var yes = Build.Button("Yes", box.transform, null, "Yes");
		var chosen = yes.gameObject.AddComponent<ButtonSelectTank>();
		chosen.tank = -1;
		yes.onClick.AddListener(chosen._PlayButton);
		ClickButton("No", box.transform, menu._HideConfirmSelectTankPanel, "No", click);

		// Type 0: Yes or No; 1: a kick, confirm only; 2: an advertisement that stays open after Yes.
		var notifications = new GameObject[3];
		for (int type = 0; type < 3; type++)
		{
			// The chained assignment stores the prefab in both the array slot and the local
			// variable.
			var prefab = notifications[type] = Engine.NewPrefab("NotificationPanel" + type);
			prefab.AddComponent<RectTransform>();
			var panel = prefab.AddComponent<NotificationPanel>();
			panel.Set("type", type).Set("contentText", Build.Text("Text", prefab.transform));
			// Only type 1 relabels Yes to Confirm; types 0 and 2 also get a No button.
			ClickButton("Yes", prefab.transform, panel._YesButton_Click, type == 1 ? "Confirm" : "Yes", click);
			if (type != 1)
			{
				ClickButton("No", prefab.transform, panel._NoButton_Click, "No", click);
			}
		}

		// The testing buttons use Build.Button, so none of them plays the click clip.
		var testing = Build.UI("TestingButtons", canvas).AddComponent<TestingButton>();
		Build.Button("SelectLevel", testing.transform, testing._SelectLevel, "Select level");
		Build.Button("ModifyParameter", testing.transform, testing._ModifyParameter, "Modify parameter");
		Build.Button("UnlockPet", testing.transform, testing._UnlockPet, "Unlock pets");
		Build.Button("UnlockPresto", testing.transform, testing._UnlockPresto, "Unlock Presto");
		Build.Button("ResetUnlockPet", testing.transform, testing._ResetUnlockPet, "Reset pets");
		Build.Button("UpgradeAllPet", testing.transform, testing._UpgradeAllPet, "Upgrade pets");
		Build.Button("ResetUpgradePet", testing.transform, testing._ResetUpgradePet, "Reset upgrades");
		// This button calls the menu controller with 1000, not a TestingButton handler.
		Build.Button("AddShells", testing.transform, () => menu._ChangeShellsValue(1000), "+1000 shells");

		menu.Set("optionPanel", option).Set("updateGamePanel", update).Set("speechBubble", bubble)
			.Set("loadingPanel", loading).Set("selectTankPanel", select).Set("confirmSelectTankPanel", confirm)
			.Set("notificationPrefabs", notifications).Set("musicSlider", music).Set("soundSlider", sound)
			.Set("BGMusic", Build.Clip("BG Menu")).Set("clickClip", click)
			.Set("adventureProgressText", progress).Set("currentShell", shells);
	}

	static void HallOfFame()
	{
		var canvas = Canvas();
		var screen = Build.Obj<HallOfFameController>("HallOfFameController");
		var tanks = new Transform[5];
		// The array index runs 0 to 4 while the object names run Tank1 to Tank5; each row holds
		// Level1 to Level5, 25 texts in all.
		for (int tank = 0; tank < 5; tank++)
		{
			tanks[tank] = Build.UI("Tank" + (tank + 1), canvas).transform;
			for (int level = 1; level <= 5; level++)
			{
				Build.Text("Level" + level, tanks[tank]);
			}
		}
		var finalBoss = Build.UI("FinalBoss", canvas);
		Build.Text("Text", finalBoss.transform);
		// The final boss entry starts hidden.
		finalBoss.SetActive(false);
		Build.Button("MainMenu", canvas, screen._MainMenu, "Menu");
		screen.Set("personalAdventureRecords", tanks).Set("score_FinalBoss", finalBoss);
	}
}
