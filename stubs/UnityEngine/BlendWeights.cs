// Stands in for the Unity engine's BlendWeights.
namespace UnityEngine
{
	public enum BlendWeights
	{
		FourBones = 4,
	}
}
