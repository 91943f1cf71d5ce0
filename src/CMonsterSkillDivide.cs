/*
 * Start immediately summons the skill's waves at the unit's position. The first Update then
 * schedules the unit's removal and destroys the skill.
 */
using UnityEngine;

public class CMonsterSkillDivide : CMonsterSkill
{
	public CMonsterSkillDivide()
	{
	}

	public override void Start()
	{
		CMapManager cMapManager = (CMapManager)Manager(CManager.EManagerID.MI_MAP_MANAGER);
		cMapManager.ImmediatelySummonWaveInvoke(m_sMonsterSkill.lstWaveIndex, m_pUnit, m_pUnit.pMove.vPosition);
	}

	public override void Update()
	{
		CTriggerManager cTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
		// For a unit that already died, its death motion and the pending removal and fade-out
		// triggers are cancelled before the removal trigger below is created.
		if (m_pUnit.pUnitInfo.bDied)
		{
			m_pUnit.GetAnimatorMonster().SetDoDieMotion(false);
			cTriggerManager.RemoveTrigger(m_pUnit.iIndex, typeof(CTriggerRemoveUnit));
			cTriggerManager.RemoveTrigger(m_pUnit.sVisualIndex, typeof(CTriggerSetSkinnedMeshTextureAlphaFadeOut));
		}
		cTriggerManager.CreateTrigger(new CTriggerRemoveUnitAddRemoveCount(Time.time, 0f, m_pUnit.iIndex));
		OnDestroy();
	}
}
