// Stands in for UnityEngine.GUI: immediate-mode drawing; nothing is drawn, the colour is kept.
namespace UnityEngine
{
	public class GUI
	{
		public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

		public static void DrawTexture(Rect position, Texture image) { }
	}
}
