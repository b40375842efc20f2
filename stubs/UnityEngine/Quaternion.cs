// Stand-in for UnityEngine.Quaternion: a rotation, with Unity's Euler order (z, then x, then y).
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		/// <summary>Rotation by angles in degrees: about z, then x, then y.</summary>
		public static Quaternion Euler(Vector3 e)
		{
			float h = MathF.PI / 360f;
			var qx = new Quaternion(MathF.Sin(e.x * h), 0, 0, MathF.Cos(e.x * h));
			var qy = new Quaternion(0, MathF.Sin(e.y * h), 0, MathF.Cos(e.y * h));
			var qz = new Quaternion(0, 0, MathF.Sin(e.z * h), MathF.Cos(e.z * h));
			return qy * qx * qz;
		}

		/// <summary>The Euler angles in degrees, each in [0, 360).</summary>
		public Vector3 eulerAngles
		{
			get
			{
				float sx = Math.Clamp(-2 * (y * z - w * x), -1f, 1f);
				float ax = MathF.Asin(sx);
				float ay = MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
				float az = MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				static float Deg(float r) { float d = r * 180f / MathF.PI % 360f; return d < 0 ? d + 360f : d; }
				return new Vector3(Deg(ax), Deg(ay), Deg(az));
			}
		}

		/// <summary>Rotation whose z axis points along forward and whose y axis is as near upwards as it can be.</summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = Vector3.Normalize(forward), r = Vector3.Normalize(Vector3.Cross(upwards, f));
			if (f.magnitude == 0) return identity;
			if (r.magnitude == 0) r = Vector3.Normalize(Vector3.Cross(MathF.Abs(f.x) < 0.9f ? new Vector3(1, 0, 0) : new Vector3(0, 1, 0), f));
			Vector3 u = Vector3.Cross(f, r);
			float t = r.x + u.y + f.z, s;
			if (t > 0) { s = MathF.Sqrt(t + 1) * 2; return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4); }
			if (r.x > u.y && r.x > f.z) { s = MathF.Sqrt(1 + r.x - u.y - f.z) * 2; return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s); }
			if (u.y > f.z) { s = MathF.Sqrt(1 + u.y - r.x - f.z) * 2; return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s); }
			s = MathF.Sqrt(1 + f.z - r.x - u.y) * 2;
			return new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
		}
	}
}
