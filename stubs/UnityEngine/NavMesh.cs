// Stands in for the Unity engine's NavMesh: there is no baked mesh, so every point is on it.
namespace UnityEngine
{
	public class NavMesh
	{
		public const int AllAreas = -1;

		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}
	}
}
