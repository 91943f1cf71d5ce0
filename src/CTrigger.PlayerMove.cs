/*
 * Drives fielder units along a straight line in a fixed time. CTriggerFielderMove works out ramp
 * lengths and a peak speed in its constructor so that the distance is covered exactly in the
 * window. Its Update places the unit by elapsed time in an acceleration, cruise or deceleration
 * phase. It turns the unit toward the travel heading while accelerating and toward the final
 * rotation while decelerating. CTriggerFielderStepping moves at constant speed, and both forward
 * the speed to the unit's animator controller when one exists.
 */
using System;
using UnityEngine;

//--------------------------------------------------
// 트리거 : 움직임
//--------------------------------------------------
public class CTriggerFielderMove : CTrigger
{
	private float m_fMaxSpeed;
	private float m_fRunAccTime;
	private float m_fRunDecTime;
	private bool m_bNeedRunAcc;
	private bool m_bNeedRunDec;
	private Vector3 m_vStartLocation = Vector3.zero;
	private Vector3 m_vFinalLocation = Vector3.zero;
	private Vector3 m_vStartRotation = Vector3.zero;
	private Vector3 m_vFinalRotation = Vector3.zero;

	// 생성자
	public CTriggerFielderMove(float fStartTime, float fDurationTime, int iIndex, Vector3 v3StartPosition, Vector3 v3EndPosition, Vector3 v3StartRotation, Vector3 v3FinalRotation, bool bNeedRunAcc, bool bNeedRunDec) :
		base(fStartTime, fDurationTime, iIndex)
	{
		m_vStartLocation = v3StartPosition;
		m_vFinalLocation = v3EndPosition;
		m_vStartRotation = v3StartRotation;
		m_vFinalRotation = v3FinalRotation;
		m_bNeedRunAcc = bNeedRunAcc;
		m_bNeedRunDec = bNeedRunDec;

		float fAccDecMaxUnitTime = 3.0f;
		float fAccDecMaxTime = 0.5f;
		// The speed is solved so that the distance covered equals fLength, with T the window and t
		// the ramp time. Both ramps linear gives v*(T - t), one ramp gives v*(T - t/2), hence
		// 2L/(2T - t), and no ramp gives L/T. With L 10 and T 3 (t 0.5) that is 4, about 3.64 and
		// about 3.33.
		float fLength = Vector3.Distance(m_vStartLocation, m_vFinalLocation);

		// Each ramp lasts 0.5 seconds for windows longer than 3 seconds and a sixth of the window
		// otherwise, so a 1.2 second window gets 0.2 second ramps. The deceleration ramp always
		// equals the acceleration ramp, and together they never exceed a third of the window.
		if (fEndTime - fStartTime > fAccDecMaxUnitTime)
		{
			m_fRunAccTime = m_fRunDecTime = fAccDecMaxTime;
		}
		else
		{
			m_fRunAccTime = m_fRunDecTime = (fAccDecMaxTime / fAccDecMaxUnitTime) * (fEndTime - fStartTime);
		}

		// 속도를 계산(가속, 감속인 경우)
		m_fMaxSpeed = fLength / ((fEndTime - fStartTime) - m_fRunAccTime);

		// 가속, 감속이 모두 없는 경우(예외상황)
		if (false == bNeedRunAcc && false == bNeedRunDec)
		{
			// 속도를 다시 계산
			m_fMaxSpeed = fLength / (fEndTime - fStartTime);
		}
		// 가속, 감속 중 하나만 없는 경우(예외상황)
		else if (false == bNeedRunDec || false == bNeedRunAcc)
		{
			// 속도를 다시 계산
			m_fMaxSpeed = (2.0f * fLength) / ((2.0f * (fEndTime - fStartTime)) - m_fRunAccTime);
		}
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
			// This stays 0 if Time.time equals fEndTime exactly, because no phase branch matches
			// then. The position is left as it is and speed 0 is sent to the animator.
			float fUnitSpeed = 0.0f;

			// 이동 방향을 구한다
			Vector3 v3Direction = m_vFinalLocation - m_vStartLocation;
			// Direction and heading come from the fixed endpoints, not from the unit's current
			// position, so every phase is a closed-form function of elapsed time.
			v3Direction.Normalize();

			// 이동방향의 회전각을 구함
			Vector3 v3Rotation = CDefine.GetRotation2D(m_vStartLocation, m_vFinalLocation);

			//--------------------------------------------------
			// 가속 구간일 때
			//--------------------------------------------------
			if (Time.time < fStartTime + m_fRunAccTime)
			{
				// 가속을 하지 않도록 설정되어 있다면
				if (false == m_bNeedRunAcc)
				{
					fUnitSpeed = m_fMaxSpeed;
					pUnit.pMove.vPosition = m_vStartLocation + ((Time.time - fStartTime) * v3Direction * fUnitSpeed);
				}
				// 가속으로 이동해야하는 상황이면
				else
				{
					fUnitSpeed = m_fMaxSpeed * ((Time.time - fStartTime) / m_fRunAccTime);
					// Speed grows linearly to m_fMaxSpeed over the ramp, so the distance is the
					// triangle area elapsed*speed/2. At the end of a 0.5 second ramp with a peak
					// of 4, that is 1.
					pUnit.pMove.vPosition = m_vStartLocation + ((Time.time - fStartTime) * v3Direction * fUnitSpeed / 2.0f);
				}

				// 회전을 진행
				float fRatio = CDefine.CalPercent(m_fRunAccTime, Time.time - fStartTime);
				// The turn from the start rotation to the travel heading is brought into 0..360
				// and then made the shorter way. Start 350 and heading 10 gives -340, then 20, so
				// y goes from 350 to 370 across the ramp without wrapping.
				float fRotateVariable = v3Rotation.y - m_vStartRotation.y;

				for (; fRotateVariable < 0; )
				{
					fRotateVariable += 360.0f;
				}

				if (360.0f < fRotateVariable)
				{
					fRotateVariable %= 360.0f;
				}

				// 짧은 방향으로 돌도록 설정
				if (180.0f < fRotateVariable)
				{
					fRotateVariable = 360.0f - fRotateVariable;
					pUnit.pMove.vRotation.y = m_vStartRotation.y - fRotateVariable * fRatio;
				}
				else
				{
					pUnit.pMove.vRotation.y = m_vStartRotation.y + fRotateVariable * fRatio;
				}
			}
			//--------------------------------------------------
			// 등속 구간일 때
			//--------------------------------------------------
			else if (Time.time < fEndTime - m_fRunDecTime)
			{
				fUnitSpeed = m_fMaxSpeed;

				// 가속 구간에서 이동한 것까지 고려해서 이동 처리
				if (false == m_bNeedRunAcc)
				{
					pUnit.pMove.vPosition = m_vStartLocation + v3Direction * (m_fMaxSpeed * (Time.time - fStartTime));
				}
				else
				{
					// The cruise offset adds the v*t/2 covered during the acceleration ramp to the
					// constant-speed distance since the ramp ended, so the position is continuous
					// at the phase boundary.
					pUnit.pMove.vPosition = m_vStartLocation + v3Direction * ((m_fMaxSpeed * m_fRunAccTime / 2.0f) + (m_fMaxSpeed * ((Time.time - fStartTime) - m_fRunAccTime)));
				}

				// 실시간으로 회전각 업데이트
				pUnit.pMove.vRotation = CDefine.GetRotation2D(m_vStartLocation, m_vFinalLocation);
			}
			//--------------------------------------------------
			// 감속 구간일 때
			//--------------------------------------------------
			else if (Time.time < fEndTime)
			{
				// 감속을 하지 않도록 설정되어 있다면
				if (false == m_bNeedRunDec)
				{
					fUnitSpeed = m_fMaxSpeed;
					pUnit.pMove.vPosition = m_vFinalLocation - v3Direction * fUnitSpeed * (fEndTime - Time.time);
				}
				// 감속 이동해야하는 상황이면
				else
				{
					// Deceleration mirrors acceleration, measured back from the final location.
					// Speed falls linearly to 0, and the remaining gap is speed*remaining/2, which
					// equals v*t/2 when the ramp begins.
					fUnitSpeed = (m_fMaxSpeed / m_fRunDecTime) * (fEndTime - Time.time);
					pUnit.pMove.vPosition = m_vFinalLocation - v3Direction * fUnitSpeed * (fEndTime - Time.time) / 2.0f;
				}

				// 회전을 진행
				float fRatio = CDefine.CalPercent(m_fRunDecTime, Time.time - (fEndTime - m_fRunDecTime));
				// Here the turn goes from the travel heading to m_vFinalRotation over the
				// deceleration ramp, using the same shorter-way rule.
				float fRotateVariable = m_vFinalRotation.y - v3Rotation.y;

				for (; fRotateVariable < 0; )
				{
					fRotateVariable += 360.0f;
				}

				if (360.0f < fRotateVariable)
				{
					fRotateVariable %= 360.0f;
				}

				// 짧은 방향으로 돌도록 설정
				if (180.0f < fRotateVariable)
				{
					fRotateVariable = 360.0f - fRotateVariable;
					pUnit.pMove.vRotation.y = v3Rotation.y - fRotateVariable * fRatio;
				}
				else
				{
					pUnit.pMove.vRotation.y = v3Rotation.y + fRotateVariable * fRatio;
				}
			}
			//--------------------------------------------------
			// 끝지점일 때
			//--------------------------------------------------
			else if (Time.time > fEndTime)
			{
				// Past the end the unit is pinned to the final position and rotation y, and
				// repeated calls keep it there.
				pUnit.pMove.vPosition = m_vFinalLocation;
				pUnit.pMove.vRotation.y = m_vFinalRotation.y;
			}

			// 이동 속도를 변경
			if (pUnit.pPlayerInfo != null && null != pUnit.pAnimatorController)
			{
				// Animator speed is only set for units with both player info and an animator
				// controller.
				pUnit.pAnimatorController.SetMoveSpeed(fUnitSpeed);
			}
		}
	}
}

