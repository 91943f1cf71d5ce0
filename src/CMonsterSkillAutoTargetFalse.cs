/*
 * Start and Update are both empty, and the class keeps no fields of its own.
 */
using UnityEngine;

public class CMonsterSkillAutoTargetFalse : CMonsterSkill
{
	public CMonsterSkillAutoTargetFalse()
	{
	}

	public override void Start()
	{
	}

	public override void Update()
	{
	}
}
