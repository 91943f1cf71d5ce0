/*
 * Start and Update are empty, so this skill does no per-frame work.
 */
using UnityEngine;

public class CMonsterSkillSuperArmorRange : CMonsterSkill
{
	public CMonsterSkillSuperArmorRange()
	{
	}

	public override void Start()
	{
	}

	public override void Update()
	{
	}
}
