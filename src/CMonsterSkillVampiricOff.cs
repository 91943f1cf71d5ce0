/*
 * Start destroys the unit's vampiricOn skill if present, then destroys this skill; Update is
 * empty.
 */
using UnityEngine;

public class CMonsterSkillVampiricOff : CMonsterSkill
{
	public CMonsterSkillVampiricOff()
	{
	}

	public override void Start()
	{
		CMonsterSkill haveMonsterSkill = m_pUnit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.vampiricOn);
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
