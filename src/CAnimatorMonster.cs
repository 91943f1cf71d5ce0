using UnityEngine;

/// <summary>
/// Monster counterpart of CAnimatorUser. It wraps the monster's NavMeshAgent for CUnit, asks for
/// the walk and idle motions, and on each state entry applies the anim table's motion and speed,
/// the melee weapon window from the card's decision times and the motion sound. An attack or hit
/// motion that has played out gives way to idle and clears the unit's attacked or hitted flag.
/// </summary>
[RequireComponent(typeof(Animator))]
public class CAnimatorMonster : CAnimatorController
{
	public NavMeshAgent pNavMeshAgent;

	public void Start()
	{
		baseStart();
		m_iOnEnterState = -1;

		if (m_pUnit == null)
		{
			return;
		}

		NavMeshAgent pAgent = GetNavMeshAgent();
		if (pAgent != null)
		{
			pAgent.speed = m_pUnit.pMonsterInfo.fSpeedMS + m_pUnit.pMonsterInfo.fAddedSpeed;
		}

		// 생성 위치와 회전은 한번만 적용
		if (m_pUnit.pMonsterInfo.bCreatePosition == true)
		{
			m_pUnit.pMonsterInfo.bCreatePosition = false;
			Transform pTransform = m_pUnit.pVisual.pTransform;
			pTransform.position = m_pUnit.pMonsterInfo.v3CreatePosition;
			pTransform.rotation = Quaternion.Euler(m_pUnit.pMonsterInfo.v3CreateRotation);
			if (m_pUnit.pMove != null)
			{
				m_pUnit.pMove.vPosition = m_pUnit.pMonsterInfo.v3CreatePosition;
			}
			SetNavStopPosition(m_pUnit.pMonsterInfo.v3CreatePosition);
		}
	}

	void Update()
	{
		if (pAnimator == null || m_pUnit == null)
		{
			return;
		}

		baseUpdate();

		AnimatorStateInfo info = pAnimator.GetCurrentAnimatorStateInfo(0);
		e_State eNextState = GetStateToHash(info.tagHash);
		if (m_iOnEnterState != (int)eNextState)
		{
			OnEnterState((e_State)m_iOnEnterState, eNextState, info);
		}
		// 공격, 피격 동작이 끝나면 Idle로
		else if (1.0f <= info.normalizedTime && (AttackMeleeMotion(eNextState) == true || HitMotion(eNextState) == true))
		{
			m_pUnit.pUnitInfo.bAttacked = false;
			m_pUnit.pUnitInfo.bHitted = false;
			SetAnimState((int)e_State.Idle);
		}
	}

	private void OnEnterState(e_State ePrevState, e_State eNextState, AnimatorStateInfo info)
	{
		m_iOnEnterState = (int)eNextState;

		// 공격, 피격 동작에서 벗어나면 상태 해제
		if (AttackMeleeMotion(ePrevState) == true && AttackMeleeMotion(eNextState) == false)
		{
			m_pUnit.pUnitInfo.bAttacked = false;
		}
		if (HitMotion(ePrevState) == true && HitMotion(eNextState) == false)
		{
			m_pUnit.pUnitInfo.bHitted = false;
		}

		if (eNextState == e_State.None)
		{
			return;
		}

		m_pUnit.fDoMotionTime	= 0;
		m_pUnit.fEndMotionTime	= info.length;

		SetMotionIndex(eNextState);
		SetMonsterCurrentMotionSpeed(eNextState);

		CSoundManager pSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
		if (pSoundManager != null)
		{
			pSoundManager.PlayMotionSoundAtState(m_pUnit.sCardInfo.iAniNo, eNextState);
		}

		if (AttackMeleeMotion(eNextState) == true)
		{
			OpenWeaponWindow(eNextState);
		}
	}

