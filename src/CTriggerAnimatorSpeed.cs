/*
 * Overrides a unit's animation speed for the trigger's lifetime. Start saves the current speed and
 * applies the new one, Update reapplies it each tick, and OnDestroy restores the saved speed.
 */
using UnityEngine;

public class CTriggerAnimatorSpeed : CTrigger
{
    private float m_fSpeed = 0.0f;
    private float m_fOriginSpeed = 0.0f;

    public CTriggerAnimatorSpeed(float fStartTime, float fDurationTime, int iIndex, float fSpeed) : base(fStartTime, fDurationTime, iIndex)
    {
        m_fSpeed = fSpeed;
    }

    public override void Start()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = unitManager.GetUnit(iIndex);
        if (unit == null)
        {
            return;
        }

        m_fOriginSpeed = unit.GetAnimSpeed();
        unit.SetAnimSpeed(m_fSpeed);
    }

    public override void OnDestroy()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = unitManager.GetUnit(iIndex);
        if (unit == null)
        {
            return;
        }

        // A saved speed of 0 is restored as 1 instead. This includes the 0 left over when the unit
        // was missing at Start.
        if (m_fOriginSpeed == 0.0f)
        {
            m_fOriginSpeed = 1.0f;
        }
        unit.SetAnimSpeed(m_fOriginSpeed);
    }

    public override void Update()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = unitManager.GetUnit(iIndex);
        if (unit == null)
        {
            return;
        }
        unit.SetAnimSpeed(m_fSpeed);
    }
}
