// Stands in for UnityEngine.EventType: the kinds of GUI event.
namespace UnityEngine
{
	public enum EventType
	{
		KeyDown = 4,
		Repaint = 7,
		Used = 12,
	}
}
