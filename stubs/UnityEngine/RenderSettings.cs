// Stands in for the Unity engine's RenderSettings: keeps the values set.
namespace UnityEngine
{
	public class RenderSettings
	{
		public static bool fog { get; set; }
	}
}
