/*
 * Holds the per-monster state that AI code reads and writes, and the base class for monster
 * skills. CMonsterInfo keeps movement, timing and path data plus the list of running CMonsterSkill
 * objects, with helpers that search that list or remove entries after calling each removed skill's
 * OnDestroy. A skill subclass implements Start and Update; the base class gets its unit, data and
 * active flag from SetData and reaches managers by ID through lstManager. On removal, OnDestroy
 * undoes type-specific visuals, can queue a delay skill and a child skill, and schedules an
 * after-process trigger fLastDelay seconds later. The two walk/run subclasses switch the unit's
 * eWalkState on a timer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/*
	몬스터에 대한 정보를 저장한다.
*/
public class CMonsterInfo : CUnitInfo
{
	/// <summary>
	/// Only walk and run are written by the skill classes and by SetSkillAnimation below.
	/// </summary>
	public enum e_WalkState : int
	{
		walk = 0,
		run,
		swim,
		fly,
		max,
	}

	public enum e_AttackTarget : int
	{
		none = 0,
		player,
		Object,
		anything,
	}

	public enum e_SearchRangeType : int
	{
		none = 0,
		complete
	}

	public enum e_DoPathActionSkill : int
	{
		idle = 0,
		doing,
		end
	}

	/* public 변수 */
	public stCardInfo			sCardInfo;						// 카드 정보
	public float				fSpeedMS;						// 초당 몬스터가 움직이는 m
	public float				fRunSpeedMS;					// 초당 몬스터가 움직이는 m
	public bool					bCreatePosition;				// 초기 생성 위치 설정 여부
	public Vector3				v3CreatePosition;				// 초기 생성 위치.y축 값 반드시 바닥 높이로 합시다
	public Vector3				v3CreateRotation;				// 초기 생성 회전값
	public stMapRegen.e_MoveAI	eMoveAI;						// 이동 경로 기반 이동 방식
	public int					iDoSkillPage;					// 수행중인 스킬 페이지(수행중인 action 번호) 
	public int					iDoPathNo;						// 몬스터가 따라갈 경로 계산용
	public int					iPrevDoPathNo;					// 이전 경로
	public float				fDoAICheckTime;					// AI가 수행한 최종 검사 시간
	public float				fDoAttackTime;					// 공격한 시간
	public float				fDoFollowTime;					// 플레이어 추격 시간
	public float				fDoRoamingIdleTime;				// 배회중 Idle 타임

	public float				fDoPathActionTime;				// Path 계산간 몬스터 Skill에 의해서 멈춰서 있는 시간
	public e_DoPathActionSkill	eDoPathActionSkill;				// Path 계산간 몬스터 Skill에 의해서 멈춰여 방향을 정하지 못하고 있는 상태

	public float				fDoReTargetTime;				// 마지막으로 타겟팅한 시간
	public float				fDoPathactionAICheckTime;		// Path AI가 수행한 최종 검사 시간
	public bool					bPathMoveCompleate;				// Path가 완료되서 false로 된다	
	public int					iFollowTargetIndex;				// 따라갈 타겟 인덱스
	public Vector3				v3PrevDestination;				// 이전 행동의 목표 좌표
	public Vector3				v3Destination;					// 현재 행동의 목표 좌표
	public e_WalkState			eWalkState;						// 걷기/뛰기/수영/비행 상태
	public float				fSwimHeight;					// 수영시의 몬스터 높이

	/// <summary>
	/// SetMoveAI stores the caller's list itself, so later changes to that list show here too; the
	/// initial empty list stays when SetMoveAI gets null or an empty list.
	/// </summary>
	public List<stMapRegen>		lstMapRegen = new List<stMapRegen>();	// 몬스터 Path 계산을 위해 사용하는 이동 경로

	public e_SearchRangeType	eSearchRangeType;				// 시야각 표시용
	public float				fAddedSpeed;					// 추가되는 걷기 속도
	public float				fAddedRunSpeed;					// 추가되는 뛰기 속도
	public e_AttackTarget		eAttackTarget;					// 타겟 종류
	public stAddSkillMotionSpeed sAddSkillMotionSpeed;			// 몬스터 스킬동작 속도 변경에 필요한 정보
	public string				strRegenIndex = string.Empty;	// 시스템에서 사용

