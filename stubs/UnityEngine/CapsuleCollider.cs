// Stands in for UnityEngine.CapsuleCollider: a capsule along its direction axis (0 x, 1 y, 2 z).
using NV3 = System.Numerics.Vector3;

namespace UnityEngine
{
	public sealed class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }

		public float radius { get; set; } = 0.5f;

		public float height { get; set; } = 2f;

		public int direction { get; set; } = 1;

		internal override bool Shape(out NV3 a, out NV3 b, out float r)
		{
			NV3 vAxis = direction == 0 ? NV3.UnitX : direction == 2 ? NV3.UnitZ : NV3.UnitY;
			NV3 vHalf = vAxis * System.Math.Max(height * 0.5f - radius, 0f);
			a = transform.WorldPoint(Transform.N(center) - vHalf);
			b = transform.WorldPoint(Transform.N(center) + vHalf);
			r = radius * MaxScale();
			return false;
		}
	}
}
