/*
 * Changes the user unit's added move speed for the trigger's lifetime. Start stores the value and
 * sets the animation speed to it, and Update keeps setting that animation speed. OnDestroy zeroes
 * the added speed and calls the unit's motion-speed setter. Non-user units are ignored in every
 * step.
 */
using UnityEngine;

public class CTriggerUserSlow : CTrigger
{
    private float m_fAddMoveSpeed = 0.0f;

    public CTriggerUserSlow(float fStartTime, float fDurationTime, int iIndex, float fAddMoveSpeed) : base(fStartTime, fDurationTime, iIndex)
    {
        m_fAddMoveSpeed = fAddMoveSpeed;
    }

    public override void Start()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = unitManager.GetUnit(iIndex);
        if (unit == null)
        {
            return;
        }

        if (unit.eUnitType != CUnit.e_UnitType.user)
        {
            return;
        }

        unit.pPlayerInfo.fAddMoveSpeed = m_fAddMoveSpeed;
        
        unit.SetAnimSpeed(m_fAddMoveSpeed);
    }

    public override void OnDestroy()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = unitManager.GetUnit(iIndex);
        if (unit == null)
        {
            return;
        }

        if (unit.eUnitType != CUnit.e_UnitType.user)
        {
            return;
        }

        unit.pPlayerInfo.fAddMoveSpeed = 0.0f;
        // The animation speed is not restored directly here; that is left to
        // SetUserCurrentMotionSpeed, called with state None after the added speed is zeroed.
        unit.SetUserCurrentMotionSpeed(CAnimatorController.e_State.None);
    }

    public override void Update()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = unitManager.GetUnit(iIndex);
        if (unit == null)
        {
            return;
        }

        if (unit.eUnitType != CUnit.e_UnitType.user)
        {
            return;
        }

        unit.SetAnimSpeed(m_fAddMoveSpeed);
    }
}
