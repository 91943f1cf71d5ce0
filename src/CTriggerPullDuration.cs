/*
 * Spreads a pull over the trigger's lifetime by creating one-shot pull triggers from Update. The
 * owner unit, found by iIndex, decides which kind. A user owner, or a missing one, gets a
 * CTriggerPullPosition each time more than m_fDelay seconds have built up. Any other owner gets a
 * CTriggerPullPositionUser every frame.
 */
using UnityEngine;

public class CTriggerPullDuration : CTrigger
{
    /// <summary>
    /// Seconds built up since the last CTriggerPullPosition was created. It is reset to 0 after
    /// each one.
    /// </summary>
    private float m_fUpdateTime;
    private float m_fDistance;
    private float m_fPullPower;
    private float m_fLimit;
    private float m_fDelay;
    private Vector3 m_v3TargetPos = Vector3.zero;

    public CTriggerPullDuration(float fStartTime, float fDurationTime, int iIndex, float fDistance, float fPullPower, Vector3 v3Target, float fDelay, float fLimit = 1f) : base(fStartTime, fDurationTime, iIndex)
    {
        m_fDistance = fDistance;
        m_fPullPower = fPullPower;
        m_v3TargetPos = v3Target;
        m_fDelay = fDelay;
        m_fLimit = fLimit;
    }

    public override void Start()
    {

    }

    public override void OnDestroy()
    {

    }

    public override void Update()
    {
        m_fUpdateTime += Time.deltaTime;
        // Starts as user, so an owner that is no longer found is handled like a user owner.
        CUnit.e_UnitType eUnitType = CUnit.e_UnitType.user;
        CUnitManager unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        CUnit owner = unitManager.GetUnit(iIndex);
        if (owner != null)
        {
            eUnitType = owner.eUnitType;
        }

        if (eUnitType == CUnit.e_UnitType.user)
        {
            // Example: m_fDelay 0.5 at 60 frames per second creates a pull roughly every 30
            // frames.
            if (m_fUpdateTime > m_fDelay)
            {
                m_fUpdateTime = 0f;
                CTriggerManager triggerManager = Manager(CManager.EManagerID.MI_TRIGGER_MANAGER) as CTriggerManager;
                triggerManager.CreateTrigger(new CTriggerPullPosition(Time.time, 0f, iIndex, m_fDistance, m_fPullPower, m_v3TargetPos, m_fLimit));
            }
        }
        else
        {
            // No delay applies here: a new CTriggerPullPositionUser is created on every Update.
            CTriggerManager triggerManager = Manager(CManager.EManagerID.MI_TRIGGER_MANAGER) as CTriggerManager;
            triggerManager.CreateTrigger(new CTriggerPullPositionUser(Time.time, 0f, iIndex, m_fDistance, m_fPullPower, m_v3TargetPos, m_fLimit));
        }
    }
}
