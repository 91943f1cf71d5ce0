/*
 * Snaps a unit's move position to a named bone of its visual: x and z come from the visual
 * manager, and the unit keeps its own y.
 */
using UnityEngine;

public class CTriggerPositionAtBip : CTrigger
{
    private string m_strBip = string.Empty;

    public CTriggerPositionAtBip(float fStartTime, float fDurationTime, int iIndex, string strBip)
        : base(fStartTime, fDurationTime, iIndex)
    {
        m_strBip = strBip;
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
        CVisualManager pStartInitManager = Manager(CManager.EManagerID.MI_START_INIT) as CVisualManager;

        CUnit pUnit = pUnitManager.GetUnit(iIndex);
        if (pUnit != null)
        {
            Vector3 vBipPosition = pStartInitManager.GetPositionBip(pUnit.sVisualIndex, m_strBip);
            // For example, a bone at (2, 5, 3) and a unit at (0, 1, 0) give (2, 1, 3).
            pUnit.pMove.vPosition.x = vBipPosition.x;
            pUnit.pMove.vPosition.z = vBipPosition.z;
        }
    }
}
