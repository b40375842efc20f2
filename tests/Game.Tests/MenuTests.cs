/*
 * Checks the main menu, tank selection and hall of fame by running command scripts through a
 * Session and matching the text each show prints. Each test first seeds a save or database.json,
 * and some play a second run in the same session to see what the first one stored. Several tests
 * split the output at "scene: " markers, so the pieces follow the order of the show commands in
 * the script.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The main menu, tank selection and the hall of fame (issue 9).</summary>
public class MenuTests
{
	const string Menu = "tap Start; tap PlayOffline; wait 0.5";
	/// <summary>
	/// n1 and n2 are shown, while n3 never is because isShow is false, and only n2 repeats on later
	/// runs. The tests expect each panel to be named by its type, so n1 becomes
	/// NotificationPanel0(Clone) and n2 NotificationPanel2(Clone).
	/// </summary>
	const string Notes = "\"n1\":{\"isShow\":true,\"type\":0,\"repeat\":false,\"content\":\"Hello\",\"url\":\"https://news.example\"},"
		+ "\"n2\":{\"isShow\":true,\"type\":2,\"repeat\":true,\"content\":\"Sale\",\"url\":\"https://sale.example\"},"
		+ "\"n3\":{\"isShow\":false,\"type\":1,\"repeat\":false,\"content\":\"Hidden\",\"url\":\"\"}";

	/// <summary>
	/// Writes database.json with the given version, which is compared against --version, along with
	/// the store url and the notifications above.
	/// </summary>
	static void Database(Session s, string version) =>
		File.WriteAllText(s.File("database.json"), "{\"CheckVersion\":{\"isCheck\":true,\"Version\":\"" + version
			+ "\",\"url\":\"https://store.example\"},\"Notifications\":{" + Notes + "}}");

	/// <summary>
	/// Seeds 55 shells, the amount the menu test expects to see printed as Shells, together with
	/// the given progress.
	/// </summary>
	static Session WithSave(int tank = 1, int level = 1, int unlockedTank = 1, bool presto = false, int pets = 0)
	{
		var s = new Session();
		var data = Session.Progress(55, tank, level, unlockedTank);
		data.unlocked_Presto = presto;
		data.unlockedPets = pets;
		s.Save(data);
		return s;
	}

	/// <summary>
	/// Tank 3 level 6 reads as a bonus tank and tank 4 level 7 as the final boss, while tank 6 is
	/// expected to fall back to Tank 1-1.
	/// </summary>
	[Theory]
	[InlineData(2, 4, "Tank 2-4")]
	[InlineData(3, 6, "Bonus tank 3")]
	[InlineData(4, 7, "Final boss")]
	[InlineData(6, 2, "Tank 1-1")]
	public void MenuShowsProgressShellsAndVersion(int tank, int level, string progress)
	{
		using var s = WithSave(tank, level);
		var output = s.Play(Menu + "; show", "--version 2.5");
		Assert.Contains("AdventureProgress \"" + progress + "\"", output);
		Assert.Contains("Shells \"55\"", output);
		Assert.Contains("VersionText \"Version 2.5\"", output);
	}

	[Fact]
	public void VolumesAreKeptInvertedAcrossRuns()
	{
		using var s = new Session();
		// The sliders are saved inverted: MusicSlider at 0.25 stores MusicVol 0.75 (1 - 0.25), and
		// the next run must turn the stored values back into the original slider positions.
		s.Play(Menu + "; tap Option; slide MusicSlider 0.25; slide SoundSlider 0.75");
		var prefs = File.ReadAllText(s.File("PlayerPrefs.json"));
		Assert.Contains("\"MusicVol\": 0.75", prefs);
		Assert.Contains("\"SoundVol\": 0.25", prefs);
		var output = s.Play(Menu + "; tap Option; show");
		Assert.Contains("MusicSlider [slider 0.25]", output);
		Assert.Contains("SoundSlider [slider 0.75]", output);
	}

	[Fact]
	public void OptionOpensAndClosesItsPanel()
	{
		using var s = new Session();
		var shows = s.Play(Menu + "; tap Option; show; tap OptionPanel/Close; show").Split("scene: MainMenu");
		Assert.Contains("OptionPanel", shows[1]);
		Assert.DoesNotContain("OptionPanel", shows[2]);
	}

	[Fact]
	public void SignOutHidesTheWelcome()
	{
		using var s = new Session();
		StartTests.KnownUser(s, 100, 1, 1);
		var shows = s.Play("tap Start; tap SignInGooglePlay; wait 0.5; show; tap SignOut; show", "--user-id u1 --user-name Ann")
			.Split("scene: MainMenu");
		Assert.Contains("Text \"Welcome back, Ann\"", shows[1]);
		Assert.DoesNotContain("SpeechBubble", shows[2]);
	}

	[Theory]
	[InlineData("tap Quit")]
	[InlineData("key Escape")]
	public void QuitAndEscapeQuit(string command)
	{
		using var s = new Session();
		Assert.Contains("\nquit\n", s.Play(Menu + "; " + command));
	}

	[Fact]
	public void AnotherVersionOpensTheUpdatePanelWhoseButtonOpensTheUrl()
	{
		using var s = new Session();
		Database(s, "1.0");
		// Game 2.0 against database 1.0 opens the update panel, whose button opens the store url,
		// and no notification panel is shown alongside it.
		var output = s.Play(Menu + "; show; tap Update", "--version 2.0");
		Assert.Contains("UpdateGamePanel", output);
		Assert.Contains("open url: https://store.example", output);
		Assert.DoesNotContain("NotificationPanel", output);
	}

	[Fact]
	public void NotificationsShowOnceUnlessRepeating()
	{
		using var s = new Session();
		Database(s, "1.0");
		// Without --version no update panel opens. On the second run the one-off Hello is gone and
		// the repeating Sale comes back.
		var first = s.Play(Menu + "; show");
		Assert.Contains("NotificationPanel0(Clone)\n    Text \"Hello\"", first);
		Assert.Contains("NotificationPanel2(Clone)\n    Text \"Sale\"", first);
		Assert.DoesNotContain("Hidden", first);
		Assert.DoesNotContain("UpdateGamePanel", first);
		var second = s.Play(Menu + "; show");
		Assert.DoesNotContain("Hello", second);
		Assert.Contains("Text \"Sale\"", second);
	}

	[Fact]
	public void NotificationYesOpensItsUrlAndNoCloses()
	{
		using var s = new Session();
		Database(s, "1.0");
		// Both Yes taps open their urls in tap order. Here Yes removed n1's panel but left n2's,
		// which only closed after No.
		var output = s.Play(Menu + "; tap NotificationPanel0(Clone)/Yes; tap NotificationPanel2(Clone)/Yes; show; tap NotificationPanel2(Clone)/No; show");
		Assert.Contains("open url: https://news.example\nopen url: https://sale.example", output);
		var shows = output.Split("scene: MainMenu");
		Assert.DoesNotContain("NotificationPanel0", shows[1]);
		Assert.Contains("NotificationPanel2", shows[1]);
		Assert.DoesNotContain("NotificationPanel2", shows[2]);
	}

	[Fact]
	public void OfflineAsksForNeitherVersionNorNotifications()
	{
		using var s = new Session();
		Database(s, "1.0");
		// With --net off neither the version check nor the notifications run, even though the
		// versions differ.
		var output = s.Play(Menu + "; show", "--version 2.0 --net off");
		Assert.Contains("scene: MainMenu", output);
		Assert.DoesNotContain("UpdateGamePanel", output);
		Assert.DoesNotContain("NotificationPanel", output);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void SelectTankOpensTanksByProgress(bool presto)
	{
		// At tank 2 level 3, Tank0 continues that progress, tanks 1 and 2 are open, tanks 3 and 4
		// are locked, and Tank5 exists as a button only with Presto.
		using var s = WithSave(2, 3, 2, presto);
		var output = s.Play(Menu + "; tap SelectTank; show");
		Assert.Contains("Tank0 [button]\n      Text \"Continue 2-3\"", output);
		Assert.Contains("Tank1 [button]\n", output);
		Assert.Contains("Tank2 [button]\n", output);
		Assert.Contains("Tank3 [button, disabled]", output);
		Assert.Contains("Tank4 [button, disabled]", output);
		Assert.Equal(presto, output.Contains("Tank5 [button]"));
	}

	[Fact]
	public void AnotherTankAsksToConfirmThenPlaysItFromLevel1()
	{
		using var s = WithSave(1, 3, 2);
		// The indexes [^3] to [^1] read the last three shows: the confirm panel, then its closing
		// on No, then Loading after Yes, which saves tank 2 at level 1.
		var shows = s.Play(Menu + "; tap SelectTank; tap Tank2; show; tap Box/No; show; tap Tank2; tap Box/Yes; show").Split("scene: ");
		Assert.Contains("ConfirmSelectTankPanel", shows[^3]);
		Assert.DoesNotContain("ConfirmSelectTankPanel", shows[^2]);
		Assert.StartsWith("Loading", shows[^1]);
		var saved = s.Saved();
		Assert.Equal((2, 1), (saved.currentTank, saved.currentLevel));
	}

	[Theory]
	[InlineData("Tank2", 1)]
	[InlineData("Tank0", 3)]
	public void CurrentTankAtLevel1AndContinuePlayWithoutAsking(string button, int level)
	{
		using var s = WithSave(2, level, 2);
		Assert.Contains("scene: Loading", s.Play(Menu + "; tap SelectTank; tap " + button + "; show"));
		Assert.Equal(level, s.Saved().currentLevel);
	}

	[Theory]
	[InlineData(1, 2, 3, "GamePlay")]
	[InlineData(1, 2, 4, "PetSelect")]
	[InlineData(2, 6, 4, "BonusRound")]
	[InlineData(4, 7, 4, "Gameplay_FinalBoss")]
	public void PlayGoesWhereTheProgressSays(int tank, int level, int pets, string scene)
	{
		// Three pets go straight to GamePlay and four go to PetSelect. The target scene must
		// appear 0.6 s after Loading.
		using var s = WithSave(tank, level, tank, pets: pets);
		var output = s.Play(Menu + "; tap Play; show; wait 0.6; show");
		Assert.Contains("scene: Loading", output);
		Assert.Contains("scene: " + scene + "\n", output);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void HallOfFameShowsRecordsAndWithPrestoTheBossScore(bool presto)
	{
		using var s = new Session();
		var data = Session.Progress();
		// Records are in seconds, so 3725 = 1 h 2 min 5 s prints 01:02:05. Index 7 is expected
		// under Tank2 Level3, and the boss score shows as 7/18 pets saved only with Presto.
		data.records_AdventureMode[0] = 3725;
		data.records_AdventureMode[7] = 59;
		data.records_AdventureMode_FinalBoss = 7;
		data.unlocked_Presto = presto;
		s.Save(data);
		var output = s.Play(Menu + "; tap HallOfFame; show; tap MainMenu; show");
		Assert.Contains("Tank1\n    Level1 \"01:02:05\"", output);
		Assert.Contains("Tank2\n    Level1 \"00:00:00\"\n    Level2 \"00:00:00\"\n    Level3 \"00:00:59\"", output);
		Assert.Equal(presto, output.Contains("Text \"7/18 pets saved\""));
		Assert.Contains("scene: MainMenu", output.Substring(output.IndexOf("scene: HallOfFame")));
	}

	[Fact]
	public void TestingButtonsChangeTheSave()
	{
		using var s = new Session();
		// A fresh save gets 1200 shells, 19 pets, Presto and five upgrades. The second run's reset
		// buttons clear the pets, Presto and the upgrades.
		Assert.Contains("Shells \"1200\"", s.Play(Menu + "; tap AddShells; tap UnlockPet; tap UnlockPresto; tap UpgradeAllPet; show"));
		var saved = s.Saved();
		Assert.Equal((1200, 19, true, 5), (saved.shells, saved.unlockedPets, saved.unlocked_Presto, saved.upgradePet.Count(u => u)));
		s.Play(Menu + "; tap ResetUnlockPet; tap ResetUpgradePet");
		saved = s.Saved();
		Assert.Equal((0, false, 0), (saved.unlockedPets, saved.unlocked_Presto, saved.upgradePet.Count(u => u)));
	}
}
