// Stands in for UnityEngine.GUIUtility: the GUI control holding keyboard focus (0: none).
namespace UnityEngine
{
	public class GUIUtility
	{
		public static int keyboardControl { get; set; }
	}
}
