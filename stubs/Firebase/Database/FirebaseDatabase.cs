// Stand-in for Firebase Realtime Database: a local JSON file, read and written on every call.
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Firebase.Database
{
	public class FirebaseDatabase
	{
		public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();
		public DatabaseReference RootReference => new DatabaseReference(new string[0]);

		public DatabaseReference GetReference(string path) => RootReference.Child(path);

		/// <summary>The file the app's last editor URL names when that is a local path, else StandIn.DatabasePath.</summary>
		static string FilePath
		{
			get
			{
				string url = FirebaseApp.DefaultInstance.EditorDatabaseUrl;
				return url != null && !url.Contains("://") ? url : StandIn.DatabasePath;
			}
		}

		/// <summary>The whole tree, or null when the file is missing or empty.</summary>
		internal static JsonNode Load()
		{
			string text = File.Exists(FilePath) ? File.ReadAllText(FilePath) : "";
			return text.Trim().Length == 0 ? null : JsonNode.Parse(text);
		}

		/// <summary>Puts the value at the path (null removes it), making the objects on the way.</summary>
		internal static void Store(string[] path, JsonNode value)
		{
			JsonNode root = value;
			if (path.Length > 0)
			{
				root = Load() as JsonObject ?? new JsonObject();
				var node = (JsonObject) root;
				for (int i = 0; i < path.Length - 1; i++)
				{
					if (!(node[path[i]] is JsonObject next))
						node[path[i]] = next = new JsonObject();
					node = next;
				}
				if (value == null)
					node.Remove(path[^1]);
				else
					node[path[^1]] = value;
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
			Directory.CreateDirectory(dir);
			File.WriteAllText(FilePath, root == null ? "null" : root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
		}

		/// <summary>The node at the path below the given one, or null.</summary>
		internal static JsonNode Find(JsonNode node, string[] path)
		{
			foreach (string key in path)
			{
				if (node is JsonObject o)
					node = o.TryGetPropertyValue(key, out var child) ? child : null;
				else if (node is JsonArray a && int.TryParse(key, out int i) && i >= 0 && i < a.Count)
					node = a[i];
				else
					return null;
			}
			return node;
		}

		internal static string[] Split(string path) =>
			path.Split('/', StringSplitOptions.RemoveEmptyEntries);
	}
}
