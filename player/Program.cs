/*
 * Parses options given as name/value pairs, points the engine and the Firebase StandIn at a data
 * folder, and registers every scene before starting "Start". It then reads one command per line
 * until quit. Commands that act on the scene run 0.1 seconds of frames afterwards, so their
 * effects show in the next "show", which prints the active object tree as indented text.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The console host: sets the stand-ins' settings, starts the scene "Start", then turns typed
/// commands into input and frames, and prints the screen as text.
/// </summary>
static class Program
{
	const string Help = "commands: tap NAME | click X Y | hold X Y SECONDS | key KEY | slide NAME VALUE | type NAME TEXT | wait SECONDS | net on|off | show | quit";
	static bool quit;

	static int Main(string[] args)
	{
		string data = "data";
		// Options are read in pairs. A final option with no value is ignored, and an unknown one
		// ends the program with exit code 2.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			string value = args[i + 1];
			switch (args[i])
			{
				case "--data": data = value; break;
				case "--database": Firebase.StandIn.DatabasePath = value; break;
				case "--user-id": Firebase.StandIn.UserId = value; break;
				case "--user-name": Firebase.StandIn.UserName = value; break;
				case "--user-email": Firebase.StandIn.UserEmail = value; break;
				case "--version": Engine.Version = value; break;
				case "--seed": Engine.RandomSeed = int.Parse(value); break;
				case "--net": Engine.InternetReachable = value == "on"; break;
				default: Console.WriteLine("unknown option " + args[i]); return 2;
			}
		}
		Directory.CreateDirectory(data);
		Engine.PersistentDataPath = System.IO.Path.GetFullPath(data);
		// An explicit --database is kept; otherwise the database is database.json inside the data
		// folder.
		Firebase.StandIn.DatabasePath ??= System.IO.Path.Combine(Engine.PersistentDataPath, "database.json");
		Firebase.StandIn.DatabaseUrl = Firebase.StandIn.DatabasePath;
		Engine.OnLog += s => Console.WriteLine("log: " + s);
		Engine.OnOpenURL += s => Console.WriteLine("open url: " + s);
		Engine.OnQuit += () => { Console.WriteLine("quit"); quit = true; };
		Scenes.Register();
		Engine.Start("Start");
		Engine.Run(0.5f);
		Console.WriteLine(Help);
		string line;
		// The loop stops on the quit flag, set by the quit command or by Engine.OnQuit, or at the
		// end of input.
		while (!quit && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0)
			{
				continue;
			}
			// Only format, index and argument errors are printed. For example, "click 5" leaves
			// parts with one entry, so parts[1] throws and the loop prints the error and goes on.
			try
			{
				Command(line.Trim());
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
			{
				Console.WriteLine("error: " + e.Message);
			}
		}
		return 0;
	}

	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static void Command(string line)
	{
		// Splitting at the first space keeps rest whole for button names and typed text, while
		// parts splits rest at each space for numbers.
		var words = line.Split(' ', 2);
		string rest = words.Length > 1 ? words[1] : "";
		var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words[0])
		{
			case "tap":
				var button = Find<Button>(rest);
				if (!button.interactable)
				{
					throw new ArgumentException(rest + " is not interactable");
				}
				Engine.Invoke(() => button.onClick.Invoke());
				break;
			case "click":
				var at = new Vector3(Number(parts[0]), Number(parts[1]), 0);
				// The press spans exactly one frame; hold instead runs the given seconds between
				// down and up.
				Engine.MouseDown(at);
				Engine.Frame();
				Engine.MouseUp(at);
				break;
			case "hold":
				var held = new Vector3(Number(parts[0]), Number(parts[1]), 0);
				Engine.MouseDown(held);
				Engine.Run(Number(parts[2]));
				Engine.MouseUp(held);
				break;
			case "key":
				// An unknown key name throws ArgumentException, which the loop reports.
				var key = Enum.Parse<KeyCode>(rest);
				Engine.KeyDown(key);
				Engine.Frame();
				Engine.KeyUp(key);
				break;
			case "slide":
				var slider = Find<Slider>(parts[0]);
				float value = Number(parts[1]);
				Engine.Invoke(() => slider.value = value);
				break;
			case "type":
				var field = Find<InputField>(parts[0]);
				// For "type Name hello world", parts[0] is "Name" and text is "hello world". A
				// bare "type Name" gives an empty text.
				string text = rest.Length > parts[0].Length ? rest.Substring(parts[0].Length + 1) : "";
				Engine.Invoke(() => field.text = text);
				break;
			case "wait":
				Engine.Run(Number(rest));
				// These commands return early and skip the 0.1-second run below; wait has already
				// advanced time.
				return;
			case "net":
				if (rest != "on" && rest != "off")
				{
					throw new ArgumentException("net takes on or off");
				}
				Engine.InternetReachable = rest == "on";
				return;
			case "show":
				Console.Write(Show());
				return;
			case "quit":
				quit = true;
				return;
			default:
				throw new ArgumentException("unknown command " + words[0] + "; " + Help);
		}
		Engine.Run(0.1f);
	}

	/// <summary>The active component of that type on an object of that name (or path ending in it).</summary>
	static T Find<T>(string name) where T : Component
	{
		// The first match wins. A bare name like "Close" may hit any panel's button, so a path
		// suffix such as "InternetErrorPanel/Close" picks one. The leading "/" makes the suffix
		// match whole names only.
		var found = Engine.RootObjects().Where(o => o.activeInHierarchy)
			.SelectMany(o => o.GetComponentsInChildren<T>())
			.FirstOrDefault(c => c.name == name || Path(c.transform).EndsWith("/" + name));
		if (found == null)
		{
			throw new ArgumentException("no active " + typeof(T).Name.ToLowerInvariant() + " named " + name);
		}
		return found;
	}

	/// <summary>
	/// Builds the path from the root, e.g. "Canvas/InternetErrorPanel/Close".
	/// </summary>
	static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

	static string Show()
	{
		var sb = new StringBuilder("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "\n");
		foreach (var root in Engine.RootObjects())
		{
			Show(sb, root.transform, 0);
		}
		return sb.ToString();
	}

	static void Show(StringBuilder sb, Transform t, int depth)
	{
		// An object switched off skips its whole subtree, even if its children are themselves
		// active.
		if (!t.gameObject.activeSelf)
		{
			return;
		}
		string line = t.name;
		var text = t.GetComponent<Text>();
		var button = t.GetComponent<Button>();
		var slider = t.GetComponent<Slider>();
		var input = t.GetComponent<InputField>();
		if (button != null)
		{
			line += button.interactable ? " [button]" : " [button, disabled]";
		}
		if (slider != null)
		{
			line += " [slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture) + "]";
		}
		if (input != null)
		{
			line += " [input \"" + input.text + "\"]";
		}
		else if (text != null && !string.IsNullOrEmpty(text.text))
		{
			line += " \"" + text.text.Replace("\n", " ") + "\"";
		}
		// A position is printed only for objects without a RectTransform that carry more than
		// their Transform. This leaves out UI and bare holder objects.
		if (!(t is RectTransform) && t.GetComponents<Component>().Length > 1)
		{
			line += string.Format(CultureInfo.InvariantCulture, " at ({0:0.#}, {1:0.#})", t.position.x, t.position.y);
		}
		sb.Append(' ', depth * 2).Append(line).Append('\n');
		foreach (Transform child in t)
		{
			Show(sb, child, depth + 1);
		}
	}
}
