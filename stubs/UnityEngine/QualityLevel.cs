// Stands in for the Unity engine's QualityLevel.
namespace UnityEngine
{
	public enum QualityLevel
	{
		Fastest = 0,
		Good = 3,
	}
}
