using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Waves of aliens in GamePlay, fought with typed clicks. The game runs the same way each time, so a
/// first run shows where an alien is and a second run clicks there.
/// </summary>
public class BattleTests
{
	/// <summary>Into the level, feeding the fish until the first wave has just come (the spawner waits 60 s).</summary>
	const string ToWave = "tap Start; tap PlayOffline; wait 3; tap Play; wait 4; wait 18; click 640 500; wait 4; click 400 500; "
		+ "wait 18; click 640 500; wait 4; click 400 500; wait 12.2; ";
	/// <summary>One step between two shows, as long as a click takes.</summary>
	const string Step = "wait 0.12; show; ";

	internal static string Play(int tank, int level, string commands)
	{
		using var s = Session.AtLevel(tank, level);
		return s.Play(commands);
	}

	internal static string[] Shows(string output) => output.Split("scene: ").Skip(1).ToArray();

	/// <summary>The lines under a container of a show (the world containers are at the top level).</summary>
	internal static string Under(string show, string container) => Regex.Match(show, "\n" + container + "\n((?: .*\n)*)").Groups[1].Value;

	/// <summary>"X Y" of the object of that name in a show.</summary>
	internal static string At(string show, string name)
	{
		var m = Regex.Match(show, "(?m)^ *" + Regex.Escape(name) + @" at \((\S+), (\S+)\)");
		Assert.True(m.Success, name + " not shown:\n" + show);
		return m.Groups[1].Value + " " + m.Groups[2].Value;
	}

	internal static string Clicks(string at, int times) => string.Concat(Enumerable.Repeat("click " + at + "; ", times));

	/// <summary>How many objects a container holds.</summary>
	internal static int Count(string show, string container) => Regex.Matches(Under(show, container), "(?m)^  \\S").Count;

	static float Y(string at) => float.Parse(at.Split(' ')[1], CultureInfo.InvariantCulture);

	internal static float Distance(string a, string b)
	{
		var p = a.Split(' ').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
		var q = b.Split(' ').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
		return MathF.Sqrt((p[0] - q[0]) * (p[0] - q[0]) + (p[1] - q[1]) * (p[1] - q[1]));
	}

	[Fact]
	public void WaveFightsItsBattleAndTheLastAlienBringsPeaceAndTheNextWave()
	{
		// Before the wave a click drops food for $5; in battle it fires and costs nothing; the alien eats a fish.
		var first = Shows(Play(1, 3, ToWave.Replace("wait 12.2; ", "wait 11; show; wait 1.2; ") + "show; click 100 550; show; wait 16; show"));
		Assert.Empty(Under(first[0], "Enemies"));
		string sylvester = At(first[1], "Sylvester(Clone)");
		Assert.Contains("MoneyText \"180 $\"", first[2]);
		Assert.Contains("Bullet(Clone) at (100, 550)", first[2]);
		Assert.Empty(Under(first[2], "Foods"));
		// An eaten fish is gone, not dead in the tank.
		Assert.Equal(Count(first[2], "Fishes") - 1, Count(first[3], "Fishes"));
		Assert.True(Count(first[3], "DeadFishes") <= Count(first[2], "DeadFishes"));

		// Gun level 1 does 14 a shot: Sylvester's 100 HP last seven shots, not eight.
		var fight = Shows(Play(1, 3, ToWave + "tap UpgradeGunButton(Clone); " + Clicks(sylvester, 7) + "show; click " + sylvester + "; show; click "
			+ sylvester + "; wait 1; show; click 640 500; show; wait 20; click 640 500; wait 20; click 640 500; wait 20; show"));
		Assert.Contains("Sylvester(Clone)", Under(fight[0], "Enemies"));
		Assert.Contains("MoneyText \"80 $\"", fight[0]);
		Assert.Empty(Under(fight[1], "Enemies"));
		Assert.Contains("Diamond(Clone)", Under(fight[1], "Coins"));
		// The dropped coin pays, and peace is back: a click drops food again.
		Assert.Contains("MoneyText \"280 $\"", fight[2]);
		Assert.Contains("MoneyText \"275 $\"", fight[3]);
		Assert.NotEmpty(Under(fight[3], "Foods"));
		Assert.Contains("Sylvester(Clone)", Under(fight[4], "Enemies"));
	}

	[Fact]
	public void BalrogSpeedsUpOnlyWhenUpgraded()
	{
		// The largest move in half a second over eight seconds of the wave, on tank 2 and on tank 5.
		float Fastest(int tank, int level)
		{
			var shows = Shows(Play(tank, level, ToWave + string.Concat(Enumerable.Repeat("wait 0.5; show; ", 16))));
			var at = shows.Select(s => At(Under(s, "Enemies"), "Balrog(Clone)")).ToArray();
			return at.Zip(at.Skip(1), Distance).Max();
		}
		Assert.InRange(Fastest(2, 3), 1, 60);
		Assert.InRange(Fastest(5, 2), 90, 300);
	}

