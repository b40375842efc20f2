// Stand-in for Unity's coroutine types: Coroutine, YieldInstruction, WaitForSeconds (game time),
// WaitForEndOfFrame, and AsyncOperation (a scene loading in the background).
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal bool done, endOfFrame;
		internal int resumeFrame;
		internal double resumeTime;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>Progress rises to 0.9 over three frames; then, once activation is allowed, the scene loads at the end of the frame.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}
}
