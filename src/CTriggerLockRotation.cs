/*
 * Keeps a unit facing one way for the trigger's lifetime. Start records the rotation of the unit's
 * animator controller transform, Update writes it back every tick, and nothing is restored on
 * destroy.
 */
using UnityEngine;

public class CTriggerLockRotation : CTrigger
{
    private Quaternion m_qNavStopRotation;
    public CTriggerLockRotation(float fStartTime, float fDurationTime, int iIndex) : base(fStartTime, fDurationTime, iIndex)
    {
    }

    public override void Start()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = unitManager.GetUnit(iIndex);
        if (unit == null)
        {
            return;
        }

        if (unit.pAnimatorController == null)
        {
            return;
        }

        // Update applies this rotation only while the unit and its animator controller still
        // exist.
        m_qNavStopRotation = unit.pAnimatorController.transform.rotation;
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = unitManager.GetUnit(iIndex);
        if (unit == null)
        {
            return;
        }

        if (unit.pAnimatorController == null)
        {
            return;
        }

        unit.pAnimatorController.transform.rotation = m_qNavStopRotation;
    }
}
