// Stands in for the Unity engine's ObstacleAvoidanceType.
namespace UnityEngine
{
	public enum ObstacleAvoidanceType
	{
	}
}
