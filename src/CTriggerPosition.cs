/*
 * Places a unit or a visual at a fixed position. A non-zero visual index moves that visual through
 * the visual manager. Otherwise, the unit at iIndex gets the position in its move data, and its
 * own visual is moved to the same point.
 */
using UnityEngine;

public class CTriggerPosition : CTrigger
{
    private Vector3 m_v3Position = Vector3.zero;

    public CTriggerPosition(float fStartTime, float fDurationTime, int iIndex, Vector3 v3Position)
        : base(fStartTime, fDurationTime, iIndex)
    {
        m_v3Position = v3Position;
    }

    /// <summary>
    /// The short overload selects the visual branch only when the index is not 0.
    /// </summary>
    public CTriggerPosition(float fStartTime, float fDurationTime, short sVisualIndex, Vector3 v3Position)
        : base(fStartTime, fDurationTime, sVisualIndex)
    {
        m_v3Position = v3Position;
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

        // The visual manager is used in both branches, so the MI_START_INIT entry is needed even
        // for unit targets.
        if (sVisualIndex != 0)
        {
            pStartInitManager.SetPosition(sVisualIndex, m_v3Position);
        }
        else
        {
            CUnit pUnit = pUnitManager.GetUnit(iIndex);
            if (pUnit != null)
            {
                pUnit.pMove.vPosition = m_v3Position;
                pStartInitManager.SetPosition(pUnit.sVisualIndex, m_v3Position);
            }
        }
    }
}
