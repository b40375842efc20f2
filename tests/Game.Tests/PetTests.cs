using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The pets at work in tank 1-2 (a Sylvester comes after a minute), chosen on PetSelect.</summary>
public class PetTests
{
	const string Enter = "tap Start; tap PlayOffline; wait 3; tap Play; wait 3; ";

	/// <summary>Plays tank 1-2 with these pets chosen, then the commands (game time runs three times faster).</summary>
	static string[] Play(string pets, string commands)
	{
		using var s = new Session();
		s.Save(new PlayerData { currentTank = 1, currentLevel = 2, unlockedTank = 1, unlockedPets = 19, unlocked_Presto = true });
		string choose = string.Concat(pets.Split(' ').Select(p => "tap " + p + "; "));
		return s.Play(Enter + choose + "tap Continue; wait 3; tap Speed3x; " + commands).Split("scene: ").Skip(1).ToArray();
	}

	static string Click((string name, float x, float y) at) => string.Format(CultureInfo.InvariantCulture, "click {0} {1}; ", at.x, at.y);

	[Fact]
	public void StinkyAndClydeCollectCoinsAndSeymourSlowsTheirFall()
	{
		// Vert drops coins and Zorf feeds the guppies; nothing is clicked.
		foreach (var collector in new[] { "Stinky", "Clyde" })
		{
			var shows = Play(collector + " Vert Zorf", "show; wait 18; show");
			Assert.Equal(200, Session.Money(shows[0]));
			Assert.True(Session.Money(shows[1]) > 200, collector + " collected nothing");
		}

		var falls = Play("Vert Seymour", string.Concat(Enumerable.Repeat("wait 0.5; show; ", 13)))
			.Select(show => Session.Objects(show, "Coins").Where(o => o.name == "Gold Coin(Clone)").ToArray()).ToArray();
		// Each 1.5 s of game time a coin falls 30 (its speed of 40 halved).
		var steps = Enumerable.Range(1, falls.Length - 1)
			.SelectMany(i => falls[i].SelectMany(c => falls[i - 1].Where(p => p.x == c.x).Select(p => p.y - c.y))).ToArray();
		Assert.NotEmpty(steps);
		Assert.All(steps, d => Assert.InRange(d, 29, 31));
	}

	[Fact]
	public void NikosPearlPaysWhenClicked()
	{
		var niko = Session.Objects(Play("Niko", "show")[0], "Pets").Single();
		var shows = Play("Niko", "wait 6.5; show; " + Click(niko) + "wait 1; show");
		Assert.Equal(200, Session.Money(shows[0]));
		Assert.Equal(450, Session.Money(shows[1]));
	}

	[Fact]
	public void ItchyAndGashKillTheAlienUnaided()
	{
		foreach (var fighter in new[] { "Itchy", "Gash" })
		{
			var shows = Play(fighter + " Zorf", "wait 20.7; show; wait 5; show");
			Assert.Single(Session.Objects(shows[0], "Enemies"));
			Assert.Empty(Session.Objects(shows[1], "Enemies"));
		}
	}

	[Fact]
	public void PregoBreedsGuppiesThatZorfFeeds()
	{
		var shows = Play("Prego Zorf", "wait 3; show; wait 5; show; wait 10; show");
		Assert.Equal(2, Session.Objects(shows[0], "Fishes").Length);
		Assert.NotEmpty(Session.Objects(shows[0], "ZorfFoods"));
		Assert.Equal(3, Session.Objects(shows[1], "Fishes").Length);
		// Nothing is clicked: the guppies grew on Zorf's food, and Prego's second baby has come.
		Assert.Contains(Session.Objects(shows[2], "Fishes"), f => f.name == "LargeGuppy(Clone)");
		Assert.Equal(2, Session.Objects(shows[2], "Fishes").Concat(Session.Objects(shows[2], "DeadFishes")).Count(f => f.name == "SmallGuppy(Clone)"));
	}

	[Fact]
	public void WadsworthSheltersGuppiesUntilTheBattleEnds()
	{
		// Prego's babies keep the tank alive; Itchy ends the battle.
		var shows = Play("Prego Wadsworth Itchy", "wait 20.5; show; wait 1; show");
		Assert.Single(Session.Objects(shows[0], "Enemies"));
		Assert.Empty(Session.Objects(shows[0], "Fishes"));
		Assert.Empty(Session.Objects(shows[1], "Enemies"));
		Assert.Equal(2, Session.Objects(shows[1], "Fishes").Count(f => f.name == "SmallGuppy(Clone)"));
	}

	[Fact]
	public void ShrapnelDropsBombsAndAmpTurnsGuppiesToPearls()
	{
		var shows = Play("Shrapnel", string.Concat(Enumerable.Repeat("wait 1; show; ", 8)));
		Assert.Contains(shows, show => Session.Objects(show, "SpecialMoney").Any(o => o.name == "Bomb(Clone)"));

		// Amp is charged after 20 s; three clicks release its power.
		const string Charged = "wait 7; tap Speed1x; ";
		var amp = Session.Objects(Play("Amp", Charged + "show")[0], "Pets").Single();
		shows = Play("Amp", Charged + Click(amp) + Click(amp) + Click(amp) + "wait 0.5; show");
		Assert.Equal(2, Session.Objects(shows[0], "Coins").Count(o => o.name == "Amp Pearl(Clone)"));
		Assert.Equal(2, Session.Objects(shows[0], "DeadFishes").Length);
		Assert.Single(Session.Objects(shows[0], "Fishes"));
	}

	[Fact]
	public void BlipUnlocksTheShopAndAngieRevivesADeadFish()
	{
		var shows = Play("Blip", "wait 3; show; wait 3; show");
		Assert.Contains("FoodQuantityButton(Clone) [button, disabled]", shows[0]);
		// Blip shows the hungry fish's pointer.
		Assert.Matches("SmallGuppy\\(Clone\\) at .*\n    Hungry", shows[0]);
		Assert.Contains("FoodQuantityButton(Clone) [button]", shows[1]);

		// One guppy is fed, the other starves at 25 s and Angie brings it back.
		shows = Play("Angie", "wait 3; click 640 590; wait 5.3; show; wait 2; show");
		Assert.Single(Session.Objects(shows[0], "DeadFishes"));
		Assert.Empty(Session.Objects(shows[1], "DeadFishes"));
		Assert.Equal(2, Session.Objects(shows[1], "Fishes").Length);
	}

	[Fact]
	public void PrestoTakesAnotherPetsFormAndGoesBack()
	{
		var shows = Play("Presto", "tap PrestoButton; show; tap PrestoPanel/Niko; wait 0.5; show; wait 3; tap PrestoButton; tap PrestoPanel/Presto; wait 1.2; show");
		Assert.Contains("PrestoPanel\n", shows[0]);
		Assert.Equal(new[] { "Presto(Clone)" }, Session.Objects(shows[0], "Pets").Select(o => o.name));
		Assert.Contains("PrestoButton [button, disabled]", shows[1]);
		Assert.Equal(new[] { "Presto(Clone)", "Niko(Clone)" }, Session.Objects(shows[1], "Pets").Select(o => o.name));
		Assert.Equal(new[] { "Presto(Clone)" }, Session.Objects(shows[2], "Pets").Select(o => o.name));
	}
}
