/*
 * Seeds a save, reaches PetSelect from the main menu, and checks choosing pets, upgrading them and
 * hatching after a won level by matching the text each show prints. Seed builds the PlayerData
 * directly, and the assertions read the save back afterwards. Some tests play a second run to
 * confirm what was stored. Outputs are split at "scene: ", so shows[1] onward follow the show
 * commands.
 */
using System.IO;
using Xunit;

/// <summary>Pet choice, pet upgrades and hatching, reached from the main menu with a seeded save.</summary>
public class PetSelectTests
{
	/// <summary>
	/// Each step up to PetSelect is followed by a two-second wait, and ToPets extends ToMenu with
	/// Play.
	/// </summary>
	const string ToMenu = "tap Start; tap PlayOffline; wait 2; ";
	const string ToPets = ToMenu + "tap Play; wait 2; ";
	/// <summary>
	/// One free-money ad: open it, confirm with OK, then wait five seconds. WinTank1_1 repeats this
	/// four times.
	/// </summary>
	const string Ad = "tap FreeMoneyButton; wait 1; tap OK; wait 5; ";
	// Tank 1-1 won through the shop: egg pieces of 200, paid from the start money and four ads.
	const string WinTank1_1 = "tap Close; tap EggButton(Clone); " + Ad + Ad + "tap EggButton(Clone); " + Ad + Ad + "tap EggButton(Clone); wait 3; ";

	/// <summary>
	/// Shells default to 200. Setting stinkyUpgraded marks upgradePet[0], which hides the upgrade
	/// tutorial and keeps Stinky's Upgrade button disabled in the tests below.
	/// </summary>
	static void Seed(Session s, int tank, int level, int pets, bool presto = false, int shells = 200, bool stinkyUpgraded = false)
	{
		var data = new PlayerData { currentTank = tank, currentLevel = level, unlockedTank = tank, unlockedPets = pets, unlocked_Presto = presto, shells = shells };
		data.upgradePet[0] = stinkyUpgraded;
		s.Save(data);
	}

	/// <summary>What the last `show` printed.</summary>
	static string Last(string output) => output.Substring(output.LastIndexOf("scene: "));

	[Fact]
	public void ChoosesUpToThreePetsAndTakesThemIntoTheLevel()
	{
		using var s = new Session();
		Seed(s, 1, 2, 8);
		// With eight pets open the screen is shown, and a third choice empties the message
		// (TxtMessage with no text). Niko, unchosen later, must not enter the level.
		var output = s.Play(ToPets + "show; tap Stinky; tap Niko; show; tap Itchy; show; tap Prego; tap Niko; show; tap Rufus; show; tap Continue; wait 2; show");
		var shows = output.Split("scene: ");
		Assert.Contains("PetSelect", shows[1]);
		Assert.Contains("TxtMessage \"Choose 3 more pets to take to the next level\"", shows[1]);
		Assert.Contains("TxtMessage \"Choose 1 more pet to take to the next level\"", shows[2]);
		Assert.Contains("TxtMessage\n", shows[3]);
		// Prego was refused as a fourth; unchoosing Niko leaves room for Rufus.
		Assert.Contains("TxtMessage \"Choose 1 more pet to take to the next level\"", shows[4]);
		Assert.Contains("TxtMessage\n", shows[5]);
		Assert.StartsWith("GamePlay", shows[6]);
		Assert.Contains("Stinky(Clone)", shows[6]);
		Assert.Contains("Itchy(Clone)", shows[6]);
		Assert.Contains("Rufus(Clone)", shows[6]);
		Assert.DoesNotContain("Niko(Clone)", shows[6]);
		Assert.DoesNotContain("Prego(Clone)", shows[6]);
	}

	[Fact]
	public void ThreeOrFewerPetsGoInWithoutTheScreen()
	{
		using var s = new Session();
		// Two pets fit within three, so PetSelect is skipped and Stinky and Niko go into GamePlay.
		Seed(s, 1, 2, 2);
		var output = s.Play(ToPets + "show");
		Assert.DoesNotContain("PetPanel", output);
		Assert.StartsWith("scene: GamePlay", Last(output));
		Assert.Contains("Stinky(Clone)", output);
		Assert.Contains("Niko(Clone)", output);
		Assert.DoesNotContain("Itchy(Clone)", output);
	}