	/// <summary>
	/// Turns the WEAPON collider on at the card's attack start decision time and off at its end
	/// time, both scaled by the animator speed. 0 means 20% of the clip and the clip end.
	/// </summary>
	private void OpenWeaponWindow(e_State eState)
	{
		CTriggerManager pTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
		if (pTriggerManager == null)
		{
			return;
		}

		m_pUnit.EnableCollision(CCollisionProcess.e_CollisionPart.WEAPON, false, 0);
		pTriggerManager.RemoveTrigger(m_pUnit.iIndex, typeof(CTriggerEnableCollision));

		float fStartTime = m_pUnit.sCardInfo.fAttackStartDecisionTime;
		if (fStartTime == 0)
		{
			fStartTime = m_pUnit.fEndMotionTime * 0.2f;
		}
		float fEndTime = m_pUnit.sCardInfo.fAttackEndDecisionTime;
		if (fEndTime == 0)
		{
			fEndTime = m_pUnit.fEndMotionTime;
		}
		if (GetSpeed() != 0)
		{
			fStartTime /= GetSpeed();
			fEndTime /= GetSpeed();
		}

		pTriggerManager.CreateTrigger(new CTriggerEnableCollision(Time.time + fStartTime, 0.0f, m_pUnit.iIndex, CCollisionProcess.e_CollisionPart.WEAPON, true, (int)eState));
		pTriggerManager.CreateTrigger(new CTriggerEnableCollision(Time.time + fEndTime, 0.0f, m_pUnit.iIndex, CCollisionProcess.e_CollisionPart.WEAPON, false, 0));
	}

	/// <summary>
	/// Applies the anim table speed of the state (the current one for None): walk and run scale with
	/// the monster's speed over its card speed and also set the agent speed; hits use the card's hit
	/// motion speed; a monster skill may add its own factor for its state.
	/// </summary>
	public void SetMonsterCurrentMotionSpeed(CAnimatorController.e_State eNextState)
	{
		if (m_pUnit == null)
		{
			return;
		}

		e_State eState = eNextState;
		if (eState == e_State.None)
		{
			eState = GetAnimState();
		}

		CMonsterInfo pMonsterInfo = m_pUnit.pMonsterInfo;
		float fAddSpeed = 1.0f;
		switch (eState)
		{
		case e_State.Walk:
			SetNavMeshAgentSpeed(pMonsterInfo.fSpeedMS + pMonsterInfo.fAddedSpeed);
			if (pMonsterInfo.sCardInfo.fSpeedMS != 0)
			{
				fAddSpeed = (pMonsterInfo.fSpeedMS + pMonsterInfo.fAddedSpeed) / pMonsterInfo.sCardInfo.fSpeedMS;
			}
			break;
		case e_State.Run:
			SetNavMeshAgentSpeed(pMonsterInfo.fRunSpeedMS + pMonsterInfo.fAddedRunSpeed);
			if (pMonsterInfo.sCardInfo.fRunSpeedMS != 0)
			{
				fAddSpeed = (pMonsterInfo.fRunSpeedMS + pMonsterInfo.fAddedRunSpeed) / pMonsterInfo.sCardInfo.fRunSpeedMS;
			}
			break;
		default:
			if (HitMotion(eState) == true && pMonsterInfo.sCardInfo.fHittedMotionSpeed != 0)
			{
				fAddSpeed = pMonsterInfo.sCardInfo.fHittedMotionSpeed;
			}
			break;
		}

		if (pMonsterInfo.sAddSkillMotionSpeed.bProcess == true &&
			pMonsterInfo.sAddSkillMotionSpeed.eState == eState &&
			pMonsterInfo.sAddSkillMotionSpeed.fSpeed != 0)
		{
			fAddSpeed *= pMonsterInfo.sAddSkillMotionSpeed.fSpeed;
		}

		SetSpeed(fAddSpeed);
		SetMotionSpeed(eState, fAddSpeed);
	}

	/// <summary>
	/// Walk, run, swim or fly by the monster's walk state, at its speed.
	/// </summary>
	public void Walk(bool bSkillMotion)
	{
		if (m_pUnit == null)
		{
			return;
		}

		e_State eState = e_State.Walk;
		switch (m_pUnit.pMonsterInfo.eWalkState)
		{
		case CMonsterInfo.e_WalkState.run:	eState = e_State.Run;	break;
		case CMonsterInfo.e_WalkState.swim:	eState = e_State.Swim;	break;
		case CMonsterInfo.e_WalkState.fly:	eState = e_State.Fly;	break;
		}

		SetAnimState((int)eState, bSkillMotion);
		SetMonsterCurrentMotionSpeed(eState);
	}

