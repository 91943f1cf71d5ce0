// Stands in for UnityEngine.SphereCollider: a sphere of the given centre and radius.
using NV3 = System.Numerics.Vector3;

namespace UnityEngine
{
	public sealed class SphereCollider : Collider
	{
		public Vector3 center { get; set; }

		public float radius { get; set; } = 0.5f;

		internal override bool Shape(out NV3 a, out NV3 b, out float r)
		{
			a = b = transform.WorldPoint(Transform.N(center));
			r = radius * MaxScale();
			return false;
		}
	}
}
