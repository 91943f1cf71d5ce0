// Stands in for UnityEngine.Event: the GUI event OnGUI is handling (a key down, or a repaint).
namespace UnityEngine
{
	public sealed class Event
	{
		public static Event current { get; set; }

		public EventType type { get; set; }

		public KeyCode keyCode { get; set; }

		public bool shift { get; set; }

		public bool isKey { get { return type == EventType.KeyDown; } }

		public void Use() { type = EventType.Used; }
	}
}
