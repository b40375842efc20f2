/*
 * Drives levels of the game through the Player process. Fixed scripts go through Session.Play,
 * while Live keeps one process open so a test can read each show and choose its next command from
 * it. Live.Do sends commands and reads the output up to the error the player prints for the
 * unknown command end. PlayUntil loops show, click, buy and wait until a predicate on the screen
 * holds. Assertions read Session.Objects, Session.Money and the scene headers of the output; each
 * Live is declared after its Session, so it is disposed first.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>A level played from the main menu's Play: feeding, growing, coins, the shop, winning and losing.</summary>
public class GamePlayTests
{
	/// <summary>
	/// The waits let MainMenu and GamePlay load before the first command of a test.
	/// </summary>
	const string Enter = "tap Start; tap PlayOffline; wait 3; tap Play; wait 4; ";

	/// <summary>The player kept running, for tests that choose each click from what `show` printed.</summary>
	sealed class Live : IDisposable
	{
		/// <summary>
		/// Runs Player.dll with the session's data folder, with both standard streams redirected so
		/// commands go in and screens come out.
		/// </summary>
		readonly Process player;

		public Live(Session s, string commands)
		{
			player = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Player.dll")}\" --data \"{s.Data}\"")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				WorkingDirectory = AppContext.BaseDirectory,
			});
			Do(commands);
		}

		/// <summary>Types the commands and returns what they printed.</summary>
		public string Do(string commands)
		{
			// Each "; " becomes a new line, so one string carries many commands. The trailing end
			// is not a command: its error line marks where this batch's output stops.
			player.StandardInput.Write(commands.Replace("; ", "\n") + "\nend\n");
			player.StandardInput.Flush();
			var output = new StringBuilder();
			// Reading stops at that error line or when the stream closes; the error line itself is
			// not returned.
			for (string line; (line = player.StandardOutput.ReadLine()) != null && !line.StartsWith("error: unknown command end");)
			{
				output.AppendLine(line);
			}
			return output.ToString();
		}

		/// <summary>Plays as a user would: clicks each coin and alien shown, drops food when none is
		/// falling, buys a guppy when few fish are left, and lets half a second pass unless aliens are in (not playing, just waits); until
		/// `done` holds for the screen, or fails.</summary>
		public string PlayUntil(Func<string, bool> done, float seconds = 200, bool play = true)
		{
			// Each round counts half a second toward the limit even when aliens are present and
			// nothing waits, so the limit is a count of rounds rather than game time.
			for (float t = 0; t < seconds; t += 0.5f)
			{
				string show = Do("show");
				if (done(show))
				{
					return show;
				}
				var aliens = Session.Objects(show, "Enemies");
				// Coins, special money and aliens are clicked only when playing and only above y
				// 90.
				foreach (var o in Session.Objects(show, "Coins").Concat(Session.Objects(show, "SpecialMoney")).Concat(aliens).Where(o => play && o.y > 90))
				{
					Do(FormattableString.Invariant($"click {o.x} {o.y}"));
				}
				if (play && Session.Objects(show, "Foods").Length == 0)
				{
					Do("click 640 500");
				}
				// A guppy costs at most what the check requires, so it is bought when fewer than
				// three fish are left and at least 150 is held.
				if (play && Session.Objects(show, "Fishes").Length < 3 && Session.Money(show) >= 150)
				{
					Do("tap GuppyButton(Clone)");
				}
				// With aliens on screen the round does not wait, so the clicks keep coming without
				// game time passing in between.
				if (!play || aliens.Length == 0)
				{
					Do("wait 0.5");
				}
			}
			// The failure carries a fresh show, so the last screen is visible in the test output.
			throw new Exception("not reached in time:\n" + Do("show"));
		}

		/// <summary>Money from the free money button: one watched ad, then its rest.</summary>
		public void WatchAd() => Do("tap FreeMoneyButton; wait 1.5; tap WatchedAdsPanel/OK; wait 5.5");

		public void Dispose()
		{
			// The quit command asks the player to end; the wait is capped at 10 seconds before the
			// process is disposed.
			player.StandardInput.WriteLine("quit");
			player.WaitForExit(10000);
			player.Dispose();
		}
	}

	/// <summary>
	/// Each shop string holds the lines under one button separated by '|', in the order they are
	/// printed.
	/// </summary>
	[Theory]
	[InlineData(1, 1, "Tank 1-1", "Watch Ads to get $100", "SmallGuppy(Clone),SmallGuppy(Clone)",
		"GuppyButton(Clone) [button]|Price \"$100\"", "FoodQuantityButton(Clone) [button, disabled]|Item \"x2\"|Price", "EggButton(Clone) [button]|Price \"$200\"")]
	[InlineData(2, 1, "Tank 2-1", "Watch Ads to get $150", "SmallGuppy(Clone),SmallGuppy(Clone),SmallBreeder(Clone)",
		"BreederButton(Clone) [button]|Price \"$250\"", "CarnivoreButton(Clone) [button, disabled]|Price|Ads|Watch [button]", "EggButton(Clone) [button]|Price \"$400\"")]
	public void LevelComesFromItsFile(int tank, int level, string title, string adMoney, string fish, params string[] shop)
	{
		using var s = Session.AtLevel(tank, level);
		string output = s.Play(Enter + "show");
		Assert.Contains("TxtCurrentLevel \"" + title + "\"", output);
		Assert.Contains("FreeMoneyButton [button]\n        Text \"" + adMoney + "\"", output);
		Assert.Equal(fish, string.Join(",", Session.Objects(output, "Fishes").Select(o => o.name)));
		foreach (var button in shop)
		{
			// The lines in order, each whole, under the button.
			Assert.Matches(string.Join(@"(?:.*\n)*?\s*", button.Split('|').Select(line => Regex.Escape(line) + "\n")), output);
		}
		// Only tank 1 shows its instructions panel.
		Assert.Equal(tank == 1, output.Contains("InstructionsPanel_Tank1_1(Clone)"));
	}

	[Fact]
	public void Tank1_1WaitsForItsInstructionsPanel()
	{
		using var s = Session.AtLevel(1, 1);
		string output = s.Play(Enter + "show; wait 5; show; tap InstructionsPanel_Tank1_1(Clone)/Close; wait 3; show");
		var shows = output.Split("scene: ").Skip(1).ToArray();
		// While the panel is open the fish do not move; once it is closed they do.
		Assert.Equal(Session.Objects(shows[0], "Fishes"), Session.Objects(shows[1], "Fishes"));
		Assert.NotEqual(Session.Objects(shows[1], "Fishes"), Session.Objects(shows[2], "Fishes"));
		Assert.DoesNotContain("InstructionsPanel", shows[2]);
	}

	[Fact]
	public void ClicksDropFoodThatFishChaseEatAndGrowOn()
	{
		using var s = Session.AtLevel(1, 1);
		using var live = new Live(s, Enter + "tap Close");
		string output = live.Do("click 640 500; click 300 500; show");
		Assert.Single(Session.Objects(output, "Foods"));
		// One food is on screen and 195 is shown, so only one click dropped a piece and was
		// charged $5, and the second dropped nothing.
		Assert.Equal(195, Session.Money(output));
		output = live.Do("wait 8; show");
		Assert.Empty(Session.Objects(output, "Foods"));
		// Two meals make a medium guppy, which opens the food quantity item.
		output = live.PlayUntil(show => show.Contains("MediumGuppy"), 60);
		// The button turns enabled, and three lines below it shows the price $300.
		Assert.Matches(@"FoodQuantityButton\(Clone\) \[button\]\n.*\n.*\n\s*Price ""\$300""", output);
	}

	[Fact]
	public void CoinsFallAndAClickedCoinPaysItsValue()
	{
		using var s = Session.AtLevel(1, 1);
		using var live = new Live(s, Enter + "tap Close; tap Speed3x");
		string output = live.PlayUntil(show => Session.Objects(show, "Coins").Length > 0, 100);
		var coin = Session.Objects(output, "Coins")[0];
		Assert.Equal("Silver(Clone)", coin.name);
		int money = Session.Money(output);
		output = live.Do(FormattableString.Invariant($"wait 0.2; show"));
		// A smaller y is lower in the tank, so a falling coin's y shrinks between shows.
		Assert.True(Session.Objects(output, "Coins")[0].y < coin.y);
		coin = Session.Objects(output, "Coins")[0];
		output = live.Do(FormattableString.Invariant($"click {coin.x} {coin.y}; wait 0.5; show"));
		Assert.Equal(money + 15, Session.Money(output));
		// The clicked coin is matched by its x, since it has fallen since it was read.
		Assert.DoesNotContain(Session.Objects(output, "Coins"), o => Math.Abs(o.x - coin.x) < 1);
		// An uncollected coin vanishes on the floor.
		output = live.PlayUntil(show => Session.Objects(show, "Coins").Any(o => o.y < 200), 60, false);
		coin = Session.Objects(output, "Coins").First(o => o.y < 200);
		output = live.Do("wait 3; show");
		Assert.DoesNotContain(Session.Objects(output, "Coins"), o => Math.Abs(o.x - coin.x) < 1);
	}

	[Fact]
	public void AWonFifthLevelHatchesItsPetThenOpensTheBonusRound()
	{
		using var s = new Session();
		// Three pets come without the pet screen: Stinky and Niko add money, Itchy fights the Sylvesters.
		var progress = Session.Progress(level: 5);
		progress.unlockedPets = 3;
		s.Save(progress);
		using var live = new Live(s, Enter + "tap Speed3x");
		// Three egg pieces at 400 each; each wait first checks that the level is still running.
		for (int piece = 0; piece < 3; piece++)
		{
			Assert.StartsWith("scene: GamePlay", live.PlayUntil(show => Session.Money(show) >= 400, 200));
			live.Do("tap EggButton(Clone)");
		}
		var shows = live.Do("wait 3; show; tap CloseHatching; wait 2; show").Split("scene: ");
		Assert.StartsWith("PetSelect", shows[1]);
		Assert.Contains("CloseHatching [button]", shows[1]);
		Assert.StartsWith("BonusRound", shows[2]);
		var save = s.Saved();
		// The won fifth level saves level 6 of the same tank, the one BonusRoundTests starts from.
		Assert.Equal((1, 6), (save.currentTank, save.currentLevel));
	}

	[Fact]
	public void StarvingTankEndsInGameOverAndTryAgainRestartsTheLevel()
	{
		using var s = Session.AtLevel(1, 1);
		// At 3x the two starting guppies are still alive at 6 seconds and both dead 4 seconds
		// later, with no food dropped.
		string output = s.Play(Enter + "tap Close; tap Speed3x; wait 6; show; wait 4; show; tap TryAgain; wait 4; show");
		var shows = output.Split("scene: ").Skip(1).ToArray();
		Assert.Equal(2, Session.Objects(shows[0], "Fishes").Length);
		Assert.DoesNotContain("GameOverPanel", shows[0]);
		Assert.Contains("GameOverPanel\n    Text \"Game over\"", shows[1]);
		Assert.Equal(2, Session.Objects(shows[1], "DeadFishes").Length);
		Assert.Empty(Session.Objects(shows[1], "Fishes"));
		Assert.StartsWith("GamePlay", shows[2]);
		Assert.DoesNotContain("GameOverPanel", shows[2]);
		Assert.Equal(2, Session.Objects(shows[2], "Fishes").Length);
	}

	[Fact]
	public void StarvedFishSinksAndVanishesOnTheFloor()
	{
		using var s = Session.AtLevel(1, 1);
		// A guppy bought later stays fed while the first two starve.
		using var live = new Live(s, Enter + "tap Close; tap Speed3x; wait 3; tap GuppyButton(Clone)");
		// With play off no food is dropped, so only the two original guppies starve.
		string output = live.PlayUntil(show => Session.Objects(show, "DeadFishes").Length == 2, 30, false);
		var dead = Session.Objects(output, "DeadFishes");
		output = live.PlayUntil(show => Session.Objects(show, "DeadFishes").Length < 2, 100);
		// Every body still shown lies below the highest point the dead fish had, so they sank
		// before vanishing.
		Assert.True(Session.Objects(output, "DeadFishes").All(o => o.y < dead.Max(d => d.y)));
		output = live.PlayUntil(show => Session.Objects(show, "DeadFishes").Length == 0, 100);
		// Only the bought guppy remains, and its survival keeps the game going.
		Assert.Single(Session.Objects(output, "Fishes"));
		Assert.DoesNotContain("GameOverPanel", output);
	}

	[Fact]
	public void ShopAddsFishRaisesFoodQualityAndTooLittleMoneyBuysNothing()
	{
		using var s = Session.AtLevel(1, 1);
		using var live = new Live(s, Enter + "tap Close");
		// Two ads fund the guppy: $100 buys it and leaves 300.
		live.WatchAd();
		live.WatchAd();
		string output = live.Do("tap GuppyButton(Clone); show");
		Assert.Equal(3, Session.Objects(output, "Fishes").Length);
		Assert.Equal(300, Session.Money(output));
		output = live.Do("tap FoodQualityButton(Clone); click 640 500; show");
		Assert.Equal("FoodLv2(Clone)", Session.Objects(output, "Foods")[0].name);
		// The drop from 300 to 90 pays for the quality upgrade and the dropped food together.
		Assert.Equal(90, Session.Money(output));
		// 90 is too little for another food quality or a guppy.
		output = live.Do("tap FoodQualityButton(Clone); tap GuppyButton(Clone); show");
		Assert.Equal(90, Session.Money(output));
		Assert.Equal(3, Session.Objects(output, "Fishes").Length);
		live.WatchAd();
		live.WatchAd();
		output = live.Do("tap FoodQualityButton(Clone); show");
		// After the upgrades the button is disabled, and its price line reads Max.
		Assert.Matches(@"FoodQualityButton\(Clone\) \[button, disabled\]\n.*\n.*\n\s*Price ""Max""", output);
	}

	[Fact]
	public void FoodQuantityLetsMoreFoodFallAtOnce()
	{
		using var s = Session.AtLevel(1, 1);
		using var live = new Live(s, Enter + "tap Close; tap Speed3x");
		// The wait ends once the item is open and at least 320 is held.
		live.PlayUntil(show => show.Contains("FoodQuantityButton(Clone) [button]") && Session.Money(show) >= 320, 150);
		int money = Session.Money(live.Do("tap FoodQuantityButton(Clone); show"));
		// Two pieces may fall at once now, each paid; the third click drops nothing.
		string output = live.Do("click 100 590; click 640 590; click 1180 590; show");
		Assert.Contains("Item \"x3\"", output);
		// 10 is two pieces at $5 each.
		Assert.Equal(money - 10, Session.Money(output));
	}

	[Fact]
	public void StarPotionMakesAStarGuppyWhoseStarsTheStarCatcherEats()
	{
		using var s = Session.AtLevel(3, 1);
		using var live = new Live(s, Enter + "tap Speed3x");
		// The potion is locked until a king guppy; a watched ad opens it. The star catcher opens
		// once the potion (slot 4) is bought.
		live.Do("tap StarPotionButton(Clone)/Ads/Watch; wait 1.5; tap WatchedAdsPanel/OK");
		live.PlayUntil(show => Session.Objects(show, "Enemies").Length > 0, 100);
		// The wait runs past the first wave and holds out for a calm screen, because during a wave
		// a click fires instead.
		string output = live.PlayUntil(show => show.Contains("LargeGuppy") && Session.Money(show) >= 250 && Session.Objects(show, "Foods").Length == 0 && Session.Objects(show, "Enemies").Length == 0, 150);
		Assert.Contains("StarCatcherButton(Clone) [button, disabled]", output);
		int money = Session.Money(output);
		output = live.Do("tap StarPotionButton(Clone); click 640 550; show");
		Assert.Equal(money - 250, Session.Money(output));
		// Buying the potion enables the star catcher button.
		Assert.Contains("StarCatcherButton(Clone) [button]", output);
		live.PlayUntil(show => show.Contains("StarGuppy"), 60, false);
		live.PlayUntil(show => Session.Objects(show, "SpecialMoney").Any(o => o.name == "Star(Clone)"), 30, false);
		// A star reaching the hungry catcher on the floor is eaten and gives a diamond.
		live.PlayUntil(show => Session.Objects(show, "Coins").Any(o => o.name == "Diamond(Clone)"), 60, false);
	}

	[Fact]
	public void GunLevelsOneToFiveCostMoneyThenAnAd()
	{
		using var s = Session.AtLevel(1, 2);
		using var live = new Live(s, Enter);
		live.WatchAd();
		live.WatchAd();
		live.WatchAd();
		// Four upgrades leave a price of $100 for the fifth.
		string output = live.Do("tap UpgradeGunButton(Clone); tap UpgradeGunButton(Clone); tap UpgradeGunButton(Clone); tap UpgradeGunButton(Clone); show");
		Assert.Contains("Price \"$100\"", output);
		output = live.Do("tap UpgradeGunButton(Clone); show");
		// The fifth is bought, which spends all the money.
		Assert.Equal(0, Session.Money(output));
		Assert.Contains("Price \"Watch ads\"", output);
		output = live.Do("tap UpgradeGunButton(Clone); show");
		// Beyond the fifth level the button asks for an ad, and tapping it starts one.
		Assert.Contains("LoadingAdsPanel", output);
	}

	[Fact]
	public void TheThirdEggPieceWinsTank1_1()
	{
		using var s = new Session();
		var progress = Session.Progress();
		// A very slow stored record ensures that the win's time is better and replaces it.
		progress.records_AdventureMode[0] = 100000;
		s.Save(progress);
		using var live = new Live(s, Enter + "tap Close; tap Speed3x");
		for (int piece = 0; piece < 3; piece++)
		{
			// Each piece waits for 230 before the Egg button is tapped.
			live.PlayUntil(show => Session.Money(show) >= 230, 200);
			live.Do("tap EggButton(Clone)");
		}
		Assert.Contains("scene: PetSelect", live.Do("wait 3; show"));
		// The better time is kept, the next pet unlocked and the next level saved.
		var save = s.Saved();
		// Winning tank 1 level 1 saves level 2 of the same tank and unlocks one pet.
		Assert.Equal((1, 2, 1), (save.currentTank, save.currentLevel, save.unlockedPets));
		Assert.InRange(save.records_AdventureMode[0], 1, 99999);
	}

	[Fact]
	public void GrownBreederBreedsGuppies()
	{
		using var s = Session.AtLevel(2, 1);
		using var live = new Live(s, Enter + "tap Speed3x");
		live.PlayUntil(show => show.Contains("MediumBreeder"), 60);
		// More than three fish can only come from breeding, since nothing is bought while playing.
		live.PlayUntil(show => Session.Objects(show, "Fishes").Length > 3, 60);
	}

	[Fact]
	public void HungryCarnivoreEatsSmallGuppies()
	{
		using var s = Session.AtLevel(2, 4);
		using var live = new Live(s, Enter + "tap Speed3x");
		// Play is off, so no food is dropped and the carnivore goes hungry. The missing guppy is
		// eaten, since no dead fish is shown.
		string output = live.PlayUntil(show => Session.Objects(show, "Fishes").Count(o => o.name == "SmallGuppy(Clone)") < 2, 30, false);
		Assert.Empty(Session.Objects(output, "DeadFishes"));
	}

	[Fact]
	public void UltravoreEatsTheCarnivore()
	{
		using var s = Session.AtLevel(4, 3);
		// The ad unlocks the Ultravore; the four later ads raise the money needed to buy it.
		using var live = new Live(s, Enter + "tap UltravoreButton(Clone)/Ads/Watch; wait 1.5; tap WatchedAdsPanel/OK; wait 5.5");
		for (int i = 0; i < 4; i++)
		{
			live.WatchAd();
		}
		string output = live.Do("tap UltravoreButton(Clone); show");
		Assert.Contains("Ultravore(Clone)", output);
		Assert.Contains("Carnivore(Clone)", output);
		// The wait ends when no Carnivore is shown; the Ultravore must still be there.
		output = live.PlayUntil(show => !show.Contains("Carnivore(Clone)"), 30, false);
		Assert.Contains("Ultravore(Clone)", output);
	}

	[Fact]
	public void GuppyCruncherCatchesALowGuppy()
	{
		using var s = Session.AtLevel(4, 1);
		using var live = new Live(s, Enter + "tap GuppyCruncherButton(Clone)/Ads/Watch; wait 1.5; tap WatchedAdsPanel/OK; wait 5.5");
		live.WatchAd();
		string output = live.Do("tap GuppyCruncherButton(Clone); wait 5.5; show");
		var cruncher = Session.Objects(output, "Fishes").Single(o => o.name == "GuppyCruncher(Clone)");
		// After 5.5 s the cruncher has settled low in the tank.
		Assert.True(cruncher.y < 200);
		// Food dropped over it draws a hungry guppy down into its reach.
		output = live.Do(FormattableString.Invariant($"click {cruncher.x} 300; wait 3; show"));
		Assert.True(Session.Objects(output, "Fishes").Count(o => o.name == "SmallGuppy(Clone)") < 2);
		Assert.Empty(Session.Objects(output, "DeadFishes"));
	}

	[Fact]
	public void FishStayInsideTheTank()
	{
		using var s = Session.AtLevel(4, 5);
		string output = s.Play(Enter + "tap Speed3x; wait 5; show; wait 5; show");
		foreach (var show in output.Split("scene: ").Skip(1))
		{
			// The tank bounds checked here are 0 to 1280 across and 100 to 600 in height.
			Assert.All(Session.Objects(show, "Fishes"), o => Assert.True(o.x >= 0 && o.x <= 1280 && o.y >= 100 && o.y <= 600, o.ToString()));
		}
	}

	[Fact]
	public void SpeedButtonsPauseAndSliders()
	{
		using var s = Session.AtLevel(1, 1);
		// Speed3x is active while paused; 20 s of paused waiting is followed by 9 s at 3x after
		// Resume.
		string output = s.Play(Enter + "tap Close; tap Speed3x; show; tap Pause; show; wait 20; slide MusicSlider 0.3; show; tap Resume; wait 9; show");
		var shows = output.Split("scene: ").Skip(1).ToArray();
		Assert.Contains("Speed1x [button]", shows[0]);
		Assert.Contains("Speed3x [button, disabled]", shows[0]);
		Assert.Contains("PausePanel", shows[1]);
		// Paused for 20 s, the fish neither move nor starve; at 3x they starve 9 s after.
		Assert.Equal(Session.Objects(shows[1], "Fishes"), Session.Objects(shows[2], "Fishes"));
		Assert.Contains("MusicSlider [slider 0.3]", shows[2]);
		Assert.Contains("GameOverPanel", shows[3]);
	}

	[Fact]
	public void EscapeAsksToQuitAndPauseMenuGoesBackToTheMainMenu()
	{
		using var s = Session.AtLevel(1, 1);
		string output = s.Play(Enter + "tap Close; key Escape; show; tap ConfirmExitPanel/No; tap Pause; tap PausePanel/Menu; show; tap WarningPanel/Yes; wait 3; show; tap Play; wait 4; key Escape; tap ConfirmExitPanel/Yes");
		var shows = output.Split("scene: ").Skip(1).ToArray();
		Assert.Contains("ConfirmExitPanel\n    Text \"Quit the game?\"", shows[0]);
		Assert.Contains("WarningPanel", shows[1]);
		Assert.StartsWith("MainMenu", shows[2]);
		// Confirming the exit makes the player print a quit line of its own.
		Assert.Contains("\nquit\n", output);
	}
}
