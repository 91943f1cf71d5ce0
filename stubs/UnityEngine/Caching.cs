// Stands in for the Unity engine's Caching: the bundle cache is always ready and holds nothing.
namespace UnityEngine
{
	public class Caching
	{
		public static bool ready => true;

		public static bool CleanCache() => true;

		public static bool IsVersionCached(string url, int version) => false;
	}
}
