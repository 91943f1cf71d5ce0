/*
 * Start heals the unit once, unless the option value is not positive or the unit has a linkImmune
 * skill. It may also play the named animation and effect, then creates a CTriggerRecoverHp with
 * the option time. The skill destroys itself in either case.
 */
using UnityEngine;

public class CMonsterSkillRecovery : CMonsterSkill
{
	public CMonsterSkillRecovery()
	{
	}

	public override void Start()
	{
		if (this.sMonsterSkill.fOptionValue > 0f && this.m_pUnit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.linkImmune) == null)
		{
			if (!string.IsNullOrEmpty(this.sMonsterSkill.strAnimation))
			{
				CVisualControl cVisualControl = (CVisualControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);
				CAnimatorController.e_State state = cVisualControl.GetAnimAtString(this.sMonsterSkill.strAnimation);
				this.m_pUnit.SetAnimState((int)state, true);
			}
			if (!string.IsNullOrEmpty(this.sMonsterSkill.strEffect))
			{
				CUIManager cUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
				cUIManager.AddDamageFX(this.sMonsterSkill.strEffect, this.m_pUnit.pMove.vPosition, 0f, 0f, false, false);
			}
			CTriggerManager cTriggerManager = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);
			// The heal is a fraction of max HP, rounded down, e.g. fMaxHP 1000 with fOptionValue
			// 0.15 gives 150.
			int iRecoverHp = Mathf.FloorToInt(this.m_pUnit.pMonsterInfo.fMaxHP * this.sMonsterSkill.fOptionValue);
			cTriggerManager.CreateTrigger(new CTriggerRecoverHp(Time.time, this.sMonsterSkill.fOptionTime, this.m_pUnit.iIndex, iRecoverHp));
		}
		this.OnDestroy();
	}

	public override void Update()
	{
	}
}