	[Fact]
	public void LockedPetsCannotBeChosen()
	{
		using var s = new Session();
		// With five pets Zorf is enabled and Clyde is locked, and Presto stays locked without
		// unlocked_Presto. Tapping a disabled button prints an error rather than stopping the
		// script.
		Seed(s, 1, 2, 5);
		var output = s.Play(ToPets + "show; tap Clyde; tap Presto");
		Assert.Contains("Zorf [button]", output);
		Assert.Contains("Clyde [button, disabled]", output);
		Assert.Contains("Presto [button, disabled]", output);
		Assert.Contains("error: Clyde is not interactable", output);
		Assert.Contains("error: Presto is not interactable", output);
	}

	[Fact]
	public void ShowsAPetsInfoAndUpgradeOnSelection()
	{
		using var s = new Session();
		// Because Stinky's upgrade is already done, no tutorial appears. Niko, not yet upgraded,
		// offers UPGRADE, Stinky shows its ability with Upgrade disabled, and Clyde reads COMING
		// SOON.
		Seed(s, 1, 2, 19, presto: true, stinkyUpgraded: true);
		var output = s.Play(ToPets + "show; tap Niko; show; tap Stinky; show; tap Clyde; show");
		var shows = output.Split("scene: ");
		Assert.Contains("Presto [button]", shows[1]);
		Assert.DoesNotContain("UpgradePetInstructionPanel", shows[1]);
		Assert.Contains("TxtPetName \"Niko\"", shows[2]);
		Assert.Contains("TxtPetInfo \"Grows a pearl now and then; click it for money.\"", shows[2]);
		Assert.Contains("Upgrade [button]\n        Text \"UPGRADE\"", shows[2]);
		Assert.Contains("TxtAbilityInfo \"Crawls much faster to reach the coins.\"", shows[3]);
		Assert.Contains("Upgrade [button, disabled]", shows[3]);
		Assert.Contains("TxtPetName \"Clyde\"", shows[4]);
		Assert.Contains("Text \"COMING SOON\"", shows[4]);
	}

	[Fact]
	public void UpgradesGoInOrder()
	{
		using var s = new Session();
		// 1000 shells cover the cost, so the refusal comes from order alone: Itchy at index 2
		// needs Niko at index 1 upgraded first.
		Seed(s, 1, 2, 19, presto: true, shells: 1000, stinkyUpgraded: true);
		var output = s.Play(ToPets + "tap Itchy; tap Upgrade; show; tap CloseNotice; show");
		var shows = output.Split("scene: ");
		Assert.Contains("TxtNotice \"You have to upgrade Niko first\"", shows[1]);
		Assert.DoesNotContain("NoticePanel", shows[2]);
		Assert.DoesNotContain("UpgradePanel", shows[1]);
		Assert.False(s.Saved().upgradePet[2]);
	}

	[Fact]
	public void AnUpgradeNeedsEnoughShells()
	{
		using var s = new Session();
		// Niko costs 150 and 100 shells fall short, so nothing is upgraded and no shells are
		// spent.
		Seed(s, 1, 2, 19, presto: true, shells: 100, stinkyUpgraded: true);
		var output = s.Play(ToPets + "tap Niko; tap Upgrade; show; tap ConfirmUpgrade; wait 1.5; show");
		var shows = output.Split("scene: ");
		Assert.Contains("TxtCost \"Cost: 150\"", shows[1]);
		Assert.Contains("NotEnoughShellsPanel\n    Text \"Not enough shells\"", shows[2]);
		Assert.DoesNotContain("UpgradeSuccessfulPanel", shows[2]);
		Assert.False(s.Saved().upgradePet[1]);
		Assert.Equal(100, s.Saved().shells);
	}

	[Fact]
	public void AnUpgradeIsSavedAndItsHatchingShowsTheAbility()
	{
		using var s = new Session();
		// The upgrade leaves 500 - 150 = 350 shells. The hatching shows Niko's new ability,
		// closing it returns to PetPanel, and the next run reads the upgrade from the save.
		Seed(s, 1, 2, 19, presto: true, shells: 500, stinkyUpgraded: true);
		var output = s.Play(ToPets + "tap Niko; tap Upgrade; show; tap ConfirmUpgrade; wait 1.5; tap SeeUpgrade; wait 2.5; show; tap CloseHatching; show");
		var shows = output.Split("scene: ");
		Assert.Contains("TxtAbility \"Grows its pearls in less time.\"", shows[1]);
		Assert.Contains("TxtName \"Niko the Oyster\"", shows[2]);
		Assert.Contains("AbilityPanel\n      TxtAbility \"Grows its pearls in less time.\"", shows[2]);
		Assert.Contains("PetPanel", shows[3]);
		Assert.True(s.Saved().upgradePet[1]);
		Assert.Equal(350, s.Saved().shells);
		// The next run finds Niko upgraded.
		output = s.Play(ToPets + "tap Niko; show");
		Assert.Contains("TxtAbilityInfo \"Grows its pearls in less time.\"", output);
		Assert.Contains("Upgrade [button, disabled]", output);
	}

