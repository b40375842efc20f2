// Stand-in for UnityEngine.Camera, Ray and Screen: the screen maps one to one onto the world.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static Camera _main;

		/// <summary>A camera that is always there, outside every scene.</summary>
		public static Camera main => _main ??= Engine.NewPrefab("Main Camera", true).AddComponent<Camera>();

		public Vector3 ScreenToWorldPoint(Vector3 position) => position;
		public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, position.y, -10), new Vector3(0, 0, 1));
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public static class Screen
	{
		public static int width => 1280;
		public static int height => 720;
	}
}
