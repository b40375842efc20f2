/*
 * These tests drive the player through its start screen, either offline or signed in as user u1,
 * and check the printed scene, shell count and progress text, plus what ends up in the binary save
 * or the JSON database. Each test owns a Session whose temp folder is deleted on dispose. Setup
 * writes a save through Session.Save or a database through KnownUser before Play, and afterwards
 * the test reads Session.Saved or database.json. Options given to Play, such as the user flags,
 * --database and --net off, choose the sign-in path and whether the network is up.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Start, sign in or play offline, and the player's saved progress (issue 8).</summary>
public class StartTests
{
	/// <summary>
	/// Session.Play turns each "; " into a newline, so this is one command per line, and the final
	/// show prints the scene that the assertions search.
	/// </summary>
	const string Offline = "tap Start; tap PlayOffline; wait 0.5; show";
	const string SignIn = "tap Start; tap SignInGooglePlay; wait 0.5; show";
	/// <summary>
	/// These flags make sign-in resolve to id u1, the same key that KnownUser writes into the
	/// database.
	/// </summary>
	const string Ann = "--user-id u1 --user-name Ann";

	/// <summary>A database file with user u1's stored progress.</summary>
	internal static void KnownUser(Session s, int shells, int tank, int level) =>
		File.WriteAllText(s.File("database.json"), "{\"users\":{\"u1\":{\"username\":\"Ann\",\"email\":\"a@b\",\"playerData\":{\"shells\":"
			+ shells + ",\"currentTank\":" + tank + ",\"currentLevel\":" + level + ",\"unlockedTank\":" + tank + "}}}}");

	[Fact]
	public void OfflineNewPlayerStartsWith200ShellsAtTank1_1()
	{
		using var s = new Session();
		var output = s.Play(Offline);
		Assert.Contains("scene: MainMenu", output);
		Assert.Contains("Shells \"200\"", output);
		Assert.Contains("AdventureProgress \"Tank 1-1\"", output);
		Assert.DoesNotContain("SpeechBubble", output);
	}

	[Fact]
	public void OfflineSaveComesBack()
	{
		using var s = new Session();
		s.Save(Session.Progress(777, 2, 3, 2));
		var output = s.Play(Offline);
		Assert.Contains("Shells \"777\"", output);
		Assert.Contains("AdventureProgress \"Tank 2-3\"", output);
	}

	[Fact]
	public void OldSaveWithoutUpgradePetIsConvertedAndRewritten()
	{
		using var s = new Session();
		var old = Session.Progress(300);
		// A null upgradePet and a 25-entry record array are the older shape; after loading, the
		// rewritten save must hold 24 pets and 40 records, with entry 3 still 42.
		old.upgradePet = null;
		old.records_AdventureMode = new float[25];
		old.records_AdventureMode[3] = 42;
		s.Save(old);
		Assert.Contains("Shells \"300\"", s.Play(Offline));
		var saved = s.Saved();
		Assert.Equal(24, saved.upgradePet.Length);
		Assert.Equal(40, saved.records_AdventureMode.Length);
		Assert.Equal(42, saved.records_AdventureMode[3]);
	}

	[Fact]
	public void UnlockedTankZeroIsCountedFromRecords()
	{
		using var s = new Session();
		var data = Session.Progress(unlockedTank: 0);
		// With unlockedTank 0, the player must derive 3 from the records, log it, and write it
		// back into the save.
		data.records_AdventureMode[12] = 50;
		s.Save(data);
		Assert.Contains("log: 3", s.Play(Offline));
		Assert.Equal(3, s.Saved().unlockedTank);
	}

	[Fact]
	public void SaveOfAnotherTypeIsRefused()
	{
		using var s = new Session();
		s.Save(new User("Ann", "a@b", Session.Progress()));
		var output = s.Play(Offline);
		Assert.Contains("SerializationException: Unexpected type in player data: User", output);
		Assert.Contains("scene: Start", output);
	}

	[Fact]
	public void NewUserUploadsLocalProgressAndDeletesTheSave()
	{
		using var s = new Session();
		s.Save(Session.Progress(777, 2, 3, 2));
		var output = s.Play(SignIn, Ann);
		Assert.Contains("Text \"Welcome back, Ann\"", output);
		Assert.Contains("Shells \"777\"", output);
		Assert.False(File.Exists(s.File("PlayerData.gd")));
		var db = File.ReadAllText(s.File("database.json"));
		Assert.Contains("\"u1\"", db);
		Assert.Contains("\"shells\": 777", db);
	}

	[Fact]
	public void NewUserWhoseUploadFailsKeepsTheSave()
	{
		using var s = new Session();
		s.Save(Session.Progress(777));
		// A plain file named blocked makes blocked/database.json impossible to create, so the
		// upload fails.
		File.WriteAllText(s.File("blocked"), "");
		var output = s.Play(SignIn, Ann + " --database \"" + s.File("blocked/database.json") + "\"");
		Assert.Contains("FirebaseErrorPanel", output);
		Assert.DoesNotContain("scene: MainMenu", output);
		Assert.Equal(777, s.Saved().shells);
	}

	[Fact]
	public void KnownUserGetsStoredProgress()
	{
		using var s = new Session();
		s.Save(Session.Progress(777));
		KnownUser(s, 4321, 3, 2);
		var output = s.Play(SignIn, Ann);
		Assert.Contains("Shells \"4321\"", output);
		Assert.Contains("AdventureProgress \"Tank 3-2\"", output);
	}

	[Fact]
	public void SignedInSaveGoesToTheDatabase()
	{
		using var s = new Session();
		KnownUser(s, 100, 1, 1);
		// AddShells adds 1000 here, taking 100 to 1100; offline it takes the default 200 to 1200.
		s.Play(SignIn + "; tap AddShells", Ann);
		Assert.Contains("\"shells\": 1100", File.ReadAllText(s.File("database.json")));
		Assert.False(File.Exists(s.File("PlayerData.gd")));
	}

	[Fact]
	public void SignedInSaveWithoutNetworkWritesNothing()
	{
		using var s = new Session();
		KnownUser(s, 100, 1, 1);
		var output = s.Play(SignIn + "; net off; tap AddShells; show", Ann);
		Assert.Contains("Shells \"1100\"", output);
		// Without the network, the game shows the new total, but the database keeps the old value
		// and no local save appears.
		Assert.DoesNotContain("1100", File.ReadAllText(s.File("database.json")));
		Assert.False(File.Exists(s.File("PlayerData.gd")));
	}

	[Fact]
	public void OfflineSaveWritesTheLocalFile()
	{
		using var s = new Session();
		s.Play(Offline + "; tap AddShells");
		Assert.Equal(1200, s.Saved().shells);
	}

	[Fact]
	public void NoNetworkAtSignInShowsInternetErrorUntilRetryWithNetwork()
	{
		using var s = new Session();
		var output = s.Play("tap Start; tap SignInGooglePlay; show; tap Retry; show; net on; tap Retry; show; tap SignInGooglePlay; wait 1", "--net off");
		// Each piece after a split follows one show, so pieces 1 to 3 are the three shows in
		// order.
		var shows = output.Split("scene: Start");
		Assert.Contains("InternetErrorPanel", shows[1]);
		Assert.Contains("InternetErrorPanel", shows[2]);
		Assert.DoesNotContain("InternetErrorPanel", shows[3]);
		// The flow that the first tap started gave way to the retry's, so one sign-in follows.
		Assert.Single(Regex.Matches(output, "Auth code received"));
	}

	[Fact]
	public void FailedLoadShowsFirebaseErrorAndRetryLoadsAgain()
	{
		using var s = new Session();
		File.WriteAllText(s.File("database.json"), "{ not json");
		var output = s.Play(SignIn + "; tap Retry; show", Ann);
		// Three pieces means the failure was logged exactly twice, once for the first load and
		// once for the retry.
		Assert.Equal(3, output.Split("log: LoadPlayerData failed").Length);
		// The database is still unreadable, so the last show must still carry the error panel.
		Assert.Contains("FirebaseErrorPanel", output.Substring(output.LastIndexOf("scene: Start")));
	}
}