	/* 몬스터 자폭 체크 */
	public bool					bSelfDestruct;					// 몬스터 자폭
	public bool					bSelfDestructCount;				// 몬스터 카운트 자폭

	public int[]				arriHittedCount = new int[3];
	public bool[]				arrbHitted = new bool[3];

	public List<CMonsterSkill> lstMonsterSkill = new List<CMonsterSkill>();
	/// <summary>
	/// ClearDontMoveSkill adds the sMonsterSkill.iIndex of every skill it removes here; nothing in
	/// this class reads or clears it.
	/// </summary>
	public List<int> lstMonsterSkillBackup = new List<int>();

	/* Cycle 스킬들을 관리하기 위한 변수 */
	public List<float> lstDoActiveSkillCycle = new List<float>(); // Cycle 수행한 간격

	/* Time 스킬을 사용했는지 판단하기 위한 변수 */
	public List<bool> lstDoTimeSkill = new List<bool>();

	/* HP 스킬을 사용했는지 판단하기 위한 변수 */
	public List<bool> lstDoHPSkill = new List<bool>();

	// 한대 맞고 나서 넉빽되면서 날라갈 방향
	public Vector3				v3AttackDirection = Vector3.zero;
	/* pull 스킬을 한번만 사용하기 위한 변수 */
	public bool					bPullPosition;

	/* 몬스터 스킬 목록을 지운다. */
	public void ClearMonsterSkill()
	{
		CMonsterSkill pSkill = null;

		// i advances only past null entries; after a RemoveAt the next skill has shifted into slot
		// i, so it is checked without being skipped.
		for( int i=0;i<lstMonsterSkill.Count;)
		{
			pSkill = lstMonsterSkill[i];

			if( pSkill != null )
			{
				pSkill.OnDestroy();

				lstMonsterSkill.RemoveAt(i);

				pSkill = null;
				continue;
			}

			++i;
		}

		// Null entries survive the loop above, and this drops them so the list ends empty.
		lstMonsterSkill.Clear();
	}

	/* 몬스터 패시브 스킬을 전부 지운다. */
	public void ClearPassiveMonsterSkill()
	{
		CMonsterSkill pSkill = null;

		for( int i=0;i<lstMonsterSkill.Count;)
		{
			pSkill = lstMonsterSkill[i];

			// Null entries and active skills stay; only passive ones are destroyed and removed,
			// with the same in-place index walk as ClearMonsterSkill.
			if( pSkill != null && pSkill.bActiveSkill == false )
			{
				pSkill.OnDestroy();

				lstMonsterSkill.RemoveAt(i);

				pSkill = null;
				continue;
			}

			++i;
		}
	}

	/* Type에 해당되는 몬스터 스킬을 삭제한다. */
	public void RemoveMonsterSkill(stMonsterSkill.e_Type eType)
	{
		CMonsterSkill pSkill = null;

		for( int i=0;i<lstMonsterSkill.Count;)
		{
			pSkill = lstMonsterSkill[i];

			// Every skill of the given type is removed, not just the first one.
			if( pSkill != null && pSkill.sMonsterSkill.eType == eType )
			{
				pSkill.OnDestroy();

				lstMonsterSkill.RemoveAt(i);

				pSkill = null;
				continue;
			}

			++i;
		}		

	}

	/* Move AI를 설정한다. */
	public void SetMoveAI( List<stMapRegen> _lstMapRegen )
	{
		if( _lstMapRegen == null )
			return;

		if( _lstMapRegen.Count == 0 )
			return;

		// The move mode comes from the first route entry only; eMoveAI on the other entries is not
		// read here.
		eMoveAI = _lstMapRegen[0].eMoveAI;
		lstMapRegen = _lstMapRegen;
	}

	/* Path 방식으로 이동을 끝냈는지 체크한다. */
	public bool PathTypeMoveComplate()
	{
		// True only in path mode once bPathMoveCompleate is set; in any other mode the flag alone
		// gives false.
		return (eMoveAI == stMapRegen.e_MoveAI.path && bPathMoveCompleate == true);
	}

	/* 플레이어에게 이동이 가능한 상태인지 체크한다. */
	public bool IsGoTargetUser()
	{
		if( PathTypeMoveComplate() == true )
			return true;

		// moveDown lets the monster head for the player at any time, while path mode must finish
		// its route first; every other mode gives false.
		if( eMoveAI == stMapRegen.e_MoveAI.moveDown )
			return true;

		return false;
	}

