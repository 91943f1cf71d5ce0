/*
 * Scales the max gauge of each equipped skill of the user unit by m_fCoolValue when the trigger
 * starts, and restores the saved gauges on OnDestroy. A dictionary keyed by slot index holds the
 * originals between the two calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class CTriggerSkillCoolDown : CTrigger
{
    private float m_fCoolValue;
    /// <summary>
    /// Maps a slot index to its original max gauge. A slot already saved is not scaled again, so a
    /// repeated Start does not compound the change.
    /// </summary>
    private Dictionary<byte, float> m_dicSkillGauge = new Dictionary<byte, float>();

    public CTriggerSkillCoolDown(float fStartTime, float fDurationTime, float fCoolValue) : base(fStartTime, fDurationTime)
    {
        m_fCoolValue = fCoolValue;
    }

    public override void Start()
    {
        CUnitManager unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        var player = unitManager.GetUserUnit();
        if (player == null)
        {
            return;
        }

        for (byte i = 0; i < player.pPlayerInfo.lstEquipSkill.Count; i++)
        {
            var skill = player.pPlayerInfo.lstEquipSkill[i];
            if (skill == null)
            {
                continue;
            }
            if (!m_dicSkillGauge.ContainsKey(i))
            {
                m_dicSkillGauge.Add(i, skill.fMaxSkillGage);
                // Example: gauge 100 with m_fCoolValue 0.8 becomes 80.
                player.pPlayerInfo.ChangeSkillMaxGauge(i, skill.fMaxSkillGage * m_fCoolValue);
            }
        }
    }

    public override void OnDestroy()
    {
        CUnitManager unitManager = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
        var player = unitManager.GetUserUnit();
        if (player == null)
        {
            return;
        }

        for (byte i = 0; i < player.pPlayerInfo.lstEquipSkill.Count; i++)
        {
            var skill = player.pPlayerInfo.lstEquipSkill[i];
            if (skill == null)
            {
                continue;
            }
            // Only slots saved by Start are restored. A slot that is null at this point is
            // skipped, and its saved value is dropped by Clear.
            if (m_dicSkillGauge.ContainsKey(i))
            {
                player.pPlayerInfo.ChangeSkillMaxGauge(i, m_dicSkillGauge[i]);
            }
        }
        // Emptying the dictionary lets a later Start save fresh values.
        m_dicSkillGauge.Clear();
    }

    public override void Update()
    {

    }
}
