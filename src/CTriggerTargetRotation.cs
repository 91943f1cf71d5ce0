/*
 * Turns a unit either toward another unit or along a timed rotation. With a non-zero target index,
 * it calls SetTargetRotation with both units' move positions. Otherwise it starts TargetRotation
 * with the stored start time, end time and angles, but only when the unit has arrived, has an end
 * time of 0, or is focused.
 */
using UnityEngine;

public class CTriggerTargetRotation : CTrigger
{
    private float m_fSTime;
    private float m_fETime;
    /// <summary>
    /// 0 means "no target unit", so unit index 0 cannot be chosen as a target.
    /// </summary>
    private int m_iTargetIndex = 0;
    private Vector3 m_v3Rotation = Vector3.zero;

    public CTriggerTargetRotation(float fStartTime, float fDurationTime, int iIndex, float fSTime, float fETime, Vector3 v3Rotation)
        : base(fStartTime, fDurationTime, iIndex)
    {
        m_fSTime = fSTime;
        m_fETime = fETime;
        m_v3Rotation = v3Rotation;
    }

    /// <summary>
    /// This overload leaves the timed-rotation fields at zero; the target branch does not read
    /// them.
    /// </summary>
    public CTriggerTargetRotation(float fStartTime, float fDurationTime, int iIndex, int iTargetIndex) 
        : base(fStartTime, fDurationTime, iIndex)
    {
        m_iTargetIndex = iTargetIndex;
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
            if (m_iTargetIndex != 0)
            {
                CUnit pTargetUnit = pUnitManager.GetUnit(m_iTargetIndex);
                if (pTargetUnit != null)
                    pUnit.SetTargetRotation(pUnit.pMove.vPosition, pTargetUnit.pMove.vPosition);
            }
            else
            {
                // A unit that is still moving and not focused is left unturned on this call.
                if(pUnit.pMove.bArrival == true || pUnit.pMove.fEndTime == 0 || pUnit.bIsFocused ==true)
                {
                     pUnit.pMove.TargetRotation(m_fSTime, m_fETime, m_v3Rotation);
                }

            }
        }
    }
}
