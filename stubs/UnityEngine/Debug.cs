// Stand-in for UnityEngine.Debug: messages go to the host through Engine.OnLog.
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Engine.Log(message?.ToString() ?? "Null");
		public static void LogError(object message) => Engine.Log("Error: " + (message?.ToString() ?? "Null"));
		public static void LogFormat(string format, params object[] args) => Engine.Log(string.Format(format, args));
	}
}
