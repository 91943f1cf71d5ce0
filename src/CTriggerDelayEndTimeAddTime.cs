/*
 * Pushes the unit's move end time later by m_fDelay on every Update call, so the delay adds once
 * per call. For example, two calls with delay 0.5 move an end time of 10 to 11.
 */
using UnityEngine;




public class CTriggerDelayEndTimeAddTime : CTrigger
{
    private float m_fDelay;

    public CTriggerDelayEndTimeAddTime(float fStartTime, float fDurationTime, int iIndex, float fDelay)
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
            pUnit.pMove.fEndTime += m_fDelay;
        }
    }
}
