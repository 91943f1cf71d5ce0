/*
 * Moves a unit or a visual over a trigger's time window in one of two ways: by a fixed speed and
 * heading each frame, or by interpolating between a start and an end point. The move can follow a
 * vertical arc and can be snapped to the nav mesh. Update relies on Start having captured the
 * arc's base height and having filled an unset start point from the current position. Update then
 * computes the arc height, picks the unit (iIndex) or visual (sVisualIndex) branch, and writes the
 * new position. It pulls the end time to now when the nav mesh has no point nearby. CTriggerMoveY
 * interpolates monster units toward an end position, taking its start from the first Update.
 */
using System;
using UnityEngine;

//--------------------------------------------------
// 트리거 : 움직임
//--------------------------------------------------
public class CTriggerMove : CTrigger
{
	/// <summary>
	/// The heading angle in radians, fed to Mathf.Cos and Mathf.Sin. It is used only in speed mode.
	/// </summary>
	private float m_fDirection;
	/// <summary>
	/// A nonzero speed selects per-frame speed mode in both Start and Update. Zero selects
	/// interpolation from m_vStartLocation to m_vFinalLocation.
	/// </summary>
	private float m_fSpeed;
	/// <summary>
	/// The peak rise of the arc. Zero disables the arc. m_fOriginHeight holds the y the arc starts
	/// from and is captured in Start.
	/// </summary>
	private float m_fHeight;
	private float m_fOriginHeight;
	/// <summary>
	/// Vector3.zero means unset. In interpolation mode Start replaces a zero start with the
	/// object's current position, so a start exactly at the world origin cannot be requested.
	/// </summary>
	private Vector3 m_vStartLocation = Vector3.zero;
	private Vector3 m_vFinalLocation = Vector3.zero;
	private bool m_bCheckNavMesh = true;

	// 생성자
	public CTriggerMove(float fStartTime, float fDurationTime, int iIndex, float fDirection, float fSpeed, bool bCheckNavMesh = true, float fHeight = 0) :
		base(fStartTime, fDurationTime, iIndex)
	{
		m_fDirection = fDirection;
		m_fSpeed = fSpeed;
		m_bCheckNavMesh = bCheckNavMesh;
		m_fHeight = fHeight;
	}

	// 생성자
	public CTriggerMove(float fStartTime, float fDurationTime, int iIndex, Vector3 v3StartPosition, Vector3 v3EndPosition, bool bCheckNavMesh = true, float fHeight = 0) :
		base(fStartTime, fDurationTime, iIndex)
	{
		m_vStartLocation = v3StartPosition;
		m_vFinalLocation = v3EndPosition;
		m_bCheckNavMesh = bCheckNavMesh;
		m_fHeight = fHeight;
	}

	// 생성자
	public CTriggerMove(float fStartTime, float fDurationTime, int iIndex, Vector3 v3EndPosition, bool bCheckNavMesh = true, float fHeight = 0) :
		base(fStartTime, fDurationTime, iIndex)
	{
		m_vFinalLocation = v3EndPosition;
		m_bCheckNavMesh = bCheckNavMesh;
		m_fHeight = fHeight;
	}

	// 생성자
	public CTriggerMove(float fStartTime, float fDurationTime, short sVisualIndex, float fDirection, float fSpeed, bool bCheckNavMesh = true, float fHeight = 0) :
		base(fStartTime, fDurationTime, sVisualIndex)
	{
		m_fDirection = fDirection;
		m_fSpeed = fSpeed;
		m_bCheckNavMesh = bCheckNavMesh;
		m_fHeight = fHeight;
	}

	// 생성자
	public CTriggerMove(float fStartTime, float fDurationTime, short sVisualIndex, Vector3 v3StartPosition, Vector3 v3EndPosition, bool bCheckNavMesh = true, float fHeight = 0) :
		base(fStartTime, fDurationTime, sVisualIndex)
	{
		m_vStartLocation = v3StartPosition;
		m_vFinalLocation = v3EndPosition;
		m_bCheckNavMesh = bCheckNavMesh;
		m_fHeight = fHeight;
	}

	// 생성자
	public CTriggerMove(float fStartTime, float fDurationTime, short sVisualIndex, Vector3 v3EndPosition, bool bCheckNavMesh = true, float fHeight = 0) :
		base(fStartTime, fDurationTime, sVisualIndex)
	{
		m_vFinalLocation = v3EndPosition;
		m_bCheckNavMesh = bCheckNavMesh;
		m_fHeight = fHeight;
	}

