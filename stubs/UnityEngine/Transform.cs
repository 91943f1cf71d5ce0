// Stands in for UnityEngine.Transform: parent, children and local position/rotation/scale composed into world values.
using System;
using System.Collections;
using System.Collections.Generic;
using NV3 = System.Numerics.Vector3;
using NQ = System.Numerics.Quaternion;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_pParent;
		internal readonly List<Transform> m_lstChildren = new List<Transform>();
		NV3 m_vPos = NV3.Zero;
		NQ m_qRot = NQ.Identity;
		NV3 m_vScale = NV3.One;

		internal Transform() { }

		internal static NV3 N(Vector3 v) { return new NV3(v.x, v.y, v.z); }

		internal static Vector3 U(NV3 v) { return new Vector3(v.X, v.Y, v.Z); }

		internal static NQ N(Quaternion q) { return new NQ(q.x, q.y, q.z, q.w); }

		internal static Quaternion U(NQ q) { return new Quaternion(q.X, q.Y, q.Z, q.W); }

		internal NQ WorldRot { get { return (object)m_pParent == null ? m_qRot : m_pParent.WorldRot * m_qRot; } }

		internal NV3 WorldScale { get { return (object)m_pParent == null ? m_vScale : m_pParent.WorldScale * m_vScale; } }

		internal NV3 WorldPoint(NV3 vLocal) { return NV3.Transform(vLocal * WorldScale, WorldRot) + WorldPos; }

		internal NV3 WorldPos { get { return (object)m_pParent == null ? m_vPos : m_pParent.WorldPoint(m_vPos); } }

		void SetWorldPos(NV3 v)
		{
			if ((object)m_pParent == null)
			{
				m_vPos = v;
				return;
			}
			NV3 vLocal = NV3.Transform(v - m_pParent.WorldPos, NQ.Inverse(m_pParent.WorldRot));
			m_vPos = Divide(vLocal, m_pParent.WorldScale);
		}

		static NV3 Divide(NV3 a, NV3 b) { return new NV3(b.X != 0 ? a.X / b.X : 0, b.Y != 0 ? a.Y / b.Y : 0, b.Z != 0 ? a.Z / b.Z : 0); }

		void SetWorldRot(NQ q) { m_qRot = (object)m_pParent == null ? q : NQ.Inverse(m_pParent.WorldRot) * q; }

		internal void CopyLocal(Transform t)
		{
			m_vPos = t.m_vPos;
			m_qRot = t.m_qRot;
			m_vScale = t.m_vScale;
		}

		public Vector3 position { get { return U(WorldPos); } set { SetWorldPos(N(value)); } }

		public Quaternion rotation { get { return U(WorldRot); } set { SetWorldRot(N(value)); } }

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }

		public Vector3 localPosition { get { return U(m_vPos); } set { m_vPos = N(value); } }

		public Quaternion localRotation { get { return U(m_qRot); } set { m_qRot = N(value); } }

		public Vector3 localScale { get { return U(m_vScale); } set { m_vScale = N(value); } }

		public Vector3 forward
		{
			get { return U(NV3.Transform(NV3.UnitZ, WorldRot)); }
			set
			{
				NV3 vF = NV3.Normalize(N(value));
				NV3 vUp = Math.Abs(vF.Y) > 0.9999f ? NV3.UnitZ * -Math.Sign(vF.Y) : NV3.UnitY;
				NV3 vRight = NV3.Normalize(NV3.Cross(vUp, vF));
				vUp = NV3.Cross(vF, vRight);
				System.Numerics.Matrix4x4 m = new System.Numerics.Matrix4x4(vRight.X, vRight.Y, vRight.Z, 0, vUp.X, vUp.Y, vUp.Z, 0, vF.X, vF.Y, vF.Z, 0, 0, 0, 0, 1);
				SetWorldRot(NQ.CreateFromRotationMatrix(m));
			}
		}

		// Reparenting keeps the world position, rotation and scale, as Unity.
		public Transform parent
		{
			get { return m_pParent; }
			set
			{
				for (Transform t = value; (object)t != null; t = t.m_pParent)
					if ((object)t == this)
						return;
				NV3 vPos = WorldPos, vScale = WorldScale;
				NQ qRot = WorldRot;
				SetParentRaw(value);
				SetWorldPos(vPos);
				SetWorldRot(qRot);
				m_vScale = (object)value == null ? vScale : Divide(vScale, value.WorldScale);
				EngineLoop.Refresh(m_pGameObject);
			}
		}

		internal void SetParentRaw(Transform pParent)
		{
			if ((object)m_pParent != null)
				m_pParent.m_lstChildren.Remove(this);
			m_pParent = pParent;
			if ((object)pParent != null)
				pParent.m_lstChildren.Add(this);
		}

		// A child by name, or a path "a/b/c" below this one; inactive children too.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string strPart in name.Split('/'))
			{
				Transform pNext = null;
				foreach (Transform c in t.m_lstChildren)
					if (c.m_pGameObject.m_strName == strPart && !c.m_bDestroyed)
					{
						pNext = c;
						break;
					}
				if ((object)pNext == null)
					return null;
				t = pNext;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		// Whether this object ends the path "a/b/c" (a leading "/" asks for a root).
		internal bool MatchPath(string[] arrPath)
		{
			Transform t = this;
			for (int i = arrPath.Length - 1; i >= 0; --i)
			{
				if (arrPath[i].Length == 0 && i == 0)
					return (object)t == null;
				if ((object)t == null || t.m_pGameObject.m_strName != arrPath[i])
					return false;
				t = t.m_pParent;
			}
			return true;
		}

		public void Rotate(Vector3 eulerAngles) { m_qRot = m_qRot * N(Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z)); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			NQ q = NQ.CreateFromAxisAngle(NV3.Normalize(N(axis)), angle * (float)(Math.PI / 180.0));
			NV3 vPoint = N(point);
			SetWorldPos(vPoint + NV3.Transform(WorldPos - vPoint, q));
			SetWorldRot(q * WorldRot);
		}

		/// <summary>
		/// Walks a copy of the child list, so reparenting during a foreach does not disturb it;
		/// Unity's enumerator reads the live children by index.
		/// </summary>
		public IEnumerator GetEnumerator() { return m_lstChildren.ToArray().GetEnumerator(); }
	}
}
