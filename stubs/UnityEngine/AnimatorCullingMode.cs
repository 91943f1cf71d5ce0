// Stands in for the Unity engine's AnimatorCullingMode.
namespace UnityEngine
{
	public enum AnimatorCullingMode
	{
	}
}
