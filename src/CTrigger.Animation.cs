/*
 * Defines timeline triggers that each act on one unit or one visual when Update runs: setting a
 * unit's move start or target position, playing, queuing or stopping a named animation, switching
 * a renderer, destroying a visual, or setting whether a visual is used. Each constructor passes a
 * start time, a duration and either an int unit index or a short visual index to CTrigger, and
 * Update reads that index back as iIndex or sVisualIndex. Units are found through
 * CUnitManager.GetUnit and skipped when null. Visual work goes to the CVisualManager obtained
 * under MI_START_INIT. Start and OnDestroy are empty everywhere, so every effect comes from Update
 * and is reapplied on each call.
 */
using UnityEngine;

//--------------------------------------------------
// 트리거 : 도착할 보이스 플레이 (미사용)
//--------------------------------------------------
public class CTriggerDelayExpectArrivalPlaySound : CTrigger
{
	// 생성자
	public CTriggerDelayExpectArrivalPlaySound(float fStartTime, float fDurationTime, int iIndex, string strSoundName) :
		base(fStartTime, fDurationTime, iIndex)
	{
	}

	// 생성자
	public CTriggerDelayExpectArrivalPlaySound(float fStartTime, float fDurationTime, int iIndex, string strSoundName, float fDelay) :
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
// 트리거 : 시작 위치 설정
//--------------------------------------------------
public class CTriggerStartPosition : CTrigger
{
	/// <summary>
	/// The position given to the constructor. Update copies it into the unit's move data, so this
	/// trigger only sets data and never moves the unit itself.
	/// </summary>
	private Vector3 m_v3StartPosition = Vector3.zero;

	// 생성자
	public CTriggerStartPosition(float fStartTime, float fDurationTime, int iIndex, Vector3 v3StartPosition) :
		base(fStartTime, fDurationTime, iIndex)
	{
		m_v3StartPosition = v3StartPosition;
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
		// A unit that is not found under iIndex is skipped without error. Repeated Update calls
		// write the same value again.
		if (pUnit != null)
		{
			pUnit.pMove.v3StartPosition = m_v3StartPosition;
		}
	}
}

//--------------------------------------------------
// 트리거 : 목표 위치 설정
//--------------------------------------------------
public class CTriggerTargetPosition : CTrigger
{
	/// <summary>
	/// The target given to the constructor, copied into the unit's pMove.v3TargetPosition on each
	/// Update in the same way as the start position.
	/// </summary>
	private Vector3 m_v3TargetPosition = Vector3.zero;

	// 생성자
	public CTriggerTargetPosition(float fStartTime, float fDurationTime, int iIndex, Vector3 v3TargetPosition) :
		base(fStartTime, fDurationTime, iIndex)
	{
		m_v3TargetPosition = v3TargetPosition;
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
			pUnit.pMove.v3TargetPosition = m_v3TargetPosition;
		}
	}
}

//--------------------------------------------------
// 트리거 : 애니메이션 시작
//--------------------------------------------------
public class CTriggerAnimationPlay : CTrigger
{
	/// <summary>
	/// The animation name is handed unchanged to CVisualManager; this class does no check on it.
	/// </summary>
	private string m_strAniName = string.Empty;

	// 생성자
	public CTriggerAnimationPlay(float fStartTime, float fDurationTime, int iIndex, string strAniName) :
		base(fStartTime, fDurationTime, iIndex)
	{
		m_strAniName = strAniName;
	}

	// 생성자
	public CTriggerAnimationPlay(float fStartTime, float fDurationTime, short sVisualIndex, string strAniName) :
		base(fStartTime, fDurationTime, sVisualIndex)
	{
		// This overload passes the index to the base's short constructor, and Update reads it back
		// as sVisualIndex to choose the direct-visual branch.
		m_strAniName = strAniName;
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
		// The visual manager is fetched under MI_START_INIT and cast to CVisualManager; every
		// visual trigger in this file obtains it the same way.
		CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

		// A nonzero sVisualIndex plays on that visual directly. Otherwise the animation goes to
		// the visual owned by the unit at iIndex.
		if (sVisualIndex != 0)
		{
			pVisualManager.AnimationPlay(sVisualIndex, m_strAniName);
		}
		else
		{
			CUnit pUnit = pUnitManager.GetUnit(iIndex);
			if (pUnit != null)
			{
				pVisualManager.AnimationPlay(pUnit.sVisualIndex, m_strAniName);
				// Only the unit path records where the unit stood when the animation started, in
				// v3PreAnimationPosition. The direct-visual path leaves no such record.
				pUnit.pMove.v3PreAnimationPosition = pUnit.pMove.vPosition;
			}
		}
	}
}

