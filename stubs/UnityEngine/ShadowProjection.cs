// Stands in for the Unity engine's ShadowProjection.
namespace UnityEngine
{
	public enum ShadowProjection
	{
		CloseFit = 0,
		StableFit = 1,
	}
}
