/*
 * Start destroys the unit's movePoisonOn skill if present, then destroys this skill; Update is
 * empty.
 */
using UnityEngine;

public class CMonsterSkillMovePoisonOff : CMonsterSkill
{
	public CMonsterSkillMovePoisonOff()
	{
	}

	public override void Start()
	{
		CMonsterSkill haveMonsterSkill = this.m_pUnit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.movePoisonOn);
		if (haveMonsterSkill != null)
		{
			haveMonsterSkill.OnDestroy();
		}
		this.OnDestroy();
	}

	public override void Update()
	{
	}
}