//--------------------------------------------------
// 트리거 : 애니메이션 종료
//--------------------------------------------------
public class CTriggerAnimationStop : CTrigger
{
	/// <summary>
	/// Unlike the play trigger, the stop trigger keeps its own visual index from an optional
	/// constructor argument that defaults to 0, rather than the base sVisualIndex. With 0 it falls
	/// back to the unit at iIndex.
	/// </summary>
	private short m_sVisualIndex;
	private string m_strAniName = string.Empty;

	// 생성자
	public CTriggerAnimationStop(float fStartTime, float fDurationTime, int iIndex, string strAniName, short sVisualIndex = 0) :
		base(fStartTime, fDurationTime, iIndex)
	{
		m_strAniName = strAniName;
		m_sVisualIndex = sVisualIndex;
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
		CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

		if (m_sVisualIndex != 0)
		{
			pVisualManager.AnimationStop(m_sVisualIndex, m_strAniName);
		}
		else
		{
			CUnit pUnit = pUnitManager.GetUnit(iIndex);
			if (pUnit != null)
			{
				pVisualManager.AnimationStop(pUnit.sVisualIndex, m_strAniName);
			}
		}
	}
}

//--------------------------------------------------
// 트리거 : 애니메이션 재생
//--------------------------------------------------
public class CTriggerAnimationPlayQueued : CTrigger
{
	private string m_strAniName = string.Empty;

	// 생성자
	public CTriggerAnimationPlayQueued(float fStartTime, float fDurationTime, int iIndex, string strAniName) :
		base(fStartTime, fDurationTime, iIndex)
	{
		m_strAniName = strAniName;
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
		CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

		// There is only a unit path here. The animation is queued on the unit's visual, and
		// nothing happens when no unit is found at iIndex.
		CUnit pUnit = pUnitManager.GetUnit(iIndex);
		if (pUnit != null)
		{
			pVisualManager.AnimationPlayQueued(pUnit.sVisualIndex, m_strAniName);
		}
	}
}

//--------------------------------------------------
// 트리거 : 렌더러 설정
//--------------------------------------------------
public class CTriggerRendererEnable : CTrigger
{
	/// <summary>
	/// Passed unchanged to RendererEnable for the visual at sVisualIndex on every Update.
	/// </summary>
	private bool m_bRender;

	// 생성자
	public CTriggerRendererEnable(float fStartTime, float fDurationTime, short sVisualIndex, bool bRender) :
		base(fStartTime, fDurationTime, sVisualIndex)
	{
		m_bRender = bRender;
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
		CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		pVisualManager.RendererEnable(sVisualIndex, m_bRender);
	}
}

//--------------------------------------------------
// 트리거 : 이펙트 삭제(오브젝트 삭제)
//--------------------------------------------------
public class CTriggerDestroyVisual : CTrigger
{
	// 생성자
	public CTriggerDestroyVisual(float fStartTime, float fDurationTime, short sVisualIndex) :
		base(fStartTime, fDurationTime, sVisualIndex)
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
		CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		// The visual is addressed only by sVisualIndex. Any lookup or repeat-call handling is left
		// to CVisualManager.
		pVisualManager.DestroyVisual(sVisualIndex);
	}
}

//--------------------------------------------------
// 트리거 : 이펙트 생성 유무 설정
//--------------------------------------------------
public class CTriggerSetUseVisual : CTrigger
{
	/// <summary>
	/// The flag is forwarded to SetUseVisual for sVisualIndex on each Update.
	/// </summary>
	private bool m_bUse;

	// 생성자
	public CTriggerSetUseVisual(float fStartTime, float fDurationTime, short sVisualIndex, bool bUse) :
		base(fStartTime, fDurationTime, sVisualIndex)
	{
		m_bUse = bUse;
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
		CVisualManager pVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);
		pVisualManager.SetUseVisual(sVisualIndex, m_bUse);
	}
}
