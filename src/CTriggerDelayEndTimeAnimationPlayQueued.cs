/*
 * Schedules a queued animation for when a unit's current move ends. Each Update call reads the
 * move end time, adds m_fDelay and creates a zero-duration CTriggerAnimationPlayQueued at that
 * moment through the trigger manager. Because the time is captured at creation, a later change to
 * the unit's end time does not affect triggers already created.
 */
using UnityEngine;




public class CTriggerDelayEndTimeAnimationPlayQueued : CTrigger
{
    private float m_fDelay;
    private string m_strAniName = string.Empty;

    /// <summary>
    /// Without fDelay the delay stays 0 and the animation is queued at the end time itself.
    /// </summary>
    public CTriggerDelayEndTimeAnimationPlayQueued(float fStartTime, float fDurationTime, int iIndex, string strAniName)
        : base(fStartTime, fDurationTime, iIndex)
    {
        m_strAniName = strAniName;
    }

    public CTriggerDelayEndTimeAnimationPlayQueued(float fStartTime, float fDurationTime, int iIndex, string strAniName, float fDelay)
        : base(fStartTime, fDurationTime, iIndex)
    {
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
            // For example, end time 3.0 and delay 0.5 give a start of 3.5; a computed start of 0
            // becomes "now" in CTrigger.
            pTriggerManager.CreateTrigger(new CTriggerAnimationPlayQueued(pUnit.pMove.fEndTime + m_fDelay, 0f, pUnit.iIndex, m_strAniName));
        }
    }
}
