// Stands in for UnityEngine.RaycastHit: what Physics.Raycast hit.
namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's RaycastHit, it carries no normal or rigidbody.
	/// </summary>
	public struct RaycastHit
	{
		internal Collider m_pCollider;

		public Collider collider { get { return m_pCollider; } }

		public Vector3 point { get; set; }

		public float distance { get; set; }

		public Transform transform { get { return (object)m_pCollider != null ? m_pCollider.transform : null; } }
	}
}
