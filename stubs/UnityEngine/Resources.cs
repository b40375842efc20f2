// Stand-in for UnityEngine.Resources and the assets it loads (TextAsset, Sprite, AudioClip): a
// prefab registered by the host, else a file under the output's Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new();

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		static Object Load(string path, Type type)
		{
			if (Engine.prefabs.TryGetValue(path, out var prefab) && prefab && type.IsInstanceOfType(prefab)) return prefab;
			var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			var name = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			foreach (var file in Directory.GetFiles(dir, name + ".*").OrderBy(f => f, StringComparer.Ordinal))
			{
				Type kind = Path.GetExtension(file).ToLowerInvariant() switch
				{
					".xml" or ".txt" => typeof(TextAsset),
					".png" => typeof(Sprite),
					".wav" => typeof(AudioClip),
					_ => null,
				};
				if (kind == null || Path.GetFileNameWithoutExtension(file) != name || !type.IsAssignableFrom(kind)) continue;
				if (!loaded.TryGetValue(file, out var asset))
				{
					asset = kind == typeof(TextAsset) ? new TextAsset(File.ReadAllText(file)) : (Object)Activator.CreateInstance(kind);
					asset.name = name;
					loaded[file] = asset;
				}
				return asset;
			}
			return null;
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) => this.text = text;
		public string text { get; }
	}

	/// <summary>Art is not drawn here: a sprite is its name.</summary>
	public class Sprite : Object { }

	/// <summary>Sound is not played here: a clip is its name.</summary>
	public class AudioClip : Object { }
}
