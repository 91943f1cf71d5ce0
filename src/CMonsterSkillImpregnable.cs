using UnityEngine;

/// <summary>
/// Has no behaviour of its own; presence of the skill is the marker.
/// </summary>
public class CMonsterSkillImpregnable : CMonsterSkill
{
	public CMonsterSkillImpregnable()
	{
	}

	public override void Start()
	{
	}

	public override void Update()
	{
	}
}