	// 트리거 시작시
	public override void Start()
	{
		// A unit index takes precedence. The visual branch runs only when iIndex is 0 and
		// sVisualIndex is nonzero.
		if (iIndex != 0)
		{
			CUnitManager pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
			CUnit pUnit = pUnitManager.GetUnit(iIndex);
			if (pUnit != null)
			{
				if (m_fSpeed != 0)
				{
					if (m_fHeight != 0)
					{
						m_fOriginHeight = pUnit.pMove.vPosition.y;
					}
				}
				else
				{
					if (m_vStartLocation.Equals(Vector3.zero))
					{
						m_vStartLocation = pUnit.pMove.vPosition;
					}

					if (m_fHeight != 0)
					{
						m_fOriginHeight = pUnit.pMove.vPosition.y;
					}
				}
			}
		}
		else if (sVisualIndex != 0)
		{
			CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

			// 움직임시킬 이펙트의 위치를 찾는다
			CVisual pVisual = pVisualManager.GetVisual(sVisualIndex);
			if (pVisual != null)
			{
				Vector3 v3GetPosition = pVisual.pTransform.position;

				if (m_fSpeed != 0)
				{
					if (m_fHeight != 0)
					{
						m_fOriginHeight = v3GetPosition.y;
					}
				}
				else
				{
					if (m_vStartLocation.Equals(Vector3.zero))
					{
						m_vStartLocation = v3GetPosition;
					}

					if (m_fHeight != 0)
					{
						m_fOriginHeight = v3GetPosition.y;
					}
				}
			}
		}
	}

	// 트리거 종료시
	public override void OnDestroy()
	{
	}

	// 갱신시
	public override void Update()
	{
		// A computed height of exactly 0 is treated the same as no arc below, so y then comes from
		// the nav sample or the moved position.
		float fHeight = 0;
		if (m_fHeight != 0)
		{
			float fCalPercent = CDefine.CalPercent(fEndTime - fStartTime, Time.time - (float)fStartTime);
			// The arc rises linearly to m_fOriginHeight + m_fHeight at the midpoint and falls back
			// the same way. With origin 1 and height 2, percent 0.25 gives 2, 0.5 gives 3 and 0.75
			// gives 2.
			if (fCalPercent < 0.5f)
			{
				fHeight = m_fOriginHeight + fCalPercent * 2.0f * m_fHeight;
			}
			else
			{
				fHeight = m_fOriginHeight + (0.5f - (fCalPercent - 0.5f)) * 2.0f * m_fHeight;
			}
		}

		if (iIndex != 0)
		{
			CUnitManager pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

			// 움직임시킬 캐릭의 위치를 찾는다
			CUnit pUnit = pUnitManager.GetUnit(iIndex);
			if (pUnit != null)
			{
				// 속도로만 설정한 경우의 처리
				if (m_fSpeed != 0)
				{
					CDefine.v3Temp = pUnit.pMove.vPosition;
					// Speed mode steps from the current position each frame, scaled by
					// Time.deltaTime. x moves by minus cos and z by plus sin, so direction 0 with
					// speed 2 and deltaTime 0.5 moves x by -1 and leaves z unchanged.
					CDefine.v3Temp.x = pUnit.pMove.vPosition.x - m_fSpeed * Mathf.Cos(m_fDirection) * Time.deltaTime;
					CDefine.v3Temp.z = pUnit.pMove.vPosition.z + m_fSpeed * Mathf.Sin(m_fDirection) * Time.deltaTime;
					if (m_bCheckNavMesh)
					{
						// SamplePosition searches up to 100 units over all areas (-1) and snaps
						// the step to the nearest nav mesh point. The results go through the
						// shared CDefine scratch fields, so they must be read before any other
						// code writes them.
						if (NavMesh.SamplePosition(CDefine.v3Temp, out CDefine.pNavMeshHit, 100, -1))
						{
							CDefine.v3Temp = CDefine.pNavMeshHit.position;
							if (fHeight != 0)
							{
								CDefine.v3Temp.y = fHeight;
							}
							// Writing both the transform and pMove.vPosition keeps them in step.
							// SetNavStopPosition then receives the snapped position.
							pUnit.pVisual.pTransform.position = pUnit.pMove.vPosition = CDefine.v3Temp;
							pUnit.SetNavStopPosition(pUnit.pVisual.pTransform.position);
						}
						else
						{
							// With no nav mesh point in range the unit does not move. The end time
							// is pulled to now, so the trigger's window closes at this frame.
							fEndTime = Time.time;
						}
					}
					else
					{
						if (fHeight != 0)
						{
							CDefine.v3Temp.y = fHeight;
						}
						pUnit.pVisual.pTransform.position = pUnit.pMove.vPosition = CDefine.v3Temp;
					}
				}
				else
				{
					// 원하는 시간에 도착하도록 속도를 계산
					CDefine.fTemp = CDefine.CalPercent(fEndTime - fStartTime, Time.time - (float)fStartTime);
					// Interpolation mode rebuilds the position from the fixed endpoints each
					// frame, so it does not drift with frame rate. Halfway through the window the
					// result is the midpoint.
					CDefine.v3Temp = m_vStartLocation + (m_vFinalLocation - m_vStartLocation) * CDefine.fTemp;
					if (m_bCheckNavMesh)
					{
						if (NavMesh.SamplePosition(CDefine.v3Temp, out CDefine.pNavMeshHit,
							100, -1))
						{
							CDefine.v3Temp = CDefine.pNavMeshHit.position;
							if (fHeight != 0)
							{
								CDefine.v3Temp.y = fHeight;
							}
							pUnit.pVisual.pTransform.position = pUnit.pMove.vPosition = CDefine.v3Temp;
							pUnit.SetNavStopPosition(pUnit.pVisual.pTransform.position);
						}
						else
						{
							fEndTime = Time.time;
						}
					}
					else
					{
						if (fHeight != 0)
						{
							CDefine.v3Temp.y = fHeight;
						}
						pUnit.pVisual.pTransform.position = pUnit.pMove.vPosition = CDefine.v3Temp;
					}
				}
			}
		}
		else if (sVisualIndex != 0)
		{
			CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

			// 움직임시킬 이펙트의 위치를 찾는다
			CVisual pVisual = pVisualManager.GetVisual(sVisualIndex);
			if (pVisual != null)
			{
				Vector3 v3GetPosition = pVisual.pTransform.position;

				// 속도로만 설정한 경우의 처리
				if (m_fSpeed != 0)
				{
					CDefine.v3Temp = v3GetPosition;
					CDefine.v3Temp.x = v3GetPosition.x - m_fSpeed * Mathf.Cos(m_fDirection) * Time.deltaTime;
					CDefine.v3Temp.z = v3GetPosition.z + m_fSpeed * Mathf.Sin(m_fDirection) * Time.deltaTime;
					if (m_bCheckNavMesh)
					{
						if (NavMesh.SamplePosition(CDefine.v3Temp, out CDefine.pNavMeshHit,
							100, -1))
						{
							CDefine.v3Temp = CDefine.pNavMeshHit.position;
							if (fHeight != 0)
							{
								CDefine.v3Temp.y = fHeight;
							}
							// A visual has only its transform moved; there is no move data or nav
							// stop to update.
							pVisual.pTransform.position = CDefine.v3Temp;
						}
						else
						{
							fEndTime = Time.time;
						}
					}
					else
					{
						if (fHeight != 0)
						{
							CDefine.v3Temp.y = fHeight;
						}
						pVisual.pTransform.position = CDefine.v3Temp;
					}
				}
				else
				{
					// 원하는 시간에 도착하도록 속도를 계산
					CDefine.fTemp = CDefine.CalPercent(fEndTime - fStartTime, Time.time - (float)fStartTime);
					CDefine.v3Temp = m_vStartLocation + (m_vFinalLocation - m_vStartLocation) * CDefine.fTemp;
					if (m_bCheckNavMesh)
					{
						if (NavMesh.SamplePosition(CDefine.v3Temp, out CDefine.pNavMeshHit,
							100, -1))
						{
							CDefine.v3Temp = CDefine.pNavMeshHit.position;
							if (fHeight != 0)
							{
								CDefine.v3Temp.y = fHeight;
							}
							pVisual.pTransform.position = CDefine.v3Temp;
						}
						else
						{
							fEndTime = Time.time;
						}
					}
					else
					{
						if (fHeight != 0)
						{
							CDefine.v3Temp.y = fHeight;
						}
						pVisual.pTransform.position = CDefine.v3Temp;
					}
				}
			}
		}
	}

