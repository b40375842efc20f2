/*
 * Builds the pet selection scene on a canvas that carries PetSelectController. The scene has a
 * hatching panel, a hidden pet panel with an info area, pet buttons grouped by ten and two button
 * panels, and the upgrade, upgrade-successful, notice and not-enough-shells panels. Each pet
 * button gets a BtnSelectPetController filled from PetTexts, with a cost taken from its index. The
 * upgrade tutorial prefab copies positions and texts from Stinky's button and the Upgrade button,
 * so it is built last, inside the Set chain that hands the controller everything.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>The PetSelect scene: choosing pets for a level, pet upgrades, and hatching.</summary>
static partial class Scenes
{
	// Full name, what the pet does, and what its upgrade adds (only 0-4 have one yet), in PetName order.
	static readonly string[,] PetTexts =
	{
		{ "Stinky the Snail", "Crawls along the floor and picks up the coins that land there.", "Crawls much faster to reach the coins." },
		{ "Niko the Oyster", "Grows a pearl now and then; click it for money.", "Grows its pearls in less time." },
		{ "Itchy the Swordfish", "Darts at aliens and stabs them.", "Stabs harder and faster." },
		{ "Prego the Mother Fish", "Gives birth to baby guppies from time to time.", "Gives birth to two babies at once." },
		{ "Zorf the Alien", "Spits food into the tank when your fish need it.", "Spits three food pellets at a time." },
		{ "Clyde the Jellyfish", "Drifts around the tank and grabs coins on the way.", "Drifts faster to the coins." },
		{ "Vert the Skeleton Fish", "Drops coins into the tank every few seconds.", "Drops coins more often." },
		{ "Rufus the Crab", "Jumps up and pinches aliens that come near the floor.", "Pinches harder." },
		{ "Meryl the Mermaid", "Sings to make your guppies drop coins faster.", "Sings more often." },
		{ "Wadsworth the Whale", "Hides your guppies in his mouth while aliens attack.", "Holds more guppies at once." },
		{ "Seymour the Turtle", "Slows down everything that falls.", "Slows falls even more." },
		{ "Shrapnel the Fish Bone", "Leaves treasures behind now and then.", "Leaves treasures more often." },
		{ "Gumbo the Starfish", "Leads your fish away from aliens.", "Leads fish away sooner." },
		{ "Blip the Porpoise", "Lets you buy every shop item early.", "Unlocks the shop sooner." },
		{ "Rhubarb the Hermit Crab", "Pushes fish around the tank.", "Pushes harder." },
		{ "Nimbus the Cloud", "Blows food and coins across the tank.", "Blows more often." },
		{ "Amp the Electric Eel", "Charges up and turns guppies into treasure.", "Charges up faster." },
		{ "Gash the Shark", "Bites aliens, and small fish when hungry.", "Bites harder." },
		{ "Angie the Angel Fish", "Brings dead fish back to life.", "Revives fish sooner." },
		{ "Presto the Shape Shifter", "Takes the shape of any other pet.", "Changes shape faster." },
		{ "Guppy", "A small fish Presto can turn into.", "Grows up sooner." },
	};

	static partial void RegisterPetSelect() => Engine.RegisterScene("PetSelect", PetSelect);

	static void PetSelect()
	{
		var canvas = Canvas();
		// The controller goes on the canvas object itself.
		var screen = canvas.gameObject.AddComponent<PetSelectController>();

		// Hatching panel children by index: name, info, pet, egg, close, ability panel, fireworks.
		var hatching = Build.Panel("HatchingPanel", canvas, true).transform;
		Build.Text("TxtName", hatching);
		Build.Text("TxtInfo", hatching);
		Build.Animator(Build.UI("Pet", hatching));
		Build.Animator(Build.UI("Egg", hatching));
		// Close starts not interactable.
		Build.Button("CloseHatching", hatching, screen.btnCloseHatchingPanel_Click, "Close").interactable = false;
		var hatchAbility = Build.UI("AbilityPanel", hatching);
		Build.Text("TxtAbility", hatchAbility.transform);
		hatchAbility.SetActive(false);
		var fireworks = Build.UI("Fireworks", hatching);
		// Three Firework children, each with an Animator, sit under a Fireworks object that starts
		// hidden.
		for (int i = 0; i < 3; i++)
		{
			Build.Animator(Build.UI("Firework", fireworks.transform));
		}
		fireworks.SetActive(false);

		// Pet panel: child 0 the info area, children 1-3 the pet buttons ten a group, then the button panels.
		var petPanel = Build.UI("PetPanel", canvas, 1280, 720);
		petPanel.SetActive(false);
		// Info is 400 by 600 at x 400, to the right of the button grid, which starts at x -500.
		var info = Build.UI("Info", petPanel.transform, 400, 600, 400).transform;
		var message = Build.Text("TxtMessage", info, "Choose 3 more pets to take to the next level");
		var petText = Build.Text("TxtPetName", info);
		var petInfo = Build.Text("TxtPetInfo", info);
		var imgPet = Build.Animator(Build.UI("ImgPet", info));
		var ability = Build.UI("AbilityPanel", info);
		var abilityText = Build.Text("TxtAbilityInfo", ability.transform);
		ability.SetActive(false);
		BtnSelectPetController stinky = null;
		// i runs through the PetName values from 0 to Guppy, and PetTexts rows are read by the
		// same index, so the table needs one row per value in that order.
		for (int i = 0; i <= (int)PetName.Guppy; i++)
		{
			// A new group is made at i = 0, 10, 20 and so on; later buttons find their group as
			// child i / 10 + 1, where the +1 skips Info at child 0. For example, i = 13 goes to
			// child 2, Pets2, which was made at i = 10.
			var group = i % 10 == 0 ? Build.UI("Pets" + (i / 10 + 1), petPanel.transform).transform : petPanel.transform.GetChild(i / 10 + 1);
			var button = Build.Button(((PetName)i).ToString(), group, null);
			// Ten columns sit 90 apart from x -500 and rows sit 120 apart from y 250, so i = 13 is
			// placed at (-230, 130).
			button.transform.localPosition = new Vector3(-500 + i % 10 * 90, 250 - i / 10 * 120, 0);
			Build.Animator(Build.UI("Icon", button.transform));
			var pet = button.gameObject.AddComponent<BtnSelectPetController>();
			pet.petName = (PetName)i;
			pet.petFullName = PetTexts[i, 0];
			pet.petInfo = PetTexts[i, 1];
			pet.ability = PetTexts[i, 2];
			// Cost grows by 50 per index: index 0 costs 100 and i = 13 costs 750.
			pet.cost = 100 + 50 * i;
			pet.Set("imgSelected", Build.Sprite("Pet selected")).Set("imgNormal", Build.Sprite("Pet"));
			// Two listeners run on each click: the first shows the pet's info and the second
			// changes the button's status.
			button.onClick.AddListener(pet.ShowPetInfo);
			button.onClick.AddListener(pet.ChangeButtonStatus);
			// ??= keeps only the first button, index 0, which PetTexts lists as Stinky.
			stinky ??= pet;
		}
		// The first set serves before Presto is unlocked, the second (with Upgrade) after.
		var buttonPanels = new GameObject[2];
		// Both panels share one size and position and hold the same Menu and Continue buttons.
		for (int i = 0; i < 2; i++)
		{
			buttonPanels[i] = Build.UI("ButtonPanel" + (i + 1), petPanel.transform, 600, 60, 0, -300);
			Build.Button("Menu", buttonPanels[i].transform, screen.btnMenu_Click, "Menu");
			Build.Button("Continue", buttonPanels[i].transform, screen.btnContinue_Click, "Continue");
		}
		// Upgrade goes on the second panel only, with an empty label; the tutorial copies this
		// button's position.
		var upgrade = Build.Button("Upgrade", buttonPanels[1].transform, screen.UpgradeButton_Click, "");

		var upgradePanel = Build.Panel("UpgradePanel", canvas);
		var window = Build.UI("Window", upgradePanel.transform).transform;
		Build.Text("Title", window, "Upgrade");
		Build.Text("TxtAbility", window);
		Build.Text("TxtCost", window);
		Build.Button("ConfirmUpgrade", window, screen.StartUpgradePet, "Upgrade");
		// Cancel here and the OK buttons below each pass their own panel to ClosePanel.
		Build.Button("CancelUpgrade", window, () => screen.ClosePanel(upgradePanel), "Cancel");

		var successful = Build.Panel("UpgradeSuccessfulPanel", canvas);
		var content = Build.UI("Content", successful.transform);
		Build.Text("Text", content.transform, "Upgrade successful!");
		Build.Button("SeeUpgrade", content.transform, screen._ShowUpgradePetHatching, "See your pet");
		// The message and the See your pet button start hidden, while UpgradeEffect stays active.
		content.SetActive(false);
		var effect = Build.Animator(Build.UI("UpgradeEffect", successful.transform));

		var notice = Build.Panel("NoticePanel", canvas);
		// window is reused for the notice panel's own Window.
		window = Build.UI("Window", notice.transform).transform;
		Build.Text("Title", window, "Notice");
		Build.Text("TxtNotice", window);
		Build.Button("CloseNotice", window, () => screen.ClosePanel(notice), "OK");

		var shellsPanel = Build.Panel("NotEnoughShellsPanel", canvas);
		Build.Text("Text", shellsPanel.transform, "Not enough shells");
		Build.Button("CloseNotEnoughShells", shellsPanel.transform, () => screen.ClosePanel(shellsPanel), "OK");

		// UpgradeTutorial runs inside this chain, after the grid and the Upgrade button are
		// placed, because it copies their positions.
		screen.Set("txtMessage", message).Set("txtPetName", petText).Set("txtPetInfo", petInfo).Set("txtAbilityInfo", abilityText)
			.Set("imgPet", imgPet).Set("upgradePetEffect", effect).Set("hatchingPanel", hatching).Set("PetPanel", petPanel.transform)
			.Set("upgradePanel", upgradePanel.transform).Set("upgradeSuccessfulPanel", successful.transform)
			.Set("upgradeNoticePanel", notice.transform).Set("notEnoughShellPanel", shellsPanel.transform)
			.Set("upgradePetInstructionPanel", UpgradeTutorial(stinky, upgrade.transform)).Set("buttonPanel", buttonPanels).Set("upgradeButton", upgrade)
			.Set("clickClip", Build.Clip("Click")).Set("unclickableClip", Build.Clip("Unclickable")).Set("hatchClip", Build.Clip("Hatch"))
			.Set("eggBreakClip", Build.Clip("Egg break")).Set("bossLaughClip", Build.Clip("Boss laugh")).Set("BGMusic", Build.Clip("BG Pet select"))
			.Set("upgradeClip", Build.Clip("Upgrade")).Set("fireworksClip", Build.Clip("Fireworks"));
	}

	/// <summary>The upgrade tutorial prefab: copies of Stinky's and the upgrade button, then Stinky's upgrade panel.</summary>
	static GameObject UpgradeTutorial(BtnSelectPetController stinky, Transform upgrade)
	{
		// This returns a prefab rather than a scene object; the controller receives it as
		// upgradePetInstructionPanel.
		var prefab = Engine.NewPrefab("UpgradePetInstructionPanel");
		prefab.AddComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
		// Layer 5 is Unity's built-in UI layer.
		prefab.layer = 5;
		var guide = prefab.AddComponent<UpgradePetInstructionPanel>();
		var background = Build.UI("Background", prefab.transform, 1280, 720).AddComponent<Image>();
		// The background and pointer images are both added fully transparent.
		background.color = Color.clear;
		var stinkyButton = Build.Button("StinkyButton", prefab.transform, guide._StinkyButton_Click, "Stinky");
		// World positions are copied once here, so the copies match the real buttons only as they
		// stand at build time.
		stinkyButton.transform.position = stinky.transform.position;
		var upgradeButton = Build.Button("UpgradeButton", prefab.transform, guide._UpgradeButton_Click, "UPGRADE");
		upgradeButton.transform.position = upgrade.position;
		// The upgrade copy starts hidden, and so does the tutorial's upgrade panel.
		upgradeButton.gameObject.SetActive(false);
		var panel = Build.UI("TutorialUpgradePanel", prefab.transform, 400, 300);
		Build.Text("Title", panel.transform, "Upgrade Stinky");
		Build.Text("TxtAbility", panel.transform, stinky.ability);
		// For Stinky this reads Cost: 100, from 100 + 50 * 0.
		Build.Text("TxtCost", panel.transform, "Cost: " + stinky.cost);
		Build.Button("UpgradeStinky", panel.transform, guide._UpgradeStinky, "Upgrade");
		panel.SetActive(false);
		var pointer = Build.UI("Pointer", prefab.transform, 40, 40).AddComponent<Image>();
		pointer.color = Color.clear;
		guide.Set("panelBackground", background).Set("pointer", pointer).Set("stinkyButton", stinkyButton.gameObject)
			.Set("upgradeButton", upgradeButton.gameObject).Set("upgradePanel", panel);
		return prefab;
	}
}
