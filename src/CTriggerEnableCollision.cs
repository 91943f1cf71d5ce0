/*
 * Switches one collision part of a unit on or off. Each Update looks the unit up and calls
 * EnableCollision with the stored part, value and switch condition, and does nothing if the unit
 * is missing.
 */
using UnityEngine;

public class CTriggerEnableCollision : CTrigger
{
    private CCollisionProcess.e_CollisionPart m_ePart;
    private bool m_bValue;
    /// <summary>
    /// Passed through unchanged; it is 0 when the argument is omitted.
    /// </summary>
    private int m_iSwitchCondition = 0;
    
    public CTriggerEnableCollision(float fStartTime, float fDurationTime, int iIndex, CCollisionProcess.e_CollisionPart ePart, bool bValue, int iSwitchCondition = 0) : base(fStartTime, fDurationTime, iIndex)
    {
        m_ePart = ePart;
        m_bValue = bValue;
        m_iSwitchCondition = iSwitchCondition;
    }

    public override void Start()
    {
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
        CUnitManager tUnitManager = (CUnitManager) Manager (CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = tUnitManager.GetUnit (iIndex);
        if (unit != null)
            unit.EnableCollision(m_ePart, m_bValue, m_iSwitchCondition);
    }
}
