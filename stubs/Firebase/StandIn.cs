// Stand-in settings of the Firebase, Play Games and ads stand-ins, set by the host; not part of Firebase.
using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
	public static class StandIn
	{
		static string databasePath;

		/// <summary>The database's JSON file; by default database.json in the persistent data folder.</summary>
		public static string DatabasePath
		{
			get => databasePath ?? Path.Combine(Engine.PersistentDataPath, "database.json");
			set => databasePath = value;
		}
		/// <summary>What FirebaseApp.Options.DatabaseUrl answers; a local path there names the database file.</summary>
		public static string DatabaseUrl;
		// The signed-in user and the Play Games server auth code.
		public static string UserId = "local-user";
		public static string UserName = "Player";
		public static string UserEmail = "player@localhost";
		public static string AuthCode = "local-auth-code";

		/// <summary>
		/// Runs the work on the loop in a later frame and completes the task there with its result, or
		/// faults it with the work's exception or, when the work needs the network, while it is unreachable.
		/// </summary>
		internal static Task<T> Answer<T>(Func<T> work, bool needsNetwork = true)
		{
			var source = new TaskCompletionSource<T>();
			Engine.Post(() =>
			{
				T result;
				try
				{
					if (needsNetwork && !Engine.InternetReachable)
						throw new InvalidOperationException("The network is unreachable.");
					result = work();
				}
				catch (Exception e)
				{
					source.SetException(e);
					return;
				}
				source.SetResult(result);
			});
			return source.Task;
		}
	}
}
