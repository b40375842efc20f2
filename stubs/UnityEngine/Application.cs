// Stand-in for UnityEngine.Application and NetworkReachability: the settings come from Engine,
// OpenURL and Quit are reported to the host.
namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath => Engine.PersistentDataPath;
		public static NetworkReachability internetReachability =>
			Engine.InternetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		public static string version => Engine.Version;
		public static void OpenURL(string url) => Engine.RaiseOpenURL(url);
		public static void Quit() => Engine.RaiseQuit();
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork,
	}
}
