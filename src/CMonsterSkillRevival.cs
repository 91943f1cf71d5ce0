/*
 * Update waits for HP to drop to 0 or below. The first time, since bRevival blocks repeats, it
 * marks the unit as reviving, removes its teleport skill and creates a CTriggerRevival with the
 * skill's option time, option value and animation.
 */
using UnityEngine;

public class CMonsterSkillRevival : CMonsterSkill
{
	public CMonsterSkillRevival()
	{
	}

	public override void Start()
	{
	}

	public override void Update()
	{
		if (m_pUnit.pUnitInfo.fHP <= 0f && !m_pUnit.pUnitInfo.bRevival)
		{
			m_pUnit.pUnitInfo.bRevival = true;
			m_pUnit.pUnitInfo.bRevivalIng = true;
			m_pUnit.pMonsterInfo.RemoveMonsterSkill(stMonsterSkill.e_Type.teleport);
			CTriggerManager cTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
			cTriggerManager.CreateTrigger(new CTriggerRevival(Time.time, sMonsterSkill.fOptionTime, m_pUnit.iIndex, sMonsterSkill.fOptionValue, sMonsterSkill.strAnimation));
		}
	}
}