	[Fact]
	public void TheUpgradeTutorialLeadsThroughStinkysUpgrade()
	{
		using var s = new Session();
		// Without Stinky upgraded, the tutorial leads to his upgrade. The default 200 shells drop
		// to 100, so that upgrade costs 100, and the tutorial panel does not return on the next
		// run.
		Seed(s, 1, 2, 19, presto: true);
		var output = s.Play(ToPets + "show; tap StinkyButton; wait 1.1; tap UpgradeButton; wait 0.6; show; tap UpgradeStinky; wait 1.5; show");
		var shows = output.Split("scene: ");
		Assert.Contains("UpgradePetInstructionPanel(Clone)", shows[1]);
		Assert.Contains("TutorialUpgradePanel\n        Title \"Upgrade Stinky\"", shows[2]);
		Assert.Contains("TxtPetName \"Stinky\"", shows[2]);
		Assert.Contains("Upgrade successful!", shows[3]);
		Assert.DoesNotContain("UpgradePetInstructionPanel", shows[3]);
		Assert.True(s.Saved().upgradePet[0]);
		Assert.Equal(100, s.Saved().shells);
		Assert.DoesNotContain("UpgradePetInstructionPanel", s.Play(ToPets + "show"));
	}

	[Theory]
	[InlineData(0, "GamePlay")]
	[InlineData(5, "PetSelect")]
	public void AWonLevelHatchesItsPetThenGoesOn(int pets, string next)
	{
		using var s = new Session();
		Seed(s, 1, 1, pets);
		// Five pets need Continue on PetSelect first. After the win Stinky hatches; with no pets
		// before, he goes straight into GamePlay at Tank 1-2, while five pets lead back to
		// PetSelect.
		var output = s.Play(ToPets + (pets > 3 ? "tap Continue; wait 2; " : "") + WinTank1_1 + "show; tap CloseHatching; wait 2; show");
		var shows = output.Split("scene: ");
		Assert.StartsWith("PetSelect", shows[1]);
		Assert.Contains("TxtName \"Stinky the Snail\"", shows[1]);
		Assert.Contains("CloseHatching [button]", shows[1]);
		Assert.StartsWith(next, shows[2]);
		if (pets == 0)
		{
			Assert.Contains("TxtCurrentLevel \"Tank 1-2\"", shows[2]);
			Assert.Contains("Stinky(Clone)", shows[2]);
		}
		else
		{
			Assert.Contains("TxtMessage \"Choose 3 more pets to take to the next level\"", shows[2]);
		}
	}

	[Fact]
	public void TheFinalBossEggHatchesBeforeTheFinalBoss()
	{
		using var s = new Session();
		// The hatch shows first with CloseHatching disabled. 3.5 s later the Evil Alien Mastermind
		// is named, and closing the hatch leads to the final boss.
		Seed(s, 4, 6, 19);
		var output = s.Play(ToPets + "wait 70; click 640 360; wait 1; tap Continue; tap NoThanks; wait 2; show; wait 3.5; show; tap CloseHatching; wait 2; show");
		var shows = output.Split("scene: ");
		Assert.StartsWith("PetSelect", shows[1]);
		Assert.Contains("Egg", shows[1]);
		Assert.Contains("CloseHatching [button, disabled]", shows[1]);
		Assert.Contains("TxtName \"Evil Alien Mastermind\"", shows[2]);
		Assert.StartsWith("Gameplay_FinalBoss", shows[3]);
	}

	[Fact]
	public void MenuGoesBack()
	{
		using var s = new Session();
		Seed(s, 1, 2, 8);
		// Menu leaves PetSelect for the main menu, which still shows the seeded Tank 1-2.
		var output = s.Play(ToPets + "tap Menu; wait 1; show");
		Assert.StartsWith("scene: MainMenu", Last(output));
		Assert.Contains("AdventureProgress \"Tank 1-2\"", Last(output));
	}
}
