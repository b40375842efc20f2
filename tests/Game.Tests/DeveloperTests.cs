/*
 * Tests of the developer screens, driven by command scripts through Session.Play. Each test then
 * reads what was written: the saved progress from Session.Saved, or the parameter file temp.ts
 * read back with XmlSerializer. WithPets seeds the save before the first script runs, so the
 * unlocked pet count decides where a selected level opens.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Testing;
using Xunit;

/// <summary>The developer screens [SelectLevel] and [ModifyParameter] (issue 16).</summary>
public class DeveloperTests
{
	/// <summary>
	/// The short waits let each scene load before the next tap; Parameters reaches the parameter
	/// screen from the same menu.
	/// </summary>
	const string Menu = "tap Start; tap PlayOffline; wait 0.5; ";
	const string Parameters = Menu + "tap ModifyParameter; wait 0.5; ";

	/// <summary>
	/// Writes a default progress save whose only change is the unlocked pet count.
	/// </summary>
	static Session WithPets(int pets)
	{
		var s = new Session();
		var data = Session.Progress();
		data.unlockedPets = pets;
		s.Save(data);
		return s;
	}

	/// <summary>
	/// With 0 unlocked pets Tank2/Level3 opens GamePlay, but with 19 it opens PetSelect; in both
	/// cases the save holds tank 2 level 3. Back returns to MainMenu and leaves the save at 1, 1.
	/// </summary>
	[Theory]
	[InlineData("Tank2/Level3", 0, "GamePlay", 2, 3)]
	[InlineData("Tank2/Level3", 19, "PetSelect", 2, 3)]
	[InlineData("Tank3/Bonus", 0, "BonusRound", 3, 6)]
	[InlineData("FinalBoss", 0, "Gameplay_FinalBoss", 4, 7)]
	[InlineData("Back", 0, "MainMenu", 1, 1)]
	public void SelectLevelSavesAndOpensItsScene(string button, int pets, string scene, int tank, int level)
	{
		using var s = WithPets(pets);
		var output = s.Play(Menu + "tap SelectLevel; wait 0.5; tap " + button + "; wait 1; show");
		// Only the last show is searched, so earlier menu scenes in the output cannot satisfy the
		// scene check.
		Assert.Contains("scene: " + scene + "\n", output.Substring(output.LastIndexOf("scene: ")));
		var saved = s.Saved();
		Assert.Equal((tank, level), (saved.currentTank, saved.currentLevel));
	}

	[Fact]
	public void ParametersAreSavedAndShownNextTime()
	{
		using var s = new Session();
		var first = s.Play(Parameters + "tap Alien; tap Balrog; show; type Balrog/Speed/Input 90; type Balrog/MaxHP/Input; type Balrog/SpeedChange/Input fast; tap Save; "
			+ "tap Pet; tap Niko; type Niko/PearlTime/Input 12.5; tap Save");
		// Before anything is saved, the inputs show defaults: Balrog's Speed is 80 and its MaxHP
		// is 200.
		Assert.Contains("Balrog\n      Speed\n        Input [input \"80\"]\n      MaxHP\n        Input [input \"200\"]", first);
		TestingParameter saved;
		using (var file = File.OpenRead(s.File("temp.ts")))
		{
			saved = (TestingParameter)new XmlSerializer(typeof(TestingParameter)).Deserialize(file);
		}
		// Balrog's six values: the typed 90, then MaxHP typed empty and SpeedChange typed "fast",
		// which both come back as NegativeInfinity. The three fields in between keep 5, 4 and 2.
		Assert.Equal(new[] { 90, float.NegativeInfinity, 5, 4, 2, float.NegativeInfinity }, saved.alienParameter[(int)EnemyName.Balrog]);
		Assert.Equal(new[] { 12.5f, 15 }, saved.petParameter[(int)PetName.Niko]);
		// Stinky was never opened or saved, so it has no entry, yet the next run shows its default
		// speed of 60.
		Assert.Null(saved.petParameter[(int)PetName.Stinky]);

		var again = s.Play(Parameters + "tap Alien; tap Balrog; show; tap Close; tap Pet; tap Niko; show; tap Close; tap Stinky; show");
		Assert.Contains("Speed\n        Input [input \"90\"]", again);
		Assert.Contains("EatingDelay\n        Input [input \"5\"]", again);
		Assert.Contains("PearlTime\n        Input [input \"12.5\"]\n      PearlTimeUpgrade\n        Input [input \"15\"]", again);
		Assert.Contains("Stinky\n      Speed\n        Input [input \"60\"]", again);
	}

	[Fact]
	public void SavedParametersArePlayedInALevel()
	{
		// Itchy comes with three unlocked pets in tank 1 level 2; Cyrax comes at once on the final boss level.
		using var s = WithPets(3);
		// Opens the level twice-shown two seconds apart and needs exactly two positions of the
		// named clone. The text of the two positions is compared, so any drift at all counts as
		// moving.
		bool Moves(string button, string name)
		{
			var output = s.Play(Menu + "tap SelectLevel; wait 0.5; tap " + button + "; wait 2; show; wait 2; show");
			var at = Regex.Matches(output, name + "\\(Clone\\) at .*").Select(m => m.Value).ToArray();
			Assert.Equal(2, at.Length);
			return at[0] != at[1];
		}
		Assert.True(Moves("Tank1/Level2", "Itchy") && Moves("FinalBoss", "Cyrax"));
		s.Play(Parameters + "tap Pet; tap Itchy; type Itchy/Speed/Input 0; tap Save; tap Alien; tap Cyrax; type Cyrax/Speed/Input 0; tap Save");
		// With both speeds saved as 0, neither Itchy nor Cyrax moves in the same levels that moved
		// them before.
		Assert.False(Moves("Tank1/Level2", "Itchy") || Moves("FinalBoss", "Cyrax"));
	}
}
