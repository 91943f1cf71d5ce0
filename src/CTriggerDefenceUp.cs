/*
 * Raises the user unit's fDeffence by a fraction of its current value when the trigger starts, and
 * restores the saved value on OnDestroy, so the boost lasts only for the trigger's lifetime.
 */
using UnityEngine;

public class CTriggerDefenceUp : CTrigger
{
    private float m_fDefence;
    private float m_fOriDefence;
    public CTriggerDefenceUp(float fStartTime, float fDurationTime, float fDefence) : base(fStartTime, fDurationTime)
    {
        m_fDefence = fDefence;
    }

    public override void Start()
    {
        CUnitManager unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        var player = unitManager.GetUserUnit();
        if (player == null)
        {
            return;
        }

        // Saved so that OnDestroy can write the pre-boost value back exactly. Any other change
        // made in between is overwritten.
        m_fOriDefence = player.pPlayerInfo.fDeffence;
        // Example: fDeffence 40 with m_fDefence 0.25 becomes 50.
        player.pPlayerInfo.fDeffence += player.pPlayerInfo.fDeffence * m_fDefence;
    }

    public override void OnDestroy()
    {
        CUnitManager unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        var player = unitManager.GetUserUnit();
        if (player == null)
        {
            return;
        }

        player.pPlayerInfo.fDeffence = m_fOriDefence;
    }

    public override void Update()
    {

    }
}
