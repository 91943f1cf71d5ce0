// Stands in for UnityEngine.BoxCollider: a box of the given centre and size (taken axis-aligned in the world).
using NV3 = System.Numerics.Vector3;

namespace UnityEngine
{
	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }

		public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);

		internal override bool Shape(out NV3 a, out NV3 b, out float r)
		{
			return Box(Transform.N(center), Transform.N(size), out a, out b, out r);
		}
	}
}