	/* 이미 몬스터 스킬 인덱스가 들어있는지 체크한다. */
	public CMonsterSkill GetHaveMonsterSkill( int iIndex )
	{
		CMonsterSkill pMonsterSkill = null;

		for( int i=0;i<lstMonsterSkill.Count;++i )
		{
			pMonsterSkill = lstMonsterSkill[i];

			// Matches the index passed to SetData (the iIndex property), not sMonsterSkill.iIndex,
			// which ClearDontMoveSkill records; the first match wins.
			if( pMonsterSkill != null && pMonsterSkill.iIndex == iIndex )
				return pMonsterSkill;
		}

		return null;
	}

	/* 이미 몬스터 스킬 Type이 들어있는지 체크한다. */
	public CMonsterSkill GetHaveMonsterSkill( stMonsterSkill.e_Type eType )
	{
		CMonsterSkill pMonsterSkill = null;

		for( int i=0;i<lstMonsterSkill.Count;++i )
		{
			pMonsterSkill = lstMonsterSkill[i];

			// Returns the first skill of that type; StartProcessLinkRange uses this with
			// linkImmune to leave a monster out of linking.
			if( pMonsterSkill != null && pMonsterSkill.sMonsterSkill.eType == eType )
				return pMonsterSkill;
		}

		return null;
	}

	/* 움직이지 않고 공격하거나 스킬을 수행하는 스킬이 이미 존재하는지 체크한다. */
	public bool ExistsDontMoveSkill()
	{
		CMonsterSkill pMonsterSkill = null;

		for( int i=0;i<lstMonsterSkill.Count;++i )
		{
			pMonsterSkill = lstMonsterSkill[i];

			// stMonsterSkill.IsDontMoveSkill decides which types count; one match is enough.
			if( pMonsterSkill != null && stMonsterSkill.IsDontMoveSkill(pMonsterSkill.sMonsterSkill.eType))
				return true;
		}

		return false;
	}

	/* 움직이지 않고 공격하거나 스킬을 수행하는 스킬을 지운다. */
	public void ClearDontMoveSkill()
	{
		CMonsterSkill pMonsterSkill = null;

		for( int i=0;i<lstMonsterSkill.Count;)
		{
			pMonsterSkill = lstMonsterSkill[i];

			if( pMonsterSkill != null && stMonsterSkill.IsDontMoveSkill(pMonsterSkill.sMonsterSkill.eType))
			{
				// Recorded before OnDestroy, so the data index of each removed skill is kept in
				// lstMonsterSkillBackup.
				this.lstMonsterSkillBackup.Add(pMonsterSkill.sMonsterSkill.iIndex);

				pMonsterSkill.OnDestroy();
				
				lstMonsterSkill.RemoveAt(i);
				
				pMonsterSkill = null;
				continue;
			}

			++i;
		}		

	}

	/* 코너에서 몹이 끼일 경우 체크용 */
	public bool CheckActiveMonsterCornerSkill()
	{
		CMonsterSkill pMonsterSkill = null;

		for( int i=0;i<lstMonsterSkill.Count;++i )
		{
			pMonsterSkill = lstMonsterSkill[i];

			// Only the first non-null active skill decides: move or superArmor gives false, any
			// other type true, and no active skill gives false. For example [passive, active move,
			// active delay] returns false, because the delay skill is never reached.
			if( pMonsterSkill != null && pMonsterSkill.bActiveSkill == true )
			{
				bool bReturn = true;

				switch(pMonsterSkill.sMonsterSkill.eType)
				{
				case stMonsterSkill.e_Type.move:
				case stMonsterSkill.e_Type.superArmor:
					bReturn = false;
					break;
				}

				return bReturn;
			}
		}

		return false;
	}
}

/* 몬스터 스킬 동작 속도 변경용 구조체 */
public struct stAddSkillMotionSpeed
{
	/* 동작 속도 변경에 사용할지 체크 */
	public bool bProcess;
	/* 속도를 변경할 애니메이션 */
	public CAnimatorController.e_State eState;
	/* 속도를 변경할 애니메이션의 애니메이션 인덱스 */
	public float fSubState;
	/* 속도 변경 배수 */
	public float fSpeed;

