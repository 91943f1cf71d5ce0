/*
 * Schedules an immediate rotation for when a unit's move ends. Update creates a
 * CTriggerImmediateRotation that carries the stored angles and animation name, timed at the move
 * end time plus m_fDelay, and registers it with the trigger manager. Each Update call creates a
 * new trigger.
 */
using UnityEngine;

public class CTriggerDelayEndTimeImmediateRotation : CTrigger
{
    private Vector3 m_v3Rotation = Vector3.zero;
    private string m_strAniName = string.Empty;
    private float m_fDelay;

    /// <summary>
    /// This overload leaves m_fDelay at 0.
    /// </summary>
    public CTriggerDelayEndTimeImmediateRotation(float fStartTime, float fDurationTime, int iIndex, Vector3 v3Rotation, string strAniName)
        : base(fStartTime, fDurationTime, iIndex)
    {
        m_v3Rotation = v3Rotation;
        m_strAniName = strAniName;
    }

    public CTriggerDelayEndTimeImmediateRotation(float fStartTime, float fDurationTime, int iIndex, Vector3 v3Rotation, string strAniName, float fDelay)
        : base(fStartTime, fDurationTime, iIndex)
    {
        m_v3Rotation = v3Rotation;
        m_strAniName = strAniName;
        m_fDelay = fDelay;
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
            CTriggerManager pTriggerManager = Manager(CManager.EManagerID.MI_TRIGGER_MANAGER) as CTriggerManager;
            // CTriggerImmediateRotation adds 100 seconds to the start it receives, so end time 4
            // with delay 1 gives a stored start of 105, not 5.
            pTriggerManager.CreateTrigger(new CTriggerImmediateRotation(pUnit.pMove.fEndTime + m_fDelay, 0f, pUnit.iIndex, m_v3Rotation, m_strAniName));
        }
    }
}
