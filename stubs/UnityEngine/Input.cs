// Stand-in for UnityEngine.Input and KeyCode: mouse and keys as the host feeds them through Engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static bool mouseDown, mouseUp;
		internal static readonly HashSet<KeyCode> keys = new();

		/// <summary>The mouse in screen coordinates, which are world coordinates here.</summary>
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
		public static bool GetKey(KeyCode key) => keys.Contains(key);
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
	}
}