	/// <summary>
	/// A zero fSpeed tells LaunchMissile not to scale missile delays; OnDestroy calls this so a
	/// finished skill's motion speed does not carry over.
	/// </summary>
	public void Clear()
	{
		bProcess = false;
		eState = CAnimatorController.e_State.None;
		fSubState = 0.0f;
		fSpeed = 0.0f;
	}
}

/* 몬스터 스킬 수행용 객체 */
public abstract class CMonsterSkill
{
	/// <summary>
	/// Set on the skills that StartProcessSuperArmor creates.
	/// </summary>
	public bool bStartProcessSuperArmor;

	/* 상속자가 구현 가능한 함수 */

	/* 몬스터 스킬 수행용 */
	abstract public void Start();
	abstract public void Update();

	/* 몬스터 스킬 제거시 */
	public void OnDestroy()
	{
		// While the game's managers are being torn down, the skill is only marked destroyed and
		// none of the visual, trigger or follow-up work below runs.
		if( CSingletonMono<CGamePlay>.Instance.GetOnDestroyManager() == true )
		{
			// 매니져가 파괴중입니다
			m_bDestroyed = true;
			return;
		}

		CTriggerManager 	pTriggerManager 	= (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);

		switch(m_sMonsterSkill.eType)
		{
		case stMonsterSkill.e_Type.delay:
			{
				// Ending a delay skill clears bAttacked, which SetSkillAnimation sets for melee
				// motions.
				m_pUnit.pUnitInfo.bAttacked = false;
			}
			break;

		case stMonsterSkill.e_Type.whiteTarget:
		case stMonsterSkill.e_Type.redTarget:
		case stMonsterSkill.e_Type.clearQuestTarget:
		case stMonsterSkill.e_Type.questTarget:
			{
				CVisualManager 		pVisualManager		= (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
				
				// Target-marking skills change the unit's shader; removing one restores it.
				pVisualManager.RestoreShader(m_pUnit.sVisualIndex);
			}
			break;

		case stMonsterSkill.e_Type.unbeatableMarkOn:
			{
				CMonsterSkillUnbeatAbleMarkOn pMarkOn = (CMonsterSkillUnbeatAbleMarkOn)this;

				// A zero visual index means there is no mark effect to fade out.
				if( pMarkOn != null && pMarkOn.sVisualIndexEffect != 0 )
					pTriggerManager.CreateTrigger( new CTriggerScaleFade( Time.time, 1, pMarkOn.sVisualIndexEffect ) );
			}
			break;

		case stMonsterSkill.e_Type.unbeatableKey:
			{
				CMonsterSkillUnbeatAbleKey 	pKey = (CMonsterSkillUnbeatAbleKey)this;
				
				if( pKey != null && pKey.sVisualIndexEffect != 0 )
				{
					CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
					pVisualManager.SetUseVisual(pKey.sVisualIndexEffect, false );
				}
			}
			break;


		// Every after-effect visual on the unit is hidden, and CTriggerAfterEffect triggers for
		// this unit are removed.
		case stMonsterSkill.e_Type.afterEffectOn:
			{
				for( int i = 0; i < m_pUnit.lstAfterEffect.Count; ++i )
				{
					CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
					pVisualManager.SetUseVisual(m_pUnit.lstAfterEffect[i].pVisual.sVisualIndex, false );

					pTriggerManager.RemoveTrigger( m_pUnit.iIndex, typeof(CTriggerAfterEffect) );
				}
			}
			break;
		}

		// Reset on every removal, so the motion speed set in SetSkillAnimation and the weapon
		// collision skill index do not outlive this skill.
		m_pUnit.pMonsterInfo.sAddSkillMotionSpeed.Clear();

		m_pUnit.SetCollisionSkillIndex( CCollisionProcess.e_CollisionPart.WEAPON, 0 );

		// A nonzero fLastDelay becomes a delay skill on the unit, and the child skill is queued
		// for when that delay ends: fLastDelay 1.5 at Time.time 10 starts the child at 11.5. With
		// no delay the child is queued for now.
		if( m_sMonsterSkill.fLastDelay != 0.0f )
		{
			CAIManager			pAIManager			= (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);
			CMonsterSkillDelay 	pSkillDalay 		= (CMonsterSkillDelay)pAIManager.CreateMonsterSkill( m_pUnit, stMonsterSkill.e_Type.delay, true );

			if( pSkillDalay != null )
				pSkillDalay.SetDelay( m_sMonsterSkill.fLastDelay );

			if( m_sMonsterSkill.iChild != 0 )
			{
				float fDelayTime = Time.time + m_sMonsterSkill.fLastDelay;

				pTriggerManager.CreateTrigger( new CTriggerCreateMonsterSkill( fDelayTime, 0.0f, m_pUnit.iIndex, m_sMonsterSkill.iChild, true, true ) );
			}
		}
		else
		{
			if( m_sMonsterSkill.iChild != 0 )
			{
				pTriggerManager.CreateTrigger( new CTriggerCreateMonsterSkill( Time.time, 0.0f, m_pUnit.iIndex, m_sMonsterSkill.iChild, true, true ) );
			}
		}

		// 삭제 딜레이를 스킬에 넣다 보니.... 그것에 대응 하기 위해서 딜레이 만큼 삭제를 늦춘다. 여기서 삭제!!!!!
		pTriggerManager.CreateTrigger( new CTriggerMonsterSkillAfterProcess( Time.time + m_sMonsterSkill.fLastDelay, 0.0f, m_pUnit.iIndex, m_sMonsterSkill.iIndex ) );


		// Set after the after-process trigger has been queued; that trigger fires at Time.time +
		// fLastDelay, which is now when there is no delay.
		m_bDestroyed = true;
	}

	/* 스킬 수행용 */
	public void Init()
	{
	}

	/* Missile 발사 */
	protected List<int> LaunchMissile( Vector3 v3Target )
	{
		// No missile list means no launch and a null result, while an empty list gives an empty
		// result.
		if( m_sMonsterSkill.lstMissileIndex == null )
			return null;

		List<int> lstMissileIndex = new List<int>();
		lstMissileIndex.AddRange( m_sMonsterSkill.lstMissileIndex );

		// A nonzero btMissileCount keeps that many entries by dropping random ones: five indices
		// with a count of 2 remove three. When the count is at least the list size, nothing is
		// removed.
		if( m_sMonsterSkill.btMissileCount != 0 )
		{
			// 발사 수 보다 많으면 모자른 만큼 삭제한다.
			for( int i = 0; i < m_sMonsterSkill.lstMissileIndex.Count - m_sMonsterSkill.btMissileCount; ++i )
				lstMissileIndex.RemoveAt( CSingleton<CRandomTable>.Instance.GetRandom( 56 + i, 0, lstMissileIndex.Count ) );
		}

		CMissileManager pMissileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);

		for( int i = 0; i < lstMissileIndex.Count; ++i )
		{
			stMissileInfo sMissileInfo = pMissileManager.GetMissileInfo( lstMissileIndex[i] );
			// An index with no loaded info (iIndex 0) is skipped but still stays in the returned
			// list.
			if( sMissileInfo.iIndex == 0 )
				continue;

			string strBip 			= sMissileInfo.strStartBipPosition;
			float  fDelay			= sMissileInfo.fFirstDelayTime;
			Vector3	v3StartPosition	= sMissileInfo.v3StartPosition;
			string strLaunchSound 	= sMissileInfo.strLaunchSound;

			for( byte b = 0; b < sMissileInfo.btCount; ++b )
			{
				// Shots of one missile are staggered: a first delay of 0.2 and a step of 0.1
				// launch shot b=2 after 0.4 seconds; a nonzero skill motion speed divides this, so
				// speed 2 makes it 0.2.
				float fMissileDiffDelay = fDelay + b * sMissileInfo.fDiffDelayTime;

				if( m_pUnit.pMonsterInfo.sAddSkillMotionSpeed.bProcess = true && m_pUnit.pMonsterInfo.sAddSkillMotionSpeed.fSpeed != 0.0f )
					fMissileDiffDelay /= m_pUnit.pMonsterInfo.sAddSkillMotionSpeed.fSpeed;

				// Shots fan out on alternating sides of the aim: b = 0, 1, 2, 3, 4 give
				// multipliers 0, 1, -1, 2, -2 of v3Interval.
				int iDirection = b;

				if( b % 2 == 0 )
				{
					iDirection = -(iDirection / 2);
				}
				else
				{
					iDirection = (iDirection / 2) + 1;
				}

				Vector3 v3VariationDirection = sMissileInfo.v3Interval;
				v3VariationDirection *= iDirection;

				pMissileManager.CreateMissile( m_pUnit, v3Target, lstMissileIndex[i], strLaunchSound, sMonsterSkill.iIndex, 
					Time.time + fMissileDiffDelay, strBip, v3StartPosition, Vector3.zero, CUnit.e_UnitType.user, v3VariationDirection );

				// Only the first shot of each missile index plays the launch sound.
				strLaunchSound = string.Empty;
			}
		}

		return lstMissileIndex;
	}

