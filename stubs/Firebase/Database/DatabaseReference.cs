// Stand-in for Firebase's DatabaseReference: a path into the local JSON file.
using System.Linq;
using System.Threading.Tasks;
using System.Text.Json.Nodes;

namespace Firebase.Database
{
	public class DatabaseReference
	{
		readonly string[] path;

		internal DatabaseReference(string[] path)
		{
			this.path = path;
		}

		/// <summary>The last part of the path; null at the root.</summary>
		public string Key => path.Length == 0 ? null : path[^1];

		public DatabaseReference Child(string pathString) =>
			new DatabaseReference(path.Concat(FirebaseDatabase.Split(pathString)).ToArray());

		public Task<DataSnapshot> GetValueAsync() =>
			StandIn.Answer(() => new DataSnapshot(Key, FirebaseDatabase.Find(FirebaseDatabase.Load(), path)));

		public Task SetRawJsonValueAsync(string jsonValue) =>
			StandIn.Answer(() =>
			{
				FirebaseDatabase.Store(path, JsonNode.Parse(jsonValue));
				return true;
			});
	}
}
