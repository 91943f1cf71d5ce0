// Stands in for UnityEngine.Touch: one finger on the screen, as the host feeds it.
namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId { get; set; }

		public TouchPhase phase { get; set; }

		public Vector2 position { get; set; }
	}
}