	// 예를 들어 이동하지 않는 상황이면 True를 Return
	public bool IsStop()
	{
		// Unity's == on Vector3 compares approximately. In speed mode both endpoints stay zero, so
		// this returns true whatever the speed.
		return (m_vStartLocation == m_vFinalLocation);
	}
}

//--------------------------------------------------
// 트리거 : 높이값만 움직이도록 설정
//--------------------------------------------------
public class CTriggerMoveY : CTrigger
{
	private Vector3 m_vStartLocation = Vector3.zero;
	private Vector3 m_vFinalLocation = Vector3.zero;

	// 생성자
	public CTriggerMoveY(float fStartTime, float fDurationTime, int iIndex, Vector3 v3EndPosition) :
		base(fStartTime, fDurationTime, iIndex)
	{
		m_vFinalLocation = v3EndPosition;
	}

	// 트리거 시작시
	public override void Start()
	{
	}

	// 트리거 종료시
	public override void OnDestroy()
	{
	}

	// 갱신시
	public override void Update()
	{
		CUnitManager pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

		// 움직임시킬 캐릭의 위치를 찾는다
		CUnit pUnit = pUnitManager.GetUnit(iIndex);
		if (pUnit != null)
		{
			// The start is taken from the unit on the first Update that finds it, while it is
			// still zero.
			if (m_vStartLocation.Equals(Vector3.zero))
			{
				m_vStartLocation = pUnit.pMove.vPosition;
			}

			// 원하는 시간에 도착하도록 속도를 계산
			CDefine.fTemp = CDefine.CalPercent(fEndTime - fStartTime, Time.time - (float)fStartTime);
			CDefine.v3Temp = m_vStartLocation + (m_vFinalLocation - m_vStartLocation) * CDefine.fTemp;

			// The whole vector is interpolated, not only y. It is applied to the transform only
			// for monster units, and pMove.vPosition is left unchanged.
			if (pUnit.eUnitType == CUnit.e_UnitType.monster)
			{
				pUnit.pVisual.pTransform.position = CDefine.v3Temp;
			}
		}
	}
}