	/* Monster Skill에서만 사용하는 Animation Set */
	public void SetSkillAnimation()
	{
		// With no animation name, the unit's animation and motion speed stay as they are.
		if( m_sMonsterSkill.strAnimation == null || m_sMonsterSkill.strAnimation == string.Empty )
			return;

		CVisualControl pVisualControl = (CVisualControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);

		CAnimatorController.e_State eState = pVisualControl.GetAnimAtString( m_sMonsterSkill.strAnimation );

		// Melee motions mark the unit as attacking and clear its hit flag for the new swing.
		if( CAnimatorController.AttackMeleeMotion(eState) )
		{
			m_pUnit.pUnitInfo.bAttacked = true;
			m_pUnit.pUnitInfo.bHitted = false;
		}

		m_pUnit.SetAnimState( (int)eState, true );

		// Walk and run animations also set eWalkState and start the unit moving.
		if( eState == CAnimatorController.e_State.Walk )
		{
			m_pUnit.pMonsterInfo.eWalkState = CMonsterInfo.e_WalkState.walk;
			m_pUnit.Walk(true);
		}
		else if( eState == CAnimatorController.e_State.Run )
		{
			m_pUnit.pMonsterInfo.eWalkState = CMonsterInfo.e_WalkState.run;
			m_pUnit.Walk(true);
		}



		bool bNumericString = System.Text.RegularExpressions.Regex.IsMatch( m_sMonsterSkill.strAnimation, "[0-9]" );
		float fSubState = 0.0f;

		// The last character is read as a 1-based sub-state number, so a name ending in 3 gives
		// sub-state 2.
		if( bNumericString ) // 숫자가 포함
		{
			fSubState = float.Parse( m_sMonsterSkill.strAnimation.Substring( m_sMonsterSkill.strAnimation.Length - 1, 1 ) ) - 1;

			m_pUnit.SetAnimSubState(fSubState);
		}


		// Stored so LaunchMissile can scale missile delays; OnDestroy clears it again.
		if( m_sMonsterSkill.fMotionSpeed != 0.0f )
		{
			m_pUnit.pMonsterInfo.sAddSkillMotionSpeed.bProcess	= true;
			m_pUnit.pMonsterInfo.sAddSkillMotionSpeed.eState	= eState;
			m_pUnit.pMonsterInfo.sAddSkillMotionSpeed.fSubState = fSubState;
			m_pUnit.pMonsterInfo.sAddSkillMotionSpeed.fSpeed	= m_sMonsterSkill.fMotionSpeed;
		}
	}



