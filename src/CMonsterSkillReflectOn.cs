/*
 * Start and Update are both empty, so this skill does nothing by itself.
 */
using UnityEngine;

public class CMonsterSkillReflectOn : CMonsterSkill
{
	public CMonsterSkillReflectOn()
	{
	}

	public override void Start()
	{
	}

	public override void Update()
	{
	}
}
