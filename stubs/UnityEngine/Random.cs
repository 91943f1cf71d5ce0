// Stands in for the Unity engine's Random: one generator with a fixed seed, so runs repeat.
namespace UnityEngine
{
	public class Random
	{
		private static System.Random s_random = new System.Random(0);

		// min inclusive, max exclusive; min when max is not above it.
		public static int Range(int min, int max)
		{
			return max > min ? s_random.Next(min, max) : min;
		}

		// min and max inclusive.
		public static float Range(float min, float max)
		{
			return min + (float)s_random.NextDouble() * (max - min);
		}
	}
}