	/// <summary>
	/// Idle motion; the agent stops where it stands.
	/// </summary>
	public void Idle(bool bSkillMotion)
	{
		SetAnimState((int)e_State.Idle, bSkillMotion);

		NavMeshAgent pAgent = GetNavMeshAgent();
		if (pAgent != null && pAgent.enabled == true)
		{
			pAgent.destination = pAgent.transform.position;
		}
	}

	public Vector3 GetDestination()
	{
		NavMeshAgent pAgent = GetNavMeshAgent();
		if (pAgent == null)
		{
			return Vector3.zero;
		}
		return pAgent.destination;
	}

	public void SetDestination(Vector3 v3Point)
	{
		NavMeshAgent pAgent = GetNavMeshAgent();
		if (pAgent == null || pAgent.enabled == false)
		{
			return;
		}
		pAgent.destination = v3Point;
	}

	public float GetStoppingDistance()
	{
		NavMeshAgent pAgent = GetNavMeshAgent();
		return (pAgent != null) ? pAgent.stoppingDistance : 0;
	}

	public void SetStoppingDistance(float fDistance)
	{
		NavMeshAgent pAgent = GetNavMeshAgent();
		if (pAgent != null)
		{
			pAgent.stoppingDistance = fDistance;
		}
	}

	public float GetAcceleration()
	{
		NavMeshAgent pAgent = GetNavMeshAgent();
		return (pAgent != null) ? pAgent.acceleration : 0;
	}

	public void SetAcceleration(float fAcceleration)
	{
		NavMeshAgent pAgent = GetNavMeshAgent();
		if (pAgent != null)
		{
			pAgent.acceleration = fAcceleration;
		}
	}

	public float GetAngularSpeed()
	{
		NavMeshAgent pAgent = GetNavMeshAgent();
		return (pAgent != null) ? pAgent.angularSpeed : 0;
	}

	public void SetAngularSpeed(float fSpeed)
	{
		NavMeshAgent pAgent = GetNavMeshAgent();
		if (pAgent != null)
		{
			pAgent.angularSpeed = fSpeed;
		}
	}

	public float GetNavMeshAgentSpeed()
	{
		NavMeshAgent pAgent = GetNavMeshAgent();
		return (pAgent != null) ? pAgent.speed : 0;
	}

	public void SetNavMeshAgentSpeed(float fSpeed)
	{
		NavMeshAgent pAgent = GetNavMeshAgent();
		if (pAgent != null)
		{
			pAgent.speed = fSpeed;
		}
	}

	public bool NavMeshAgentEnable()
	{
		NavMeshAgent pAgent = GetNavMeshAgent();
		return (pAgent != null) && pAgent.enabled;
	}

	public bool NavMeshAgentEnable(bool bEnable)
	{
		NavMeshAgent pAgent = GetNavMeshAgent();
		if (pAgent == null)
		{
			return false;
		}
		pAgent.enabled = bEnable;
		return pAgent.enabled;
	}

	/// <summary>
	/// Tells the agent the unit was moved there by a script, and stops it there.
	/// </summary>
	public void SetNavStopPosition(Vector3 v3Position)
	{
		NavMeshAgent pAgent = GetNavMeshAgent();
		if (pAgent == null || pAgent.enabled == false)
		{
			return;
		}
		pAgent.nextPosition = v3Position;
		pAgent.destination = v3Position;
	}

	public void SetNavStopRotation(Quaternion qRotation)
	{
		NavMeshAgent pAgent = GetNavMeshAgent();
		if (pAgent == null)
		{
			return;
		}
		pAgent.transform.rotation = qRotation;
	}

	/// <summary>
	/// The unit's agent, found on its model when nobody has set it.
	/// </summary>
	private NavMeshAgent GetNavMeshAgent()
	{
		if (pNavMeshAgent == null)
		{
			if (m_pUnit != null && m_pUnit.pVisual != null && m_pUnit.pVisual.pGameObject != null)
			{
				pNavMeshAgent = m_pUnit.pVisual.pGameObject.GetComponentInChildren<NavMeshAgent>();
			}
			else
			{
				pNavMeshAgent = gameObject.GetComponentInChildren<NavMeshAgent>();
			}
		}
		return pNavMeshAgent;
	}
}
