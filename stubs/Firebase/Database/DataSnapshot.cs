// Stand-in for Firebase's DataSnapshot: a node of the local JSON tree as read.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Firebase.Database
{
	public class DataSnapshot
	{
		readonly JsonNode node;

		internal DataSnapshot(string key, JsonNode node)
		{
			Key = key;
			this.node = node;
		}

		public string Key { get; }
		public bool Exists => node != null;
		/// <summary>As Firebase gives it: bool, long, double, string, List&lt;object&gt;, Dictionary&lt;string, object&gt; or null.</summary>
		public object Value => ToValue(node);

		/// <summary>The children in Firebase's key order: integer keys by number first, then the rest.</summary>
		public IEnumerable<DataSnapshot> Children
		{
			get
			{
				var pairs = node is JsonObject o ? o.AsEnumerable()
					: node is JsonArray a ? a.Select((child, i) => KeyValuePair.Create(i.ToString(), child))
					: Enumerable.Empty<KeyValuePair<string, JsonNode>>();
				return pairs.OrderBy(p => long.TryParse(p.Key, out long n) ? n : long.MaxValue)
					.ThenBy(p => p.Key, StringComparer.Ordinal)
					.Select(p => new DataSnapshot(p.Key, p.Value))
					.ToList();
			}
		}

		public DataSnapshot Child(string path)
		{
			var parts = FirebaseDatabase.Split(path);
			return new DataSnapshot(parts.LastOrDefault(), FirebaseDatabase.Find(node, parts));
		}

		public string GetRawJsonValue() => node?.ToJsonString();

		static object ToValue(JsonNode n)
		{
			switch (n)
			{
				case JsonObject o:
					return o.ToDictionary(p => p.Key, p => ToValue(p.Value));
				case JsonArray a:
					return a.Select(ToValue).ToList();
				case JsonValue v:
					switch (v.GetValueKind())
					{
						case JsonValueKind.True: return true;
						case JsonValueKind.False: return false;
						case JsonValueKind.String: return v.GetValue<string>();
						default: return v.TryGetValue(out long l) ? l : (object) v.GetValue<double>();
					}
				default:
					return null;
			}
		}
	}
}
