// Stand-in for Firebase's FirebaseApp: one default app whose dependencies are always available.
using System.Threading.Tasks;

namespace Firebase
{
	public class FirebaseApp
	{
		public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();
		public AppOptions Options { get; } = new AppOptions();
		/// <summary>The URL last given to SetEditorDatabaseUrl.</summary>
		internal string EditorDatabaseUrl;

		public static Task<DependencyStatus> CheckAndFixDependenciesAsync() =>
			StandIn.Answer(() => DependencyStatus.Available, false);
	}
}
