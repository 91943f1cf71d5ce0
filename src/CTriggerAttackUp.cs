/*
 * Raises the user unit's attack by a fraction of its current value when the trigger starts, and
 * writes the saved value back when it is destroyed. Start must run before OnDestroy so that the
 * saved value exists.
 */
using UnityEngine;

public class CTriggerAttackUp : CTrigger
{
    private float m_fAttack;
    private float m_fOriAttack;
    public CTriggerAttackUp(float fStartTime, float fDurationTime, float fAttack) : base(fStartTime, fDurationTime)
    {
        m_fAttack = fAttack;
    }

    public override void Start()
    {
        CUnitManager unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        var player = unitManager.GetUserUnit();
        if (player == null)
        {
            return;
        }

        // Saved before the change. OnDestroy writes it back as is, so any other change made to
        // fAttack while the trigger runs is lost.
        m_fOriAttack = player.pPlayerInfo.fAttack;
        // m_fAttack is a fraction, not a percentage: attack 100 with 0.2 becomes 120.
        player.pPlayerInfo.fAttack += player.pPlayerInfo.fAttack * m_fAttack;
    }

    public override void OnDestroy()
    {
        CUnitManager unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        var player = unitManager.GetUserUnit();
        if (player == null)
        {
            return;
        }

        player.pPlayerInfo.fAttack = m_fOriAttack;
    }

    public override void Update()
    {

    }
}
