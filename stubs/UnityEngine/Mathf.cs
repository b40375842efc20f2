// Stand-in for UnityEngine.Mathf: float maths helpers.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;

		public static float Abs(float f) => Math.Abs(f);
		public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
	}
}
