using UnityEngine;

/// <summary>
/// Holds the monster still after a skill for its last delay: the monster counts as attacking, so
/// it neither walks nor runs its AI, until the delay ends (OnDestroy clears the flag).
/// </summary>
public class CMonsterSkillDelay : CMonsterSkill
{
	float m_fEndTime;

	public override void Start()
	{
		m_pUnit.Idle();
		m_pUnit.pUnitInfo.bAttacked = true;
	}

	public void SetDelay( float fDelay )
	{
		m_fEndTime = Time.time + fDelay;
	}

	public override void Update()
	{
		if( m_fEndTime <= Time.time )
		{
			OnDestroy();
		}
	}
}
