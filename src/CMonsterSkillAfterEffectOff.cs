/*
 * Start destroys the unit's afterEffectOn skill if it has one, then destroys this skill at once;
 * Update does nothing.
 */
using UnityEngine;

public class CMonsterSkillAfterEffectOff : CMonsterSkill
{
	public CMonsterSkillAfterEffectOff()
	{
	}

	public override void Start()
	{
		CMonsterSkill haveMonsterSkill = m_pUnit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.afterEffectOn);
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
