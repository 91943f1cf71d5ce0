/*
 * Sets an absolute rotation on a unit or a visual. The four constructors take Euler angles or a
 * quaternion (converted with eulerAngles) paired with a unit index or a visual index. Update
 * resets the transform to identity before calling Rotate, so the result equals the stored angles
 * instead of adding to the current rotation. For a unit, the angles are also written to its move
 * data.
 */
using UnityEngine;

public class CTriggerRotation : CTrigger
{
    private Vector3 m_v3Rotation = Vector3.zero;

    public CTriggerRotation(float fStartTime, float fDurationTime, int iIndex, Vector3 v3Rotation)
        : base(fStartTime, fDurationTime, iIndex)
    {
        m_v3Rotation = v3Rotation;
    }

    public CTriggerRotation(float fStartTime, float fDurationTime, short sVisualIndex, Vector3 v3Rotation)
        : base(fStartTime, fDurationTime, sVisualIndex)
    {
        m_v3Rotation = v3Rotation;
    }

    public CTriggerRotation(float fStartTime, float fDurationTime, int iIndex, Quaternion qRotation)
        : base(fStartTime, fDurationTime, iIndex)
    {
        m_v3Rotation = qRotation.eulerAngles;
    }

    public CTriggerRotation(float fStartTime, float fDurationTime, short sVisualIndex, Quaternion qRotation)
        : base(fStartTime, fDurationTime, sVisualIndex)
    {
        m_v3Rotation = qRotation.eulerAngles;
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

        // A non-zero visual index takes precedence; a missing visual or unit is skipped.
        if (sVisualIndex != 0)
        {
            CVisual pVisual = pStartInitManager.GetVisual(sVisualIndex);
            if (pVisual != null)
            {
                // Without this reset, Rotate would add to whatever rotation the transform already
                // has.
                pVisual.pTransform.rotation = Quaternion.identity;
                pVisual.pTransform.Rotate(m_v3Rotation);
            }
        }
        else
        {
            CUnit pUnit = pUnitManager.GetUnit(iIndex);
            if (pUnit != null)
            {
                // The move data is updated even when the unit has no visual to turn.
                pUnit.pMove.vRotation = m_v3Rotation;
                if (pUnit.pVisual != null)
                {
                    pUnit.pVisual.pTransform.rotation = Quaternion.identity;
                    pUnit.pVisual.pTransform.Rotate(m_v3Rotation);
                }
            }
        }
    }
}
