// Stands in for the Unity engine's Vector2.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero => new Vector2(0f, 0f);

		public float magnitude => (float)System.Math.Sqrt(x * x + y * y);

		public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);

		// Approximate equality, as Unity's.
		public static bool operator ==(Vector2 lhs, Vector2 rhs)
		{
			Vector2 d = lhs - rhs;
			return d.x * d.x + d.y * d.y < 9.99999944E-11f;
		}

		public static bool operator !=(Vector2 lhs, Vector2 rhs) => !(lhs == rhs);

		public override bool Equals(object other) => other is Vector2 v && x.Equals(v.x) && y.Equals(v.y);

		public override int GetHashCode() => System.HashCode.Combine(x, y);

		public override string ToString() => string.Format("({0:F1}, {1:F1})", x, y);
	}
}
