// Stands in for the Unity engine's AudioClip; a placeholder clip lasts 1 s.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; } = 1f;
	}
}