	[Fact]
	public void GusIsFedNotShotAndDiesOfTheFood()
	{
		var seen = Shows(Play(3, 3, ToWave + "show; " + Step + Step));
		var fed = Shows(Play(3, 3, ToWave + string.Concat(seen.Select(s => "click " + At(s, "Gus(Clone)") + "; ")) + "show"));
		Assert.Empty(Under(fed[0], "Enemies"));
		Assert.Contains("Diamond(Clone)", Under(fed[0], "Coins"));
		Assert.DoesNotContain("Bullet(Clone)", fed[0]);
		Assert.Contains("MoneyText \"180 $\"", fed[0]);
	}

	[Fact]
	public void DestructorsMissileExplodesAFishUnlessShotDown()
	{
		var seen = Shows(Play(4, 2, ToWave + "wait 3; " + string.Concat(Enumerable.Repeat(Step, 12)) + "wait 6; show"));
		Assert.All(seen, s => Assert.Equal(140, Y(At(s, "Destructor(Clone)"))));
		int launch = Array.FindIndex(seen, s => s.Contains("Missile(Clone)"));
		Assert.InRange(launch, 0, 9);
		Assert.Contains("Aim at", seen[launch]);
		Assert.Equal(Count(seen[0], "DeadFishes") + 1, Count(seen[^1], "DeadFishes"));

		var shot = Shows(Play(4, 2, ToWave + "wait 3; " + string.Concat(Enumerable.Repeat("wait 0.12; ", launch + 1))
			+ string.Concat(seen.Skip(launch).Take(3).Select(s => "click " + At(s, "Missile(Clone)") + "; ")) + "show; wait 6; show"));
		Assert.DoesNotContain("Missile(Clone)", shot[0]);
		Assert.Contains("Smoke(Clone)", shot[0]);
		Assert.Equal(Count(seen[0], "DeadFishes"), Count(shot[1], "DeadFishes"));
	}

	[Fact]
	public void UlyssesEnergyBallExplodesAFishAndShotBackHurtsUlysses()
	{
		var seen = Shows(Play(4, 3, ToWave + "wait 3; " + string.Concat(Enumerable.Repeat(Step, 12)) + "wait 6; show"));
		int launch = Array.FindIndex(seen, s => s.Contains("EnergyBall(Clone)"));
		Assert.InRange(launch, 0, 9);
		Assert.Equal(Count(seen[0], "DeadFishes") + 1, Count(seen[^1], "DeadFishes"));

		// Shot while it still touches Ulysses, the ball costs it 200 of its 250 HP: five more shots kill it.
		var back = Shows(Play(4, 3, ToWave + "wait 3; " + string.Concat(Enumerable.Repeat("wait 0.12; ", launch + 1))
			+ "click " + At(seen[launch], "EnergyBall(Clone)") + "; show; " + Clicks(At(seen[launch + 1], "Ulysses(Clone)"), 5) + "show"));
		Assert.DoesNotContain("EnergyBall(Clone)", back[0]);
		Assert.Contains("Ulysses(Clone)", Under(back[0], "Enemies"));
		Assert.Empty(Under(back[1], "Enemies"));
	}

	[Fact]
	public void PsychoSquidIsHurtOnlyInItsAttackMode()
	{
		// It comes calm for three seconds: ten shots of 10 leave its 100 HP; in attack mode they kill it.
		string calm = At(Shows(Play(4, 1, ToWave + "show"))[0], "PsychoSquid(Clone)");
		string ToAttack = ToWave + Clicks(calm, 10) + "wait 1.8; ";
		string attack = At(Shows(Play(4, 1, ToAttack + "show"))[0], "PsychoSquid(Clone)");
		var shows = Shows(Play(4, 1, ToAttack + "show; " + Clicks(attack, 10) + "show"));
		Assert.Contains("PsychoSquid(Clone)", Under(shows[0], "Enemies"));
		Assert.Empty(Under(shows[1], "Enemies"));
	}

	[Fact]
	public void BilaterusTakesHitsOnItsLeadHeadAndLosesItAtItsLimit()
	{
		var seen = Shows(Play(5, 4, ToWave + "show; " + string.Concat(Enumerable.Repeat(Step, 10))));
		Assert.All(new[] { "Bilaterus(Clone)", "    Head1", "    Head2", "    Body1", "    Body2", "    Body3" }, part => Assert.Contains(part + " at", Under(seen[0], "Enemies")));
		// Ten shots on the trailing head do nothing; ten on the lead head reach the 100 HP limit.
		var shows = Shows(Play(5, 4, ToWave + string.Concat(seen.Take(10).Select(s => "click " + At(s, "Head2") + "; ")) + "show; "
			+ Clicks(At(seen[10], "Head1"), 10) + "show"));
		Assert.Contains("Head1 at", shows[0]);
		Assert.DoesNotContain("Head1 at", shows[1]);
		Assert.Contains("Head2 at", Under(shows[1], "Enemies"));
	}
}
