// Stand-in for UnityEngine.Random: seeded, so the same run gives the same numbers.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random(Engine.RandomSeed);

		/// <summary>Restarts the sequence from a seed; the engine calls it at start.</summary>
		public static void InitState(int seed) => rng = new System.Random(seed);

		/// <summary>An int from min up to max, max excluded (min when they are equal).</summary>
		public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min > max ? rng.Next(max + 1, min + 1) : min;

		/// <summary>A float between min and max.</summary>
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
	}
}
