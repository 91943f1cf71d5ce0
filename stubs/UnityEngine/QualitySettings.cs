// Stands in for the Unity engine's QualitySettings: keeps the values set.
namespace UnityEngine
{
	public class QualitySettings
	{
		// The levels' presets are not modelled; the code sets each value it needs after this.
		public static void SetQualityLevel(int index) { }

		public static AnisotropicFiltering anisotropicFiltering { get; set; }
		public static int antiAliasing { get; set; }
		public static BlendWeights blendWeights { get; set; }
		public static float lodBias { get; set; }
		public static int masterTextureLimit { get; set; }
		public static int maximumLODLevel { get; set; }
		public static int particleRaycastBudget { get; set; }
		public static int pixelLightCount { get; set; }
		public static int shadowCascades { get; set; }
		public static float shadowDistance { get; set; }
		public static ShadowProjection shadowProjection { get; set; }
		public static bool softVegetation { get; set; }
		public static int vSyncCount { get; set; }
	}
}
