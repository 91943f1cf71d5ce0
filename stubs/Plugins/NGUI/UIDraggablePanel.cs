// Stands in for NGUI's UIDraggablePanel (NGUI 2.x, with the game's MoveAbsoluteUser/lastPos): it keeps the position it was moved to.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public Vector3 lastPos;

	private void Awake()
	{
		lastPos = transform.localPosition;
	}

	public void MoveAbsoluteUser(Vector3 v3Pos)
	{
		transform.localPosition = v3Pos;
		lastPos = v3Pos;
	}

	// Nothing is drawn, so the contents have no bounds to leave.
	public void RestrictWithinBoundsForce()
	{
	}
}