	/* 실제 매니저 반환 */
	public CManager Manager( CManager.EManagerID eManagerID  )
	{
		// Null when lstManager was never set, and also for an ID past the end of the list, so each
		// method here that reaches a manager needs lstManager set first.
		if( m_lstManager == null )
			return null;

		if( (int)eManagerID < m_lstManager.Count )
			return m_lstManager[(int)eManagerID];

		return null;
	}

	/* 실제 기본 정보를 등록한다. */
	public void SetData( CUnit pUnit, int iIndex, stMonsterSkill sMonsterSkill, bool bActive )
	{
		// Stores the unit, index, data and active flag that the other methods read; OnDestroy,
		// LaunchMissile and the rest dereference m_pUnit, so this must run before them.
		m_pUnit 		= pUnit;
		m_iIndex 		= iIndex;
		m_sMonsterSkill = sMonsterSkill;
		m_bActiveSkill 	= bActive;
	}

	/* 슈퍼아머 처리 */
	public void StartProcessSuperArmor()
	{
		// btSuperArmor picks a set of protective skills: each value from 1 to 5 adds a superArmor
		// skill, with optionImmune (2), stunOptionImmune (3), unbeatableOn plus unbeatableMarkOn
		// (4) or skillImuneOptionImmune (5) on top; any other value adds nothing.
		switch( m_sMonsterSkill.btSuperArmor )
		{
		case 1:
			{
				CAIManager					pAIManager			= (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);

				CMonsterSkill				pSkill				= pAIManager.CreateMonsterSkill( m_pUnit, stMonsterSkill.e_Type.superArmor, true );
				if( pSkill != null ) pSkill.bStartProcessSuperArmor = true;
			}
			break;

		case 2:
			{
				CAIManager					pAIManager			= (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);

				CMonsterSkill				pSkill				= pAIManager.CreateMonsterSkill( m_pUnit, stMonsterSkill.e_Type.superArmor, true );
				if( pSkill != null ) pSkill.bStartProcessSuperArmor = true;

				pSkill				= pAIManager.CreateMonsterSkill( m_pUnit, stMonsterSkill.e_Type.optionImmune, true );
				if( pSkill != null ) pSkill.bStartProcessSuperArmor = true;
			}
			break;

		case 3:
			{
				CAIManager					pAIManager			= (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);

				CMonsterSkill				pSkill				= pAIManager.CreateMonsterSkill( m_pUnit, stMonsterSkill.e_Type.superArmor, true );
				if( pSkill != null ) pSkill.bStartProcessSuperArmor = true;

				pSkill				= pAIManager.CreateMonsterSkill( m_pUnit, stMonsterSkill.e_Type.stunOptionImmune, true );
				if( pSkill != null ) pSkill.bStartProcessSuperArmor = true;
			}
			break;

		case 4:
			{
				CAIManager					pAIManager			= (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);

				CMonsterSkill				pSkill				= pAIManager.CreateMonsterSkill( m_pUnit, stMonsterSkill.e_Type.superArmor, true );
				if( pSkill != null ) pSkill.bStartProcessSuperArmor = true;

				pSkill				= pAIManager.CreateMonsterSkill( m_pUnit, stMonsterSkill.e_Type.unbeatableOn, true );
				if( pSkill != null ) pSkill.bStartProcessSuperArmor = true;

				pSkill				= pAIManager.CreateMonsterSkill( m_pUnit, stMonsterSkill.e_Type.unbeatableMarkOn, true );
				if( pSkill != null ) pSkill.bStartProcessSuperArmor = true;
			}
			break;

		case 5:
			{
				CAIManager					pAIManager			= (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);

				CMonsterSkill				pSkill				= pAIManager.CreateMonsterSkill( m_pUnit, stMonsterSkill.e_Type.superArmor, true );
				if( pSkill != null ) pSkill.bStartProcessSuperArmor = true;

				pSkill				= pAIManager.CreateMonsterSkill( m_pUnit, stMonsterSkill.e_Type.skillImuneOptionImmune, true );
				if( pSkill != null ) pSkill.bStartProcessSuperArmor = true;
			}
			break;

		}


	}

