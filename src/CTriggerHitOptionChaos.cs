/*
 * Stuns a unit and, if it can walk, makes it pace back and forth for m_fDurationTime seconds.
 * Start puts users into a Hit state at zero speed, or sets monsters walking or idle. It then
 * queues child triggers for a motion stop and a skull effect, clears pending missiles, and for
 * walkers queues a scripted path with the NavMesh agent disabled, followed by restores of the walk
 * state and rotation. From half a second in, Update keeps reasserting the walk or idle state, and
 * OnDestroy returns the unit to idle.
 */
using UnityEngine;

public class CTriggerHitOptionChaos : CTrigger
{
    private float m_fMotionStartTime;
    /// <summary>
    /// Length of the reaction in seconds, taken from fTime rather than from the base duration; the
    /// default of 1 is always replaced.
    /// </summary>
    private float m_fDurationTime = 1f;

    public CTriggerHitOptionChaos(float fStartTime, float fDurationTime, int iIndex, float fTime) : base(fStartTime, fDurationTime, iIndex)
    {
        m_fDurationTime = fTime;
    }

    public override void Start()
    {
        // Update does nothing until 0.5s after Start.
        m_fMotionStartTime = Time.time + 0.5f;

        CUnitManager tUnitManager = (CUnitManager) Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = tUnitManager.GetUnit(iIndex);
        if (unit == null)
            return;

        bool bWalk = true;

        CMonsterInfo.e_WalkState eWalkState = CMonsterInfo.e_WalkState.walk;

        if(unit.eUnitType == CUnit.e_UnitType.user)
        {
            unit.SetAnimState(CAnimatorController.e_State.Hit);
            unit.SetMoveSpeed(0f);
        }
        else
        {
            // A monster with zero base speed counts as unable to walk: it gets Idle and no path.
            if (unit.pMonsterInfo.fSpeedMS == 0f)
                bWalk = false;

            // The original walk state is captured before walking is forced, so the delayed
            // CTriggerChangeWalkState can restore it.
            eWalkState = unit.pMonsterInfo.eWalkState;

            if (bWalk)
            {
                unit.pMonsterInfo.eWalkState = CMonsterInfo.e_WalkState.walk;
                unit.Walk(true);
            }
            else
                unit.Idle(true);
        }

        CTriggerManager tTriggerManager = (CTriggerManager) Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
        tTriggerManager.CreateTrigger(new CTriggerMotionStop(Time.time, m_fDurationTime, unit.iIndex, false));         // 모션 제어
        tTriggerManager.CreateTrigger(new CTriggerAddStunStar(Time.time, 0f, unit.iIndex, "Prefabs/FX/FX_Skull", m_fDurationTime, string.Empty, 0.6f));    // 별

        CMissileManager tMissileManager = (CMissileManager) Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
        tMissileManager.RemoveMissileBeforeStartDelay(unit);         // 발사 대기중인 미사일 전부 제거
        // The path is three straight moves along x, each preceded by a rotation to face it. With a
        // duration of 2 the offset is 0.5: move to +0.5 over 0.5s, then to -0.5 over 1s from 0.5s,
        // then back to the start over 0.5s from 1.5s. At 2s the NavMesh agent is re-enabled.
        if (bWalk)
        {
            tTriggerManager.CreateTrigger(new CTriggerNavMeshAgentEnable(Time.time, 0f, unit.iIndex, false));
            tTriggerManager.CreateTrigger(new CTriggerNavMeshAgentEnable(Time.time + m_fDurationTime, 0f, unit.iIndex, true));

            // 복귀

            tTriggerManager.CreateTrigger(new CTriggerChangeWalkState(Time.time + m_fDurationTime, 0f, unit.iIndex, eWalkState));
            // Every position is computed from vPosition as read now, so the path is anchored where
            // the unit stood when hit.
            tTriggerManager.CreateTrigger(new CTriggerRotation(Time.time, 0f, unit.iIndex, CDefine.GetRotation2D(unit.pMove.vPosition, unit.pMove.vPosition + new Vector3(m_fDurationTime / 4, 0f, 0f))));
            tTriggerManager.CreateTrigger(new CTriggerMove(Time.time, m_fDurationTime / 4f, unit.iIndex, unit.pMove.vPosition, unit.pMove.vPosition + new Vector3(m_fDurationTime / 4, 0f, 0f), true, 0f));

            tTriggerManager.CreateTrigger(new CTriggerRotation(Time.time + m_fDurationTime / 4f, 0f, unit.iIndex, CDefine.GetRotation2D(unit.pMove.vPosition + new Vector3(m_fDurationTime / 4, 0f, 0f), unit.pMove.vPosition + new Vector3(-m_fDurationTime / 4, 0f, 0f))));
            tTriggerManager.CreateTrigger(new CTriggerMove(Time.time + m_fDurationTime / 4f, m_fDurationTime / 2f, unit.iIndex, unit.pMove.vPosition + new Vector3(m_fDurationTime / 4, 0f, 0f), unit.pMove.vPosition + new Vector3(-m_fDurationTime / 4, 0f, 0f), true, 0f));

            tTriggerManager.CreateTrigger(new CTriggerRotation(Time.time + (m_fDurationTime / 4f) + m_fDurationTime / 2, 0f, unit.iIndex, CDefine.GetRotation2D(unit.pMove.vPosition + new Vector3(-m_fDurationTime / 4, 0f, 0f), unit.pMove.vPosition)));
            tTriggerManager.CreateTrigger(new CTriggerMove(Time.time + (m_fDurationTime / 4f) + m_fDurationTime / 2, m_fDurationTime / 4f, unit.iIndex, unit.pMove.vPosition + new Vector3(-m_fDurationTime / 4, 0f, 0f), unit.pMove.vPosition, true, 0f));

            // vRotation is read during Start, so the final rotation returns the unit to its facing
            // before the hit.
            tTriggerManager.CreateTrigger(new CTriggerRotation(Time.time + m_fDurationTime, 0f, unit.iIndex, unit.pMove.vRotation));
        }
    }

    public override void OnDestroy()
    {
        CUnitManager tUnitManager = (CUnitManager) Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = tUnitManager.GetUnit(iIndex);
        if (unit == null)
            return;

        if(unit.eUnitType == CUnit.e_UnitType.user)
        {
            unit.SetAnimState(CAnimatorController.e_State.Idle);
            unit.SetMoveSpeed(0f);
        }
        else
            unit.Idle(true);
    }

    public override void Update()
    {
        if (Time.time < m_fMotionStartTime)
            return;

        CUnitManager tUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = tUnitManager.GetUnit(iIndex);
        if (unit == null)
            return;

        bool bWalk = true;

        // Users go to Idle with move speed 1 here, undoing the move speed of 0 set in Start.
        if(unit.eUnitType == CUnit.e_UnitType.user)
        {
            unit.SetAnimState(CAnimatorController.e_State.Idle);
            unit.SetMoveSpeed(1f);
        }
        else
        {
            if (unit.pMonsterInfo.fSpeedMS == 0f)
                bWalk = false;

            if (bWalk)
            {
                unit.pMonsterInfo.eWalkState = CMonsterInfo.e_WalkState.walk;
                unit.Walk(true);
            }
            else
                unit.Idle(true);
        }
    }
}
