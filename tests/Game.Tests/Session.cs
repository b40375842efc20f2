using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;

#pragma warning disable SYSLIB0011 // the game's save is a BinaryFormatter file

/// <summary>
/// Runs the player as a user would: starts it on a data folder, types commands, returns what it
/// printed.
/// </summary>
public sealed class Session : IDisposable
{
	public readonly string Data = Path.Combine(Path.GetTempPath(), "aquarium-test-" + Guid.NewGuid().ToString("N"));

	public Session()
	{
		Directory.CreateDirectory(Data);
	}

	public string File(string name) => Path.Combine(Data, name);

	public static PlayerData Progress(int shells = 200, int tank = 1, int level = 1, int unlockedTank = 1) =>
		new PlayerData { shells = shells, currentTank = tank, currentLevel = level, unlockedTank = unlockedTank };

	/// <summary>A fresh data folder whose save is at that level, with no pets.</summary>
	public static Session AtLevel(int tank, int level)
	{
		var s = new Session();
		s.Save(Progress(tank: tank, level: level, unlockedTank: tank));
		return s;
	}

	/// <summary>The world objects that the last `show` in the text lists under a container: name, x, y.</summary>
	public static (string name, float x, float y)[] Objects(string output, string container)
	{
		string show = output.Substring(Math.Max(0, output.LastIndexOf("scene: ", StringComparison.Ordinal)));
		var block = Regex.Match(show, "\n" + container + "\n((?:  .*\n)*)").Groups[1].Value;
		return Regex.Matches(block, @"^  (\S+(?: \S+)*?) at \((\S+), (\S+)\)", RegexOptions.Multiline)
			.Select(m => (m.Groups[1].Value, float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture)))
			.ToArray();
	}

	/// <summary>The money that the last `show` in the text prints.</summary>
	public static int Money(string output) => int.Parse(Regex.Matches(output, @"MoneyText ""\$?(\d+)").Last().Groups[1].Value);

	/// <summary>Writes the save the game reads at start.</summary>
	public void Save(object data)
	{
		using var file = System.IO.File.Create(File("PlayerData.gd"));
		new BinaryFormatter().Serialize(file, data);
	}

	/// <summary>The save as the game last wrote it.</summary>
	public PlayerData Saved()
	{
		using var file = System.IO.File.OpenRead(File("PlayerData.gd"));
		return (PlayerData)new BinaryFormatter().Deserialize(file);
	}

	/// <summary>Starts the player with the options, types the commands, and returns its output.</summary>
	public string Play(string commands, string options = "")
	{
		var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Player.dll")}\" --data \"{Data}\" {options}")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		using var player = Process.Start(start);
		var output = player.StandardOutput.ReadToEndAsync();
		player.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
		player.StandardInput.Close();
		if (!player.WaitForExit(120000))
		{
			player.Kill();
		}
		return output.Result;
	}

	public void Dispose()
	{
		Directory.Delete(Data, true);
	}
}
