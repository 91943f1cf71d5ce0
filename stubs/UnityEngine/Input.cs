// Stands in for UnityEngine.Input: keys, axes, touches and joysticks as the host feeds them.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Input
	{
		static readonly HashSet<string> s_setHeld = new HashSet<string>();
		static readonly HashSet<string> s_setDown = new HashSet<string>();
		static readonly HashSet<string> s_setUp = new HashSet<string>();
		static readonly List<string> s_lstQueued = new List<string>();
		static readonly List<string> s_lstRelease = new List<string>();
		internal static readonly Dictionary<string, float> s_dicAxes = new Dictionary<string, float>();
		internal static Touch[] s_arrTouches = new Touch[0];
		internal static string[] s_arrJoysticks = new string[0];

		// "Escape", "escape", "Alpha1", "1", "JoystickButton0" and "joystick button 0" are the same key.
		static string Canon(string strKey)
		{
			string s = strKey.Replace(" ", "").ToLowerInvariant();
			return s.StartsWith("alpha") && s.Length == 6 ? s.Substring(5) : s;
		}

		internal static void Press(string strKey) { s_lstQueued.Add(Canon(strKey)); }

		// A fed key is down (and held) for one frame and up the next.
		internal static void BeginFrame()
		{
			s_setDown.Clear();
			s_setUp.Clear();
			foreach (string s in s_lstRelease)
			{
				s_setHeld.Remove(s);
				s_setUp.Add(s);
			}
			s_lstRelease.Clear();
			foreach (string s in s_lstQueued)
			{
				s_setDown.Add(s);
				s_setHeld.Add(s);
				s_lstRelease.Add(s);
			}
			s_lstQueued.Clear();
		}

		// The OnGUI events of this frame: a KeyDown for each key pressed, then a Repaint.
		internal static List<Event> GuiEvents()
		{
			List<Event> lst = new List<Event>();
			foreach (string s in s_setDown)
				foreach (KeyCode k in System.Enum.GetValues(typeof(KeyCode)))
					if (Canon(k.ToString()) == s)
					{
						lst.Add(new Event { type = EventType.KeyDown, keyCode = k });
						break;
					}
			lst.Add(new Event { type = EventType.Repaint });
			return lst;
		}

		internal static void Reset()
		{
			s_setHeld.Clear();
			s_setDown.Clear();
			s_setUp.Clear();
			s_lstQueued.Clear();
			s_lstRelease.Clear();
			s_dicAxes.Clear();
			s_arrTouches = new Touch[0];
			s_arrJoysticks = new string[0];
		}

		public static int touchCount { get { return s_arrTouches.Length; } }

		public static Touch GetTouch(int index) { return s_arrTouches[index]; }

		public static float GetAxis(string axisName)
		{
			float f;
			// An axis that was never fed gives 0 here, unlike Unity, which throws an
			// ArgumentException for an axis not set up.
			return s_dicAxes.TryGetValue(axisName, out f) ? f : 0f;
		}

		public static string[] GetJoystickNames() { return s_arrJoysticks; }

		public static bool GetKey(KeyCode key) { return s_setHeld.Contains(Canon(key.ToString())); }

		/// <summary>
		/// An unknown key name just gives false in this stub, unlike Unity, which throws an
		/// ArgumentException.
		/// </summary>
		public static bool GetKey(string name) { return s_setHeld.Contains(Canon(name)); }

		public static bool GetKeyDown(KeyCode key) { return s_setDown.Contains(Canon(key.ToString())); }

		public static bool GetKeyDown(string name) { return s_setDown.Contains(Canon(name)); }

		public static bool GetKeyUp(KeyCode key) { return s_setUp.Contains(Canon(key.ToString())); }

		public static bool GetKeyUp(string name) { return s_setUp.Contains(Canon(name)); }
	}
}
