// Stands in for the Unity engine's RuntimeAnimatorController (the controller asset; Animator holds its rule).
namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
	}
}
