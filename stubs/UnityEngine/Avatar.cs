// Stands in for the Unity engine's Avatar.
namespace UnityEngine
{
	public class Avatar : Object
	{
	}
}
