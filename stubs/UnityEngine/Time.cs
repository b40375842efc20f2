// Stand-in for UnityEngine.Time: the frame's game and unscaled time, set by the engine's loop.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time => (float)Engine.gameTime;
		public static float timeScale { get; set; } = 1f;
	}
}
