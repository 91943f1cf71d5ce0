using UnityEngine;

/// <summary>
/// Plays the skill motion and leaps onto the user's position in fTime seconds, fJumpHeight high;
/// with jump attack set, it fires its missiles there on landing.
/// </summary>
public class CMonsterSkillJump : CMonsterSkill
{
	float m_fEndTime;
	Vector3 m_v3Target;

	public override void Start()
	{
		CUnitManager pUnitManager = (CUnitManager)Manager( CManager.EManagerID.MI_UNIT_MANAGER );
		CUnit pUserUnit = pUnitManager.GetUserUnit();
		m_v3Target = ( pUserUnit != null ) ? pUserUnit.pMove.vPosition : m_pUnit.pMove.vPosition;
		m_fEndTime = Time.time + m_sMonsterSkill.fTime;

		SetSkillAnimation();

		CTriggerManager pTriggerManager = (CTriggerManager)Manager( CManager.EManagerID.MI_TRIGGER_MANAGER );
		pTriggerManager.CreateTrigger( new CTriggerMove( Time.time, m_sMonsterSkill.fTime, m_pUnit.iIndex, m_pUnit.pMove.vPosition, m_v3Target, true, m_sMonsterSkill.fJumpHeight ) );
	}

	public override void Update()
	{
		if( Time.time < m_fEndTime )
		{
			return;
		}

		if( m_sMonsterSkill.btJumpAttack != 0 )
		{
			LaunchMissile( m_v3Target );
		}
		OnDestroy();
	}
}