	/* 연계스킬 작동을 시작한다. */
	public void StartProcessLinkRange()
	{
		// A zero link range turns linking off.
		if( m_sMonsterSkill.fLinkRange == 0.0f )
			return;

		CAIManager			pAIManager			= (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);
		CUnitManager		pUnitManager		= (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CTriggerManager		pTriggerManager		= (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);

		CUnit				pMonster			= null;

		// 주변에 있는 몬스터를 찾는다.
		for( int i = 0; i < pUnitManager.lstUnit.Count; ++i )
		{
			pMonster		= pUnitManager.lstUnit[i];

			// Null units, units with no info, dead or motion-stopped units, users, the casting
			// unit itself and monsters holding a linkImmune skill are left out.
			if( pMonster == null )
				continue;

			if( pMonster.pUnitInfo == null )
				continue;

			if( pMonster.pUnitInfo.bDied == true )
				continue;

			if( pMonster.pUnitInfo.bMotionStop == true )
				continue;

			if( pMonster.eUnitType == CUnit.e_UnitType.user )
				continue;

			if( pMonster.iIndex == m_pUnit.iIndex )
				continue;

			if( pMonster.pMonsterInfo.GetHaveMonsterSkill( stMonsterSkill.e_Type.linkImmune ) != null )
				continue;

			// fLinkRange acts as a diameter: with 10, monsters up to 5 away by 2D distance are
			// linked.
			if( CDefine.GetDistance2D( m_pUnit.pMove.vPosition, pMonster.pMove.vPosition ) <= m_sMonsterSkill.fLinkRange * 0.5f )
			{
				// With a link delay the neighbour is made idle and the same skill index is queued
				// for it after the delay; without one it gets the skill at once.
				if( m_sMonsterSkill.fLinkDelay != 0.0f )
				{
					pMonster.Idle(true);

					pTriggerManager.CreateTrigger( new CTriggerCreateMonsterSkill( Time.time + m_sMonsterSkill.fLinkDelay, 0, pMonster.iIndex, m_sMonsterSkill.iIndex, true, false) );
				}
				else
				{
					pAIManager.CreateMonsterSkill( pMonster, m_sMonsterSkill.iIndex, true, false );
				}
			}
		}

	}

	/* Protected 변수 */
	protected stMonsterSkill	m_sMonsterSkill;
	protected int				m_iIndex;
	protected List<CManager>	m_lstManager;
	protected CUnit				m_pUnit;
	protected bool				m_bActiveSkill;
	protected bool				m_bStartProcessSuperArmor;
	/// <summary>
	/// Set by OnDestroy, also on its early return during manager teardown.
	/// </summary>
	protected bool				m_bDestroyed;

	/* 프로퍼티 */
	public List<CManager> lstManager
	{
		get { return m_lstManager; }
		set { m_lstManager = value; }
	}

	public int iIndex
	{
		get { return m_iIndex; }
	}

	public stMonsterSkill sMonsterSkill
	{
		get { return m_sMonsterSkill; }
	}

	public bool bActiveSkill
	{
		get { return m_bActiveSkill; }
	}

	public bool bDestroyed
	{
		get { return m_bDestroyed; }
	}
}

/* 몬스터 스킬 걷기/ 뛰기 스킬 */
public class CMonsterSkillWalkRunChange : CMonsterSkill
{
	/// <summary>
	/// Seconds since the last switch, built from Time.deltaTime.
	/// </summary>
	float 						m_fDoChangeTime;
	/// <summary>
	/// Starts as walk, the enum's zero value, so the first switch always sets the unit to run
	/// whatever its state was.
	/// </summary>
	CMonsterInfo.e_WalkState	m_eWalkState;

