// Stands in for the Unity engine's Quaternion.
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		private const double DEG2RAD = Math.PI / 180.0;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		// Degrees; applied around z, then x, then y, as in Unity.
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1f, 0f, 0f)) * AngleAxis(z, new Vector3(0f, 0f, 1f));
		}

		public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			double dHalf = angle * DEG2RAD * 0.5;
			float s = (float)Math.Sin(dHalf);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(dHalf));
		}

		// Each angle in degrees from 0 to 360.
		public Vector3 eulerAngles
		{
			get
			{
				double dSinX = Math.Clamp(2.0 * (w * x - y * z), -1.0, 1.0);
				double dX = Math.Asin(dSinX);
				double dY, dZ;
				if (Math.Abs(dSinX) > 0.99999)
				{
					// Looking straight up or down: the roll is folded into the yaw.
					dY = Math.Atan2(2.0 * (w * y - x * z), 1.0 - 2.0 * (y * y + z * z));
					dZ = 0.0;
				}
				else
				{
					dY = Math.Atan2(2.0 * (w * y + x * z), 1.0 - 2.0 * (x * x + y * y));
					dZ = Math.Atan2(2.0 * (w * z + x * y), 1.0 - 2.0 * (x * x + z * z));
				}
				return new Vector3(Degrees(dX), Degrees(dY), Degrees(dZ));
			}
			set
			{
				this = Euler(value);
			}
		}

		private static float Degrees(double dRad)
		{
			return (float)(dRad / DEG2RAD % 360.0 + 360.0) % 360f;
		}

		// The rotation whose z axis points along forward, with y kept as near to up as it can be.
		public static Quaternion LookRotation(Vector3 forward)
		{
			Vector3 vZ = forward.normalized;
			if (vZ == Vector3.zero)
			{
				// Unity also returns identity here, but it logs that the look rotation viewing
				// vector is zero.
				return identity;
			}
			Vector3 vX = Vector3.Cross(Vector3.up, vZ).normalized;
			if (vX == Vector3.zero)
			{
				vX = new Vector3(1f, 0f, 0f);
			}
			Vector3 vY = Vector3.Cross(vZ, vX);
			// From the rotation matrix whose columns are vX, vY, vZ.
			float fTrace = vX.x + vY.y + vZ.z;
			if (fTrace > 0f)
			{
				float s = (float)Math.Sqrt(fTrace + 1f) * 2f;
				return new Quaternion((vY.z - vZ.y) / s, (vZ.x - vX.z) / s, (vX.y - vY.x) / s, 0.25f * s);
			}
			if (vX.x > vY.y && vX.x > vZ.z)
			{
				float s = (float)Math.Sqrt(1f + vX.x - vY.y - vZ.z) * 2f;
				return new Quaternion(0.25f * s, (vY.x + vX.y) / s, (vZ.x + vX.z) / s, (vY.z - vZ.y) / s);
			}
			if (vY.y > vZ.z)
			{
				float s = (float)Math.Sqrt(1f + vY.y - vX.x - vZ.z) * 2f;
				return new Quaternion((vY.x + vX.y) / s, 0.25f * s, (vZ.y + vY.z) / s, (vZ.x - vX.z) / s);
			}
			float f = (float)Math.Sqrt(1f + vZ.z - vX.x - vY.y) * 2f;
			return new Quaternion((vZ.x + vX.z) / f, (vZ.y + vY.z) / f, 0.25f * f, (vX.y - vY.x) / f);
		}

		// Along the shorter arc; t is clamped to 0..1.
		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			double dDot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dDot < 0.0)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				dDot = -dDot;
			}
			double dA = 1.0 - t;
			double dB = t;
			if (dDot < 0.9995)
			{
				double dTheta = Math.Acos(dDot);
				double dSin = Math.Sin(dTheta);
				dA = Math.Sin((1.0 - t) * dTheta) / dSin;
				dB = Math.Sin(t * dTheta) / dSin;
			}
			Quaternion q = new Quaternion((float)(dA * a.x + dB * b.x), (float)(dA * a.y + dB * b.y), (float)(dA * a.z + dB * b.z), (float)(dA * a.w + dB * b.w));
			float fLen = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / fLen, q.y / fLen, q.z / fLen, q.w / fLen);
		}

		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2f;
			return v + t * q.w + Vector3.Cross(u, t);
		}

		public override string ToString() => string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
	}
}
