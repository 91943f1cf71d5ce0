/*
 * Scales a monster's walk and run speed by a factor while the trigger lasts. Start stores the
 * extra speed in fAddedSpeed and fAddedRunSpeed and saves the NavMesh agent speed. OnDestroy
 * zeroes the extras and restores that agent speed, and both refresh the current motion speed.
 */
using UnityEngine;

public class CTriggerMonsterAddSpeed : CTrigger 
{
    private float m_fPercent;

    private float m_fSaveNavMeshAgentSpeed;

    public CTriggerMonsterAddSpeed(float fStartTime, float fDurationTime, int iIndex, float fPercent) : base (fStartTime, fDurationTime, iIndex)
    {
        m_fPercent = fPercent;
    }

    public override void Start()
    {
        CUnitManager tUnitManager = (CUnitManager) Manager (CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = tUnitManager.GetUnit (iIndex);				 

        if (unit != null && unit.eUnitType != CUnit.e_UnitType.user)
        {
            // fPercent acts as a multiplier: 1.5 with fSpeedMS 2 gives fAddedSpeed 1.0, and values
            // below 1 make the added speed negative.
            unit.pMonsterInfo.fAddedSpeed = unit.pMonsterInfo.fSpeedMS * (m_fPercent - 1f);
            unit.pMonsterInfo.fAddedRunSpeed = unit.pMonsterInfo.fRunSpeedMS * (m_fPercent - 1f);

            m_fSaveNavMeshAgentSpeed = unit.GetNavMeshAgentSpeed();

            unit.SetMonsterCurrentMotionSpeed(CAnimatorController.e_State.None);
        }
    }

    public override void OnDestroy()
    {
        CUnitManager tUnitManager = (CUnitManager) Manager (CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = tUnitManager.GetUnit (iIndex);

        if (unit != null && unit.eUnitType != CUnit.e_UnitType.user)
        {
            unit.pMonsterInfo.fAddedSpeed = 0f;
            unit.pMonsterInfo.fAddedRunSpeed = 0f;

            unit.SetNavMeshAgentSpeed(m_fSaveNavMeshAgentSpeed);

            unit.SetMonsterCurrentMotionSpeed(CAnimatorController.e_State.None);
        }
    }

    public override void Update()
    {
    }
}
