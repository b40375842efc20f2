using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The bonus round after a tank's fifth level: scoring shells and the end (issue 13).</summary>
public class BonusRoundTests
{
	const string Round = "tap Start; tap PlayOffline; wait 2; tap Play";

	static Session AtBonusOfTank1()
	{
		var s = new Session();
		s.Save(Session.Progress(500, 1, 6));
		return s;
	}

	/// <summary>The shells that `show` lists: score (from the name), x, y.</summary>
	static (int score, float x, float y)[] Shells(string show) =>
		Regex.Matches(show, @"Shell(\d+)\(Clone\) at \(([\d.]+), ([\d.]+)\)")
			.Select(m => (int.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture)))
			.ToArray();

	[Fact]
	public void ClickedShellsScoreByChain()
	{
		using var s = AtBonusOfTank1();
		// The run is the same each time: read where the shells are and how fast they fall, then
		// play it again clicking them.
		var shows = s.Play(Round + "; wait 1; show; wait 8; show; wait 1; show").Split("scene: ");
		Assert.Contains("TimeRemainingText \"Time Remaining: 60\"", shows[1]);
		Assert.Contains("GetReady \"Get ready!\"", shows[1]);
		var later = Shells(shows[3]);
		var shells = Shells(shows[2]).Where(a => later.Any(b => b.x == a.x))
			.Select(a => (a.score, a.x, a.y, speed: a.y - later.First(b => b.x == a.x).y)).ToList();
		var chain = shells.GroupBy(a => a.score).First(g => g.Count() >= 3).Take(3).ToList();
		var other = shells.First(a => a.score != chain[0].score);
		var clicks = chain.Append(other).Select((a, i) => string.Format(CultureInfo.InvariantCulture, "click {0} {1}", a.x, a.y - a.speed * 0.12f * i));

		var output = s.Play(Round + "; wait 9; " + string.Join("; ", clicks) + "; wait 1; show");
		// Three alike pay 1, 2 and 3 times their score; another score starts a new chain.
		Assert.Contains("ScoreText \"" + (6 * chain[0].score + other.score) + "\"", output);
	}

	[Fact]
	public void RoundRunsOutThenTalliesSavesAndGoesOn()
	{
		using var s = AtBonusOfTank1();
		var shows = s.Play(Round + "; wait 72; show; click 640 360; show; tap Continue; show; tap NoThanks; wait 2; show").Split("scene: ");
		Assert.Contains("ScoreText \"0\"", shows[^4]);
		Assert.Contains("BonusMessage \"Bonus finish tank 1 +100 shells\"", shows[^4]);
		Assert.Contains("Continue [button, disabled]", shows[^4]);
		// The click skips the tally to its end.
		Assert.Matches("NewBalance \"New shells\"\\s+Value \"600\"", shows[^3]);
		Assert.Contains("WatchAdsPanel", shows[^2]);
		Assert.StartsWith("PetSelect", shows[^1]);
		var saved = s.Saved();
		Assert.Equal((600, 2, 1, 2), (saved.shells, saved.currentTank, saved.currentLevel, saved.unlockedTank));
	}
}
