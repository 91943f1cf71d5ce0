// Stands in for the Unity engine's Vector3.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3(float x, float y) : this(x, y, 0f) { }

		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 one => new Vector3(1f, 1f, 1f);
		public static Vector3 up => new Vector3(0f, 1f, 0f);
		public static Vector3 down => new Vector3(0f, -1f, 0f);

		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

		public Vector3 normalized
		{
			get
			{
				float fMag = magnitude;
				return fMag > 1E-05f ? this / fMag : zero;
			}
		}

		public void Normalize()
		{
			this = normalized;
		}

		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

		// In degrees, 0 to 180.
		public static float Angle(Vector3 from, Vector3 to)
		{
			// A zero-length argument normalizes to zero here, giving a dot of 0 and an angle of
			// 90; Unity returns 0 for such vectors.
			return (float)(Math.Acos(Math.Clamp(Dot(from.normalized, to.normalized), -1f, 1f)) * 180.0 / Math.PI);
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			return a + (b - a) * t;
		}

		// Turns a toward b as directions and moves the length from one to the other.
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			float fMagA = a.magnitude;
			float fMagB = b.magnitude;
			if (fMagA < 1E-05f || fMagB < 1E-05f)
			{
				return Lerp(a, b, t);
			}
			Vector3 vA = a / fMagA;
			Vector3 vB = b / fMagB;
			float fDot = Math.Clamp(Dot(vA, vB), -1f, 1f);
			Vector3 vPerp = (vB - vA * fDot).normalized;
			// Opposite directions leave no perpendicular, so this lerps through zero; Unity turns
			// them about some perpendicular axis.
			if (vPerp == zero)
			{
				return Lerp(a, b, t);
			}
			double dAngle = Math.Acos(fDot) * t;
			return (vA * (float)Math.Cos(dAngle) + vPerp * (float)Math.Sin(dAngle)) * (fMagA + (fMagB - fMagA) * t);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

		// Approximate equality, as Unity's.
		public static bool operator ==(Vector3 lhs, Vector3 rhs)
		{
			Vector3 d = lhs - rhs;
			return Dot(d, d) < 9.99999944E-11f;
		}

		public static bool operator !=(Vector3 lhs, Vector3 rhs) => !(lhs == rhs);

		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);

		public override bool Equals(object other) => other is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);

		public override int GetHashCode() => HashCode.Combine(x, y, z);

		public override string ToString() => string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}
}
