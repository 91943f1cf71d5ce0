/*
 * Start and Update are both empty, and the class declares no fields.
 */
using UnityEngine;

public class CMonsterSkillVampiricOn : CMonsterSkill
{
	public CMonsterSkillVampiricOn()
	{
	}

	public override void Start()
	{
	}

	public override void Update()
	{
	}
}
