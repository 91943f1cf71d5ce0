// Stands in for UnityEngine.Collider: a simple shape on the object's transform (a box here; see the subclasses).
using NV3 = System.Numerics.Vector3;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public bool isTrigger { get; set; }

		// The world shape: a box (min, max) or a segment (a, b) swept by a radius.
		internal virtual bool Shape(out NV3 a, out NV3 b, out float r)
		{
			return Box(NV3.Zero, NV3.One, out a, out b, out r);
		}

		internal bool Box(NV3 vCenter, NV3 vSize, out NV3 vMin, out NV3 vMax, out float r)
		{
			Transform t = transform;
			vMin = new NV3(float.MaxValue);
			vMax = new NV3(float.MinValue);
			for (int i = 0; i < 8; ++i)
			{
				NV3 vCorner = vCenter + vSize * 0.5f * new NV3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1);
				NV3 v = t.WorldPoint(vCorner);
				vMin = NV3.Min(vMin, v);
				vMax = NV3.Max(vMax, v);
			}
			r = 0f;
			return true;
		}

		internal float MaxScale()
		{
			NV3 v = NV3.Abs(transform.WorldScale);
			return System.Math.Max(v.X, System.Math.Max(v.Y, v.Z));
		}

		internal void WorldBox(out NV3 vMin, out NV3 vMax)
		{
			float r;
			if (Shape(out vMin, out vMax, out r))
				return;
			NV3 a = vMin;
			vMin = NV3.Min(a, vMax) - new NV3(r);
			vMax = NV3.Max(a, vMax) + new NV3(r);
		}

		public Bounds bounds
		{
			get
			{
				NV3 vMin, vMax;
				WorldBox(out vMin, out vMax);
				Bounds b = new Bounds();
				b.center = Transform.U((vMin + vMax) * 0.5f);
				b.size = Transform.U(vMax - vMin);
				return b;
			}
		}

		public Vector3 ClosestPointOnBounds(Vector3 p0)
		{
			NV3 vMin, vMax;
			WorldBox(out vMin, out vMax);
			return Transform.U(NV3.Clamp(Transform.N(p0), vMin, vMax));
		}
	}
}
