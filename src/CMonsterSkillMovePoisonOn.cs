/*
 * While the unit lives, Update launches a missile at its position each time more than 0.3 s of
 * frame time builds up; any surplus is dropped on reset.
 */
using UnityEngine;

public class CMonsterSkillMovePoisonOn : CMonsterSkill
{
	private float m_fPosionTime;

	public CMonsterSkillMovePoisonOn()
	{
	}

	public override void Start()
	{
	}

	public override void Update()
	{
		if (m_pUnit.pUnitInfo.bDied)
		{
			return;
		}
		this.m_fPosionTime += Time.deltaTime;
		if (this.m_fPosionTime > 0.3f)
		{
			this.m_fPosionTime = 0f;
			this.LaunchMissile(this.m_pUnit.pMove.vPosition);
		}
	}
}