	public override void Start()
	{
	}

	public override void Update()
	{
		m_fDoChangeTime += Time.deltaTime;

		// Once more than fTime seconds have passed, the timer restarts at zero and the state
		// flips; with fTime 3 the unit switches about every three seconds.
		if( m_fDoChangeTime > m_sMonsterSkill.fTime )
		{
			m_fDoChangeTime = 0;

			switch( m_eWalkState )
			{
			case CMonsterInfo.e_WalkState.walk:
				m_pUnit.pMonsterInfo.eWalkState = m_eWalkState = CMonsterInfo.e_WalkState.run;
				break;

			case CMonsterInfo.e_WalkState.run:
				m_pUnit.pMonsterInfo.eWalkState = m_eWalkState = CMonsterInfo.e_WalkState.walk;
				break;
			}

		}

	}
}

/* 몬스터 스킬 걷기/ 뛰기 랜덤 변경 스킬 */
public class CMonsterSkillWalkRunChangeRandom : CMonsterSkill
{
	float 						m_fDoChangeTime;
	CMonsterInfo.e_WalkState	m_eWalkState;

	public override void Start()
	{
	}

	public override void Update()
	{
		m_fDoChangeTime += Time.deltaTime;

		if( m_fDoChangeTime > m_sMonsterSkill.fTime )
		{
			m_fDoChangeTime = 0;

			// The drawn number is cast straight to e_WalkState and written to both the unit and
			// this skill, so the new state does not depend on the current one.
			m_pUnit.pMonsterInfo.eWalkState = m_eWalkState = (CMonsterInfo.e_WalkState)CSingleton<CRandomTable>.Instance.GetRandom( 47, 0, 2 );
		}

	}
}
