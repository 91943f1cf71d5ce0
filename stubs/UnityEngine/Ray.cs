// Stands in for the Unity engine's Ray.
namespace UnityEngine
{
	public struct Ray
	{
		private Vector3 m_direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			m_direction = direction.normalized;
		}

		public Vector3 origin { get; set; }

		// Always of length one, as in Unity.
		public Vector3 direction
		{
			get => m_direction;
			set => m_direction = value.normalized;
		}

		public Vector3 GetPoint(float distance) => origin + m_direction * distance;
	}
}
