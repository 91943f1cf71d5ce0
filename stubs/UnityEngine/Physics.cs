// Stands in for UnityEngine.Physics: trigger overlaps each fixed step (OnTriggerEnter/OnTriggerExit) and Raycast,
// on the colliders' simple shapes.
using System;
using System.Collections.Generic;
using NV3 = System.Numerics.Vector3;

namespace UnityEngine
{
	public class Physics
	{
		static HashSet<(Collider, Collider)> s_setTouching = new HashSet<(Collider, Collider)>();

		internal static void Reset() { s_setTouching.Clear(); }

		static List<Collider> Live()
		{
			List<Collider> lst = new List<Collider>();
			foreach (GameObject go in EngineLoop.s_lstLive)
				if (!go.m_bDestroyed && go.activeInHierarchy)
					foreach (Component c in go.m_lstComponents)
						if (c is Collider && !c.m_bDestroyed && ((Collider)c).enabled)
							lst.Add((Collider)c);
			return lst;
		}

		static Rigidbody Body(Collider c)
		{
			for (Transform t = c.transform; (object)t != null; t = t.m_pParent)
			{
				Rigidbody r = t.m_pGameObject.GetComponent<Rigidbody>();
				if ((object)r != null)
					return r;
			}
			return null;
		}

		struct Shape
		{
			public Collider c;
			public Rigidbody body;
			public bool bBox;
			public NV3 a, b;
			public float r;
		}

		// Any two colliders of different objects and bodies, one of them a trigger, touch when their shapes overlap.
		internal static void Step()
		{
			List<Shape> lst = new List<Shape>();
			foreach (Collider c in Live())
			{
				Shape p = new Shape { c = c, body = Body(c) };
				p.bBox = c.Shape(out p.a, out p.b, out p.r);
				lst.Add(p);
			}
			HashSet<(Collider, Collider)> setNow = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < lst.Count; ++i)
				for (int j = i + 1; j < lst.Count; ++j)
				{
					Shape a = lst[i], b = lst[j];
					// No Rigidbody is needed here, whereas Unity fires trigger events only when
					// one collider of the pair has a Rigidbody; OnTriggerStay is never sent.
					if ((a.c.isTrigger || b.c.isTrigger) && (object)a.c.m_pGameObject != b.c.m_pGameObject && (a.body == null || a.body != b.body) && Overlap(a, b))
						setNow.Add(a.c.m_iId < b.c.m_iId ? (a.c, b.c) : (b.c, a.c));
				}
			foreach ((Collider, Collider) p in setNow)
				if (!s_setTouching.Contains(p))
					Tell("OnTriggerEnter", p.Item1, p.Item2);
			foreach ((Collider, Collider) p in s_setTouching)
				if (!setNow.Contains(p) && p.Item1 && p.Item2 && p.Item1.enabled && p.Item2.enabled)
					Tell("OnTriggerExit", p.Item1, p.Item2);
			s_setTouching = setNow;
		}

		static void Tell(string strMethod, Collider a, Collider b)
		{
			if (a)
				a.m_pGameObject.Deliver(strMethod, b);
			if (b)
				b.m_pGameObject.Deliver(strMethod, a);
		}

		static bool Overlap(Shape a, Shape b)
		{
			// Boxes are compared as axis-aligned, so a rotated box does not match Unity's oriented
			// BoxCollider.
			if (a.bBox && b.bBox)
				return a.a.X <= b.b.X && b.a.X <= a.b.X && a.a.Y <= b.b.Y && b.a.Y <= a.b.Y && a.a.Z <= b.b.Z && b.a.Z <= a.b.Z;
			if (a.bBox || b.bBox)
			{
				Shape box = a.bBox ? a : b, seg = a.bBox ? b : a;
				NV3 v = ClosestOnSegment(seg.a, seg.b, (box.a + box.b) * 0.5f);
				for (int i = 0; i < 4; ++i)
					v = ClosestOnSegment(seg.a, seg.b, NV3.Clamp(v, box.a, box.b));
				return NV3.Distance(v, NV3.Clamp(v, box.a, box.b)) <= seg.r;
			}
			NV3 c1, c2;
			SegmentSegment(a.a, a.b, b.a, b.b, out c1, out c2);
			return NV3.Distance(c1, c2) <= a.r + b.r;
		}

