/*
 * Start destroys the unit's reflectOn skill if present, then destroys this skill; Update is empty.
 */
using UnityEngine;

public class CMonsterSkillReflectOff : CMonsterSkill
{
	public CMonsterSkillReflectOff()
	{
	}

	public override void Start()
	{
		CMonsterSkill haveMonsterSkill = m_pUnit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.reflectOn);
		if (haveMonsterSkill != null)
		{
			haveMonsterSkill.OnDestroy();
		}
		OnDestroy();
	}

	public override void Update()
	{
	}
}
