/*
 * Schedules a change to a unit's arrival flag for when its move ends. Each Update call creates a
 * zero-duration CTriggerArrival carrying m_bArrival, timed at the move end time plus m_fDelay.
 */
using UnityEngine;




public class CTriggerDelayExpectArrival : CTrigger
{
    private bool m_bArrival;
    private float m_fDelay;

    /// <summary>
    /// Without fDelay the delay is 0.
    /// </summary>
    public CTriggerDelayExpectArrival(float fStartTime, float fDurationTime, int iIndex, bool bArrival)
        : base(fStartTime, fDurationTime, iIndex)
    {
        m_bArrival = bArrival;
    }

    public CTriggerDelayExpectArrival(float fStartTime, float fDurationTime, int iIndex, bool bArrival, float fDelay)
        : base(fStartTime, fDurationTime, iIndex)
    {
        m_bArrival = bArrival;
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
            // For example, end time 9.0 and delay 1.0 set the flag at 10.0; the end time is read
            // now and is not tracked afterwards.
            pTriggerManager.CreateTrigger(new CTriggerArrival(pUnit.pMove.fEndTime + m_fDelay, 0f, pUnit.iIndex, m_bArrival));
        }
    }
}
