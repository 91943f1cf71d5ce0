// Stands in for the Unity engine's AnimationClip; a placeholder clip lasts 1 s.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; private set; } = 1f;
	}
}
