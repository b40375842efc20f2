// Stand-in for UnityEngine.SceneManagement: scenes are built by the code the host registers with
// Engine.RegisterScene; a load takes effect at the end of the frame.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
		public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation { scene = sceneName };
			Engine.loads.Add(op);
			return op;
		}
	}
}
