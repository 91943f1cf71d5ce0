/*
 * Schedules a stop for when a unit's move ends: each Update call creates a zero-duration
 * CTriggerStop at the unit's move end time plus m_fDelay.
 */
using UnityEngine;

public class CTriggerDelayEndTimeStop : CTrigger
{
    private float m_fDelay;

    /// <summary>
    /// This overload leaves m_fDelay at 0, so the stop lands exactly on the end time.
    /// </summary>
    public CTriggerDelayEndTimeStop(float fStartTime, float fDurationTime, int iIndex) 
        : base(fStartTime, fDurationTime, iIndex)
    {
    }

    public CTriggerDelayEndTimeStop(float fStartTime, float fDurationTime, int iIndex, float fDelay)
        : base(fStartTime, fDurationTime, iIndex)
    {
        m_fDelay = fDelay;
    }

    public override void Start()
    {
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
        CUnitManager pUnitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;

        CUnit pUnit = pUnitManager.GetUnit(iIndex);
        if (pUnit != null)
        {
            CTriggerManager pTriggerManager = Manager(CManager.EManagerID.MI_TRIGGER_MANAGER) as CTriggerManager;
            // For example, end time 6.0 and delay 0.2 stop the unit at 6.2, using the end time
            // read on this call.
            pTriggerManager.CreateTrigger(new CTriggerStop(pUnit.pMove.fEndTime + m_fDelay, 0f, pUnit.iIndex));
        }
    }
}
