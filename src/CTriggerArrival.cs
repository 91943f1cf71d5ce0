/*
 * Sets the arrival flag of the unit at iIndex to a fixed value each time Update runs, skipping a
 * missing unit. CTriggerDelayExpectArrival schedules this trigger at a unit's move end time.
 */
using UnityEngine;

public class CTriggerArrival : CTrigger
{
    private bool m_bArrival;

    public CTriggerArrival(float fStartTime, float fDurationTime, int iIndex, bool bArrival)
        : base(fStartTime, fDurationTime, iIndex)
    {
        m_bArrival = bArrival;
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
            pUnit.pMove.bArrival = m_bArrival;
        }
    }
}
