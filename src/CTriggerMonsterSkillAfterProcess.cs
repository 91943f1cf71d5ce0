/*
 * Ends a monster's protective skills once one of its own skills has run. The skill's btSuperArmor
 * value picks which of the monster's skills to end. Each one is ended through its OnDestroy only
 * if the monster has it and its bStartProcessSuperArmor flag is set. Player units and missing
 * units are skipped.
 */
using UnityEngine;

public class CTriggerMonsterSkillAfterProcess : CTrigger
{
	private int m_iSkillIndex;

	public CTriggerMonsterSkillAfterProcess(float fStartTime, float fDurationTime, int iIndex, int iSkillIndex) : base(fStartTime, fDurationTime, iIndex)
	{
		this.m_iSkillIndex = iSkillIndex;
	}

	public override void Start()
	{
		CUnitManager cUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
		CUnit unit = cUnitManager.GetUnit(iIndex);
		if (unit == null)
		{
			return;
		}
		if (unit.eUnitType == CUnit.e_UnitType.user)
		{
			return;
		}
		// Reused for each lookup; an earlier result is not needed once its OnDestroy has run.
		CMonsterSkill cMonsterSkill = null;
		// The skill data comes from the card control, keyed by the index stored at construction,
		// not from the unit itself.
		CCardControl cCardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);
		stMonsterSkill monsterSkill = cCardControl.GetMonsterSkill(this.m_iSkillIndex);
		// Every value from 1 to 5 ends the superArmor skill. Value 2 also ends optionImmune, 3
		// ends stunOptionImmune, 4 ends both unbeatableOn and unbeatableMarkOn, and 5 ends
		// skillImuneOptionImmune. Any other value, including 0, ends nothing.
		switch (monsterSkill.btSuperArmor)
		{
		case 1:
			cMonsterSkill = unit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.superArmor);
			// Example: for value 3 on a monster whose super armor is active but whose stun
			// immunity never started, only the super armor ends.
			if (cMonsterSkill != null && cMonsterSkill.bStartProcessSuperArmor)
			{
				cMonsterSkill.OnDestroy();
			}
			break;
		case 2:
			cMonsterSkill = unit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.superArmor);
			if (cMonsterSkill != null && cMonsterSkill.bStartProcessSuperArmor)
			{
				cMonsterSkill.OnDestroy();
			}
			cMonsterSkill = unit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.optionImmune);
			if (cMonsterSkill != null && cMonsterSkill.bStartProcessSuperArmor)
			{
				cMonsterSkill.OnDestroy();
			}
			break;
		case 3:
			cMonsterSkill = unit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.superArmor);
			if (cMonsterSkill != null && cMonsterSkill.bStartProcessSuperArmor)
			{
				cMonsterSkill.OnDestroy();
			}
			cMonsterSkill = unit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.stunOptionImmune);
			if (cMonsterSkill != null && cMonsterSkill.bStartProcessSuperArmor)
			{
				cMonsterSkill.OnDestroy();
			}
			break;
		case 4:
			cMonsterSkill = unit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.superArmor);
			if (cMonsterSkill != null && cMonsterSkill.bStartProcessSuperArmor)
			{
				cMonsterSkill.OnDestroy();
			}
			cMonsterSkill = unit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.unbeatableOn);
			if (cMonsterSkill != null && cMonsterSkill.bStartProcessSuperArmor)
			{
				cMonsterSkill.OnDestroy();
			}
			cMonsterSkill = unit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.unbeatableMarkOn);
			if (cMonsterSkill != null && cMonsterSkill.bStartProcessSuperArmor)
			{
				cMonsterSkill.OnDestroy();
			}
			break;
		case 5:
			cMonsterSkill = unit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.superArmor);
			if (cMonsterSkill != null && cMonsterSkill.bStartProcessSuperArmor)
			{
				cMonsterSkill.OnDestroy();
			}
			cMonsterSkill = unit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.skillImuneOptionImmune);
			if (cMonsterSkill != null && cMonsterSkill.bStartProcessSuperArmor)
			{
				cMonsterSkill.OnDestroy();
			}
			break;
		}
	}

	public override void OnDestroy()
	{
	}

	public override void Update()
	{
	}
}