//--------------------------------------------------
// 트리거 : 계단 위로 올라가거나 내려가는 움직임
//--------------------------------------------------
public class CTriggerFielderStepping : CTrigger
{
	private float m_fSpeed;
	private Vector3 m_vStartLocation = Vector3.zero;
	private Vector3 m_vFinalLocation = Vector3.zero;

	// 생성자
	public CTriggerFielderStepping(float fStartTime, float fDurationTime, int iIndex, Vector3 v3StartPosition, Vector3 v3EndPosition) :
		base(fStartTime, fDurationTime, iIndex)
	{
		m_vStartLocation = v3StartPosition;
		m_vFinalLocation = v3EndPosition;

		// 속도를 계산
		float fLength = Vector3.Distance(m_vStartLocation, m_vFinalLocation);
		// A constant speed that covers the distance in the window: 2 units over 0.5 seconds gives
		// 4.
		m_fSpeed = fLength / (fEndTime - fStartTime);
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
			// 이동 방향을 구한다
			Vector3 v3Direction = m_vFinalLocation - m_vStartLocation;
			// The position is linear in elapsed time from the start and reaches the final location
			// at the window's end. The rotation below is built from the final location and the
			// origin, not the start, so it is the same every frame.
			v3Direction.Normalize();

			// 현재 위치로 이동시킨다 
			pUnit.pMove.vPosition = m_vStartLocation + v3Direction * m_fSpeed * (Time.time - fStartTime);

			// 회전으로 2D 캐릭이 뒤집어지지 않도록 처리
			pUnit.pMove.vRotation = CDefine.GetRotation2D(m_vFinalLocation, Vector3.zero);

			// 이동 속도를 변경
			if (pUnit.pPlayerInfo != null && null != pUnit.pAnimatorController)
			{
				// The animator receives the constant speed whenever the unit has player info and
				// an animator controller.
				pUnit.pAnimatorController.SetMoveSpeed(m_fSpeed);
			}
		}
	}
}
