using UnityEngine;

//--------------------------------------------------
// 트리거 : 이동 종료 시간 이후 지연 이동
//--------------------------------------------------
public class CTriggerDelayEndTimeMove : CTrigger
{
	private float m_fDirection;
	private float m_fSpeed;
	private float m_fDelay;
	private float m_fLength;
	Vector3 m_v3StartPosition = Vector3.zero;
	Vector3 m_v3EndPosition = Vector3.zero;
	// 생성자
	public CTriggerDelayEndTimeMove(float fStartTime, float fDurationTime, int iIndex, float fDirection, float fSpeed, float fDelay, float fLength) :
		base(fStartTime, fDurationTime, iIndex)
	{
		m_fDirection = fDirection;
		m_fSpeed = fSpeed;
		m_fDelay = fDelay;
		m_fLength = fLength;
	}

	// 생성자
	public CTriggerDelayEndTimeMove(float fStartTime, float fDurationTime, int iIndex, Vector3 v3StartPosition, Vector3 v3EndPosition, float fDelay, float fLength) :
		base(fStartTime, fDurationTime, iIndex)
	{
		m_v3StartPosition = v3StartPosition;
		m_v3EndPosition = v3EndPosition;
		m_fDelay = fDelay;
		m_fLength = fLength;
	}

	// 생성자
	public CTriggerDelayEndTimeMove(float fStartTime, float fDurationTime, int iIndex, Vector3 v3EndPosition, float fDelay, float fLength) :
		base(fStartTime, fDurationTime, iIndex)
	{
		m_v3EndPosition = v3EndPosition;
		m_fDelay = fDelay;
		m_fLength = fLength;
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

		CUnit pUnit = pUnitManager.GetUnit(iIndex);
		if (pUnit != null)
		{
			CTriggerManager pTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
			if (m_fDirection != 0)
			{
				pTriggerManager.CreateTrigger(new CTriggerMove(
					pUnit.pMove.fEndTime + m_fDelay,
					(pUnit.pMove.fEndTime + m_fDelay + m_fLength),
					pUnit.iIndex,
					m_fDirection,
					m_fSpeed,
					true));
			}
			else if(m_v3StartPosition != Vector3.zero)
			{
				pTriggerManager.CreateTrigger(new CTriggerMove(
					pUnit.pMove.fEndTime + m_fDelay,
					(pUnit.pMove.fEndTime + m_fDelay + m_fLength),
					pUnit.iIndex,
					m_v3StartPosition,
					m_v3EndPosition,
					true));
			}
			else
			{
				pTriggerManager.CreateTrigger(new CTriggerMove(
					pUnit.pMove.fEndTime + m_fDelay,
					(pUnit.pMove.fEndTime + m_fDelay + m_fLength),
					pUnit.iIndex,
					m_v3EndPosition,
					true));
			}
		}
	}
}

//--------------------------------------------------
// 트리거 : 스킵이 가능하도록 설정
//--------------------------------------------------
public class CTriggerPossibleSkip : CTrigger
{
	// 생성자
	public CTriggerPossibleSkip(float fStartTime, float fDurationTime) :
		base(fStartTime, fDurationTime)
	{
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
		CInputManager pInputManager = (CInputManager)Manager(CManager.EManagerID.MI_INPUT_MANAGER);
		pInputManager.bPossibleSkip = true;
	}
}

//--------------------------------------------------
// 트리거 : 타임 스케일 변경
//--------------------------------------------------
public class CTriggerTimeScale : CTrigger
{
	private float m_fTimeScale;

	// 생성자
	public CTriggerTimeScale(float fStartTime, float fDurationTime, float fTimeScale) :
		base(fStartTime, fDurationTime)
	{
		m_fTimeScale = fTimeScale;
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
		Time.timeScale = m_fTimeScale;
	}
}

//--------------------------------------------------
// 트리거 : 애니메이션 초기화
//--------------------------------------------------
public class CTriggerAnimInit : CTrigger
{
	// 생성자
	public CTriggerAnimInit(float fStartTime, float fDurationTime, int iIndex, bool bInit) :
		base(fStartTime, fDurationTime, iIndex)
	{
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
	}
}

//--------------------------------------------------
// 트리거 : 애니메이션 상태 변화
//--------------------------------------------------
public class CTriggerAnimStateChange : CTrigger
{
	private int m_nState;
	private bool m_bSkillMotion;

	// 생성자
	public CTriggerAnimStateChange(float fStartTime, float fDurationTime, int iIndex, int nState, bool bSkillMotion = false) :
		base(fStartTime, fDurationTime, iIndex)
	{
		m_nState = nState;
		m_bSkillMotion = bSkillMotion;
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
		CUnit pUnit = pUnitManager.GetUnit(iIndex);
		if (pUnit != null && pUnit.pAnimatorController != null)
		{
			if (pUnit.pUnitInfo.fHP <= 0)
			{
				return;
			}

			if (m_nState == (int)pUnit.pAnimatorController.GetAnimState())
			{
				return;
			}

			pUnit.SetAnimState(m_nState, m_bSkillMotion);
		}
	}
}
