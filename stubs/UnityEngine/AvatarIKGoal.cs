// Stands in for the Unity engine's AvatarIKGoal.
namespace UnityEngine
{
	public enum AvatarIKGoal
	{
		RightHand = 3,
	}
}
