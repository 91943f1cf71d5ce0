/*
 * Start destroys the unit's unbeatableMarkOn skill if present, then destroys this skill; Update is
 * empty.
 */
using UnityEngine;

public class CMonsterSkillUnbeatAbleMarkOff : CMonsterSkill
{
	public CMonsterSkillUnbeatAbleMarkOff()
	{
	}

	public override void Start()
	{
		CMonsterSkill haveMonsterSkill = m_pUnit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.unbeatableMarkOn);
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