		static NV3 ClosestOnSegment(NV3 a, NV3 b, NV3 p)
		{
			NV3 d = b - a;
			float fLen = d.LengthSquared();
			return fLen <= 1e-12f ? a : a + d * Math.Clamp(NV3.Dot(p - a, d) / fLen, 0f, 1f);
		}

		// The closest points of segments p1-q1 and p2-q2.
		static void SegmentSegment(NV3 p1, NV3 q1, NV3 p2, NV3 q2, out NV3 c1, out NV3 c2)
		{
			NV3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
			float a = NV3.Dot(d1, d1), e = NV3.Dot(d2, d2), f = NV3.Dot(d2, r), s, t;
			if (a <= 1e-12f && e <= 1e-12f)
				s = t = 0f;
			else if (a <= 1e-12f)
			{
				s = 0f;
				t = Math.Clamp(f / e, 0f, 1f);
			}
			else
			{
				float c = NV3.Dot(d1, r);
				if (e <= 1e-12f)
				{
					t = 0f;
					s = Math.Clamp(-c / a, 0f, 1f);
				}
				else
				{
					float b = NV3.Dot(d1, d2), fDenom = a * e - b * b;
					s = fDenom > 1e-12f ? Math.Clamp((b * f - c * e) / fDenom, 0f, 1f) : 0f;
					t = (b * s + f) / e;
					if (t < 0f)
					{
						t = 0f;
						s = Math.Clamp(-c / a, 0f, 1f);
					}
					else if (t > 1f)
					{
						t = 1f;
						s = Math.Clamp((b - c) / a, 0f, 1f);
					}
				}
			}
			c1 = p1 + d1 * s;
			c2 = p2 + d2 * t;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }

		// The nearest collider the ray meets within maxDistance (the "Ignore Raycast" layer 2 is skipped).
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			NV3 o = Transform.N(ray.origin), d = NV3.Normalize(Transform.N(ray.direction));
			// The reach is capped at 1e6 units, whereas Unity's infinite default has no limit.
			float fMax = Math.Min(maxDistance, 1e6f), fBest = float.MaxValue;
			foreach (Collider c in Live())
			{
				if (c.m_pGameObject.layer == 2)
					continue;
				NV3 a, b;
				float r, fHit;
				if (c.Shape(out a, out b, out r) ? !RayBox(o, d, a, b, out fHit) : !RaySegment(o, d, fMax, a, b, r, out fHit))
					continue;
				if (fHit <= fMax && fHit < fBest)
				{
					fBest = fHit;
					hitInfo.m_pCollider = c;
					hitInfo.point = Transform.U(o + d * fHit);
					hitInfo.distance = fHit;
				}
			}
			return (object)hitInfo.m_pCollider != null;
		}

		static bool RayBox(NV3 o, NV3 d, NV3 vMin, NV3 vMax, out float fHit)
		{
			float tMin = 0f, tMax = float.MaxValue;
			for (int i = 0; i < 3; ++i)
			{
				float fO = i == 0 ? o.X : i == 1 ? o.Y : o.Z, fD = i == 0 ? d.X : i == 1 ? d.Y : d.Z;
				float fLo = i == 0 ? vMin.X : i == 1 ? vMin.Y : vMin.Z, fHi = i == 0 ? vMax.X : i == 1 ? vMax.Y : vMax.Z;
				if (Math.Abs(fD) < 1e-9f)
				{
					if (fO < fLo || fO > fHi)
					{
						fHit = 0f;
						return false;
					}
					continue;
				}
				float t1 = (fLo - fO) / fD, t2 = (fHi - fO) / fD;
				tMin = Math.Max(tMin, Math.Min(t1, t2));
				tMax = Math.Min(tMax, Math.Max(t1, t2));
			}
			// When the origin is inside the box, this gives a hit at distance 0, whereas Unity's
			// raycast does not detect a collider that contains its origin.
			fHit = tMin;
			return tMin <= tMax;
		}

		static bool RaySegment(NV3 o, NV3 d, float fMax, NV3 a, NV3 b, float r, out float fHit)
		{
			NV3 c1, c2;
			SegmentSegment(o, o + d * fMax, a, b, out c1, out c2);
			float fDist = NV3.Distance(c1, c2);
			// Likewise, an origin inside the capsule counts as a hit at distance 0, unlike Unity.
			fHit = Math.Max(0f, NV3.Distance(o, c1) - (float)Math.Sqrt(Math.Max(0f, r * r - fDist * fDist)));
			return fDist <= r;
		}
	}
}
