// Stands in for the Unity engine's AudioRolloffMode.
namespace UnityEngine
{
	public enum AudioRolloffMode
	{
	}
}
