/*
 * Applies a fixed amount of damage from unit iIndex to another unit at a given point, once, in
 * Start; Update and OnDestroy do nothing.
 */
using UnityEngine;

public class CTriggerDirectDamage : CTrigger
{
    private int m_iOtherUnit = 0;
    private float m_fDamage = 0;
    private Vector3 m_v3Point = Vector3.zero;

    public CTriggerDirectDamage(float fStartTime, float fDurationTime, int iIndex, int iOtherUnit, float fDamage, Vector3 v3Point) : base(fStartTime, fDurationTime, iIndex)
    {
        m_iOtherUnit = iOtherUnit;
        m_fDamage = fDamage;
        m_v3Point = v3Point;
    }

    public override void Start()
    {
        CUnitManager tUnitManager = (CUnitManager) Manager (CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = tUnitManager.GetUnit (iIndex);
        if (unit == null)
            return;

        CUnit otherUnit = tUnitManager.GetUnit(m_iOtherUnit);
        if (otherUnit == null)
            return;

        // Both units must still exist and the unit manager must allow the attack; otherwise the
        // damage is dropped and never retried.
        if (tUnitManager.AttackAble(unit, otherUnit))
            tUnitManager.DamageProcess(unit, otherUnit, m_v3Point, m_fDamage);
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
    }
}
