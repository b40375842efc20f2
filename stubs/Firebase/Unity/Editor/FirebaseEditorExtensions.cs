// Stand-in for Firebase's editor extensions: records the database URL the app uses.
namespace Firebase.Unity.Editor
{
	public static class FirebaseEditorExtensions
	{
		public static void SetEditorDatabaseUrl(this FirebaseApp app, string url) => app.EditorDatabaseUrl = url;
	}
}
