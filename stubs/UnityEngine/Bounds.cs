// Stands in for the Unity engine's Bounds.
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 center { get; set; }
		public Vector3 size { get; set; }

		// Whether the ray, from its origin on, passes through the box (slab test).
		public bool IntersectRay(Ray ray)
		{
			float[] pOrigin = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] pDir = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] pMin = { center.x - size.x * 0.5f, center.y - size.y * 0.5f, center.z - size.z * 0.5f };
			float[] pMax = { center.x + size.x * 0.5f, center.y + size.y * 0.5f, center.z + size.z * 0.5f };
			float fNear = 0f;
			float fFar = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(pDir[i]) < 1E-08f)
				{
					if (pOrigin[i] < pMin[i] || pOrigin[i] > pMax[i])
					{
						return false;
					}
					continue;
				}
				float t1 = (pMin[i] - pOrigin[i]) / pDir[i];
				float t2 = (pMax[i] - pOrigin[i]) / pDir[i];
				fNear = Math.Max(fNear, Math.Min(t1, t2));
				fFar = Math.Min(fFar, Math.Max(t1, t2));
				if (fNear > fFar)
				{
					return false;
				}
			}
			return true;
		}
	}
}
