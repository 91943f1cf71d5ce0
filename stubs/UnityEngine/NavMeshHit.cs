// Stands in for the Unity engine's NavMeshHit.
namespace UnityEngine
{
	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
	}
}
