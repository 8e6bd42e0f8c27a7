// Stand-in for the engine (UnityEngine): vectors, rotations and random numbers in the engine's conventions
// (left-handed, +Z forward, angles in degrees); System.Numerics does the arithmetic.
using N = System.Numerics;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }

		public float magnitude { get { return numerics.Length(); } }
		public float sqrMagnitude { get { return numerics.LengthSquared(); } }

		// ごく短いベクトルは0を返す
		public static Vector3 Normalize(Vector3 value) {
			float length = value.magnitude;
			return length > 1e-5f ? value * (1 / length) : zero;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return From(a.numerics + b.numerics); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return From(a.numerics - b.numerics); }
		public static Vector3 operator -(Vector3 a) { return From(-a.numerics); }
		public static Vector3 operator *(Vector3 a, float d) { return From(a.numerics * d); }

		internal N.Vector3 numerics { get { return new N.Vector3(x, y, z); } }
		internal static Vector3 From(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }
	}

	public struct Quaternion {
		private const float Deg2Rad = 1 / Mathf.Rad2Deg;
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		// Z、X、Yの順に回す
		public static Quaternion Euler(float x, float y, float z) {
			return From(N.Quaternion.CreateFromYawPitchRoll(y * Deg2Rad, x * Deg2Rad, z * Deg2Rad));
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			return From(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.numerics), angle * Deg2Rad));
		}

		// +Zをforwardへ、+Yをできるだけ上へ向ける
		public static Quaternion LookRotation(Vector3 forward) {
			// A zero forward normalizes to NaN here, so the result is NaN rather than the identity
			// Unity returns.
			N.Vector3 f = N.Vector3.Normalize(forward.numerics);
			// A forward straight up or down makes this cross product zero and the rotation NaN,
			// where Unity still gives a valid rotation.
			N.Vector3 r = N.Vector3.Normalize(N.Vector3.Cross(N.Vector3.UnitY, f));
			N.Vector3 u = N.Vector3.Cross(f, r);
			return From(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1)));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
			return From(N.Quaternion.Slerp(a.numerics, b.numerics, System.Math.Clamp(t, 0, 1)));
		}

		public void ToAngleAxis(out float angle, out Vector3 axis) {
			N.Quaternion q = N.Quaternion.Normalize(numerics);
			float w = System.Math.Clamp(q.W, -1, 1);
			angle = 2 * (float)System.Math.Acos(w) * Mathf.Rad2Deg;
			float s = (float)System.Math.Sqrt(1 - w * w);
			axis = s < 1e-6f ? Vector3.right : new Vector3(q.X / s, q.Y / s, q.Z / s);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) { return From(a.numerics * b.numerics); }
		public static Vector3 operator *(Quaternion q, Vector3 v) { return Vector3.From(N.Vector3.Transform(v.numerics, q.numerics)); }

		internal N.Quaternion numerics { get { return new N.Quaternion(x, y, z, w); } }
		internal static Quaternion From(N.Quaternion q) { return new Quaternion(q.X, q.Y, q.Z, q.W); }
	}

	public static class Mathf {
		public const float Rad2Deg = 57.29578f;
	}

	public static class Random {
		private static System.Random random = new System.Random();

		// 両端を含む
		public static float Range(float min, float max) {
			return min + (max - min) * (random.Next(16777217) / 16777216f);
		}

		// maxは含まない
		public static int Range(int min, int max) {
			// System.Random throws ArgumentOutOfRangeException when min exceeds max; Unity's
			// Random.Range does not throw.
			return random.Next(min, max);
		}
	}
}
