using System.Globalization;
using Xunit;
using static BattleTests;

/// <summary>The final boss level (tank 4 level 7), from the main menu's Play.</summary>
public class FinalBossTests
{
	const string Enter = "tap Start; tap PlayOffline; wait 3; tap Play; wait 2; ";

	[Fact]
	public void CyraxFallsAfterTwentyFiveHitsAndTheEndingBringsPresto()
	{
		// Battle at once: the pets of the tank, Cyrax, and a click fires.
		var start = Shows(Play(4, 7, Enter + "show; click 1250 590; show"));
		Assert.Contains("TxtCurrentLevel \"Final boss\"", start[0]);
		Assert.Equal(18, Count(start[0], "Fishes"));
		Assert.Contains("FinalBossFish(Clone)", Under(start[0], "Fishes"));
		Assert.Contains("Bullet(Clone) at (1250, 590)", start[1]);
		string cyrax = At(start[0], "Cyrax(Clone)");

		// One HP a hit: 24 leave it, the 25th wins; the save moves on to tank 5 with Presto.
		string kill = Enter + Clicks(cyrax, 24) + "show; click " + cyrax + "; show; ";
		using (var s = Session.AtLevel(4, 7))
		{
			var fight = Shows(s.Play(kill));
			Assert.Contains("Cyrax(Clone)", Under(fight[0], "Enemies"));
			var save = s.Saved();
			Assert.Equal((5, 1, 5, true, 18), (save.currentTank, save.currentLevel, save.unlockedTank, save.unlocked_Presto, save.records_AdventureMode_FinalBoss));
			// The pets leave, then Cyrax walks to the centre of the tank one unit (pixel) a second.
			cyrax = At(fight[1], "Cyrax(Clone)");
		}
		float walk = 5 + Distance(cyrax, "640 350");

		// A click completes a line, the next moves on, and after 3 s a line moves on by itself.
		var end = Shows(Play(4, 7, kill + "wait " + (walk + 0.1f).ToString(CultureInfo.InvariantCulture)
			+ "; show; tap DialogPanel; show; tap DialogPanel; show; wait 4.5; show; wait 27; show; wait 25; show; wait 24; show"))[2..];
		Assert.Equal(0, Count(end[0], "Fishes"));
		Assert.Contains("Cyrax(Clone) at (640, 350)", end[0]);
		Assert.Matches("Name \"Cyrax: \"\n *Line \"Ugh[^\"]{1,40}\"", end[0]);
		Assert.Contains("NextLine\n      Name \"Cyrax: \"\n      Line \"Ugh... my armor is cracked. You are stronger than you look, keeper.\"", end[1]);
		Assert.Contains("Name \"You: \"", end[2]);
		Assert.Contains("Line \"Safe?", end[3]);
		// Presto comes through a portal and punches Cyrax away; Meryl appears; PetSelect hatches Presto.
		Assert.Contains("Presto at", end[4]);
		Assert.Contains("Meryl at (640, 350)", end[5]);
		Assert.DoesNotContain("Cyrax(Clone)", end[5]);
		Assert.Contains("scene: PetSelect", "scene: " + end[6]);
		Assert.Contains("TxtName \"Presto the Shape Shifter\"", end[6]);
	}

	[Fact]
	public void LosingEveryPetEndsInGameOverAndTryAgainReloadsTheFinalBoss()
	{
		// Mini Sylvesters and portal aliens eat the pets, which vanish at once.
		var shows = Shows(Play(4, 7, Enter + "wait 20; show; wait 40; show; tap TryAgain; wait 3; show"));
		Assert.Contains("MiniSylvester(Clone)", Under(shows[0], "Enemies"));
		Assert.InRange(Count(shows[0], "Fishes"), 1, 17);
		Assert.Equal(0, Count(shows[0], "DeadFishes"));
		Assert.Equal(0, Count(shows[1], "Fishes"));
		Assert.Contains("GameOverPanel", shows[1]);
		Assert.StartsWith("Gameplay_FinalBoss", shows[2]);
		Assert.Equal(18, Count(shows[2], "Fishes"));
		Assert.Contains("Cyrax(Clone)", Under(shows[2], "Enemies"));
	}
}
