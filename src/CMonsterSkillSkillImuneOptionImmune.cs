/*
 * Start and Update are both empty, and the class has no fields.
 */
using UnityEngine;

public class CMonsterSkillSkillImuneOptionImmune : CMonsterSkill
{
	public CMonsterSkillSkillImuneOptionImmune()
	{
	}

	public override void Start()
	{
	}

	public override void Update()
	{
	}
}
