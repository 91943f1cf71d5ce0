/*
 * Writes fixed rotation angles into the unit's move data when Update runs. It does not turn the
 * visual itself, and the animation name is only stored and exposed through strAnimation.
 */
using UnityEngine;

public class CTriggerImmediateRotation : CTrigger
{
    private Vector3 m_v3Rotation = Vector3.zero;
    private string m_strAnimation;

    /// <summary>
    /// The start passed to the base is shifted 100 seconds before CTrigger's zero check, so a start
    /// of 0 becomes 100 rather than the current time.
    /// </summary>
    public CTriggerImmediateRotation(float fStartTime, float fDurationTime, int iIndex, Vector3 v3Rotation, string strAnimation)
        : base(fStartTime + 100f, fDurationTime, iIndex)
    {
        m_v3Rotation = v3Rotation;

        m_strAnimation = strAnimation;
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
            pUnit.pMove.vRotation = m_v3Rotation;
        }
    }

    public string strAnimation
    {
        get { return m_strAnimation; }
        set { m_strAnimation = value; }
    }
}
