/*
 * Recomputes the unit's move end time from its current position, its target position and m_fSpeed
 * through the unit manager, then clears the arrival flag.
 */
using UnityEngine;

public class CTriggerEndTime : CTrigger
{
    private float m_fSpeed;

    public CTriggerEndTime(float fStartTime, float fDurationTime, int iIndex, float fSpeed)
        : base(fStartTime, fDurationTime, iIndex)
    {
        m_fSpeed = fSpeed;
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
            // The result replaces the end time outright, which discards any delay added to it
            // earlier.
            pUnit.pMove.fEndTime = pUnitManager.CalcMoveEndTime(pUnit.pMove.vPosition, pUnit.pMove.v3TargetPosition, m_fSpeed);
            pUnit.pMove.bArrival = false;
        }
    }
}
