/*
 * Switches a unit's navigation mesh agent on or off once at start through the unit's own method; a
 * missing unit is ignored, and the setting is not reverted when the trigger ends.
 */
using UnityEngine;

public class CTriggerNavMeshAgentEnable : CTrigger
{
    private bool m_bEnable = false;

    public CTriggerNavMeshAgentEnable(float fStartTime, float fDurationTime, int iIndex, bool bEnable) : base(fStartTime, fDurationTime, iIndex)
    {
        m_bEnable = bEnable;
    }

    public override void Start()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit pUnit = unitManager.GetUnit(iIndex);
        if (pUnit == null)
        {
            return;
        }

        pUnit.NavMeshAgentEnable(m_bEnable);
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
    }
}
