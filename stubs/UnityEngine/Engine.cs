// Stand-in for the Unity engine's host side: what the player (the console host) calls to build
// scenes, feed input, run frames and hear what the game reports. Not part of Unity's own API.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Length of one frame in unscaled seconds; game time per frame is this times Time.timeScale.</summary>
		public const float FrameTime = 0.02f;

		// Settings the host sets before the first scene.
		public static string PersistentDataPath = ".";
		public static bool InternetReachable = true;
		public static string Version = "1.0";
		public static int RandomSeed = 1;

		// What the game reports to the host.
		public static event Action<string> OnLog;
		public static event Action<string> OnOpenURL;
		public static event Action OnQuit;

		/// <summary>Registers the code that builds a scene; LoadScene(name) runs it.</summary>
		public static void RegisterScene(string name, Action build) => throw new NotImplementedException();
		/// <summary>Makes an inactive template object (and its children) that never runs; Instantiate copies it.</summary>
		public static GameObject NewPrefab(string name) => throw new NotImplementedException();
		/// <summary>Registers a prefab under a Resources path, found first by Resources.Load.</summary>
		public static void RegisterPrefab(string path, Object prefab) => throw new NotImplementedException();
		/// <summary>Loads a scene by name at once (as SceneManager.LoadScene, then runs Awake/OnEnable).</summary>
		public static void Start(string scene) => throw new NotImplementedException();
		/// <summary>Runs one frame of FrameTime unscaled seconds.</summary>
		public static void Frame() => throw new NotImplementedException();
		/// <summary>Runs frames for that many unscaled seconds.</summary>
		public static void Run(float seconds) => throw new NotImplementedException();
		/// <summary>Queues an action to run on the loop in the next frame (or after a delay of unscaled seconds).</summary>
		public static void Post(Action action, float delay = 0f) => throw new NotImplementedException();
		// Input, as the host feeds it: the mouse in world coordinates.
		public static void MouseDown(Vector3 position) => throw new NotImplementedException();
		public static void MouseUp(Vector3 position) => throw new NotImplementedException();
		public static void KeyDown(KeyCode key) => throw new NotImplementedException();
		public static void KeyUp(KeyCode key) => throw new NotImplementedException();
		/// <summary>Root objects of the active scene, then the DontDestroyOnLoad ones, in creation order.</summary>
		public static IEnumerable<GameObject> RootObjects() => throw new NotImplementedException();
		/// <summary>Logs an exception thrown by a script; the loop goes on.</summary>
		public static void LogException(Exception e) => throw new NotImplementedException();
	}
}
