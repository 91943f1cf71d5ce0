/*
 * Holds the flight state of one dropped item and moves it from a start point toward a target along
 * a straight line lifted by an arc. Update reads fScaledTime as progress from 0 to 1 but never
 * changes it, so it must be advanced before each call.
 */
using System;
using UnityEngine;

public class CDropItem
{
	public long lUserSeq;

	public Vector3 v3Position;

	public Vector3 v3StartPos;

	public Vector3 v3EndPos;

	public float fDistance;

	public float fStartTime;

	public float fDurationTime;

	public float fEndTime;

	public float fScaledTime;

	public short sVisualIndex;

	public CVisual pVisual;

	public CDropItem()
	{
	}

	protected Vector3 GetDirection(Vector3 _dir)
	{
		Vector3 direction = _dir;
		direction.x = this.v3EndPos.x - this.v3StartPos.x;
		direction.z = this.v3EndPos.z - this.v3StartPos.z;
		direction.y = this.v3EndPos.y - this.v3StartPos.y;
		// A zero-length segment cannot be normalized, so the passed vector comes back unchanged.
		if (direction.x == 0f && direction.y == 0f && direction.z == 0f)
		{
			return _dir;
		}
		direction.Normalize();
		return direction;
	}

	public void Update(Vector3 v3Target, float fHeight = 1f)
	{
		this.v3EndPos = v3Target;
		float fRate = this.fScaledTime;
		// Only the result's storage is used; all three components are overwritten below.
		Vector3 v3Next = this.GetDirection(this.v3Position);
		v3Next.x = this.v3StartPos.x + (this.v3EndPos.x - this.v3StartPos.x) * fRate;
		v3Next.z = this.v3StartPos.z + (this.v3EndPos.z - this.v3StartPos.z) * fRate;
		// The arc term -4(t-0.5)^2+1 is 0 at t=0 and t=1 and 1 at t=0.5. With fHeight 1 the
		// midpoint rises 5*sin(0.1744), about 0.87, above the line.
		v3Next.y = this.v3StartPos.y + (this.v3EndPos.y - this.v3StartPos.y) * fRate + (-4f * (fRate - 0.5f) * (fRate - 0.5f) + 1f) * (fHeight * 5f) * Mathf.Sin(0.174444455f);
		this.v3Position = v3Next;
	}
}
