// Stands in for UnityEngine.Rigidbody: a body; colliders under one body do not trigger each other.
namespace UnityEngine
{
	public sealed class Rigidbody : Component
	{
	}
}
