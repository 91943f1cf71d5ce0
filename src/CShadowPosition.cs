using UnityEngine;

/// <summary>
/// Keeps this object on the ground under its parent, so an effect parented to a jumping unit stays
/// on the floor.
/// </summary>
public class CShadowPosition : MonoBehaviour
{
	void LateUpdate()
	{
		if (transform.parent == null)
		{
			return;
		}

		Vector3 v3Position = transform.parent.position;
		if (NavMesh.SamplePosition(v3Position, out CDefine.pNavMeshHit, 100, -1) == true)
		{
			v3Position.y = CDefine.pNavMeshHit.position.y;
		}
		transform.position = v3Position;
	}
}
