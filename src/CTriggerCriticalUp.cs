/*
 * Boosts the user unit's critical value by a fraction of itself when the trigger starts, and
 * writes the saved original back on OnDestroy. The change therefore lasts only for the trigger's
 * lifetime.
 */
using UnityEngine;

public class CTriggerCriticalUp : CTrigger
{
    private float m_fCritical;
    private float m_fOriCritical;
    public CTriggerCriticalUp(float fStartTime, float fDurationTime, float fCritical) : base(fStartTime, fDurationTime)
    {
        m_fCritical = fCritical;
    }

    public override void Start()
    {
        CUnitManager unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        var player = unitManager.GetUserUnit();
        if (player == null)
        {
            return;
        }

        // OnDestroy restores this value as is, so any other change made to fCritical while the
        // trigger runs is discarded.
        m_fOriCritical = player.pPlayerInfo.fCritical;
        // Example: fCritical 10 with m_fCritical 0.5 becomes 15.
        player.pPlayerInfo.fCritical += player.pPlayerInfo.fCritical * m_fCritical;
    }

    public override void OnDestroy()
    {
        CUnitManager unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        var player = unitManager.GetUserUnit();
        if (player == null)
        {
            return;
        }

        player.pPlayerInfo.fCritical = m_fOriCritical;
    }

    public override void Update()
    {

    }
}
