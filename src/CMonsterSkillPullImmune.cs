using UnityEngine;

/// <summary>
/// Marker skill with no behaviour of its own.
/// </summary>
public class CMonsterSkillPullImmune : CMonsterSkill
{
	public CMonsterSkillPullImmune()
	{
	}

	public override void Start()
	{
	}

	public override void Update()
	{
	}
}
