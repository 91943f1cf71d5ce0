// Stands in for the Unity engine's AudioVelocityUpdateMode.
namespace UnityEngine
{
	public enum AudioVelocityUpdateMode
	{
	}
}
