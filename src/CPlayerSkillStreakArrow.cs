using UnityEngine;

/// <summary>
/// Fires fValue1 arrows of the skill's missile one shot at a time along the aim ray; the skill
/// ends with its last arrow.
/// </summary>
public class CPlayerSkillStreakArrow : CPlayerSkill
{
	int m_iMissileCount;

	public override void Start()
	{
		m_iMissileCount = (int)sSkillInfo.fValue1;
	}

	public override bool Shoot( Ray ray )
	{
		CMissileManager pMissileManager = (CMissileManager)Manager( CManager.EManagerID.MI_MISSILE_MANAGER );
		stMissileInfo sMissileInfo = pMissileManager.GetMissileInfo( sSkillInfo.iMissileIndex );
		if( sMissileInfo.iIndex == 0 || m_iMissileCount <= 0 )
		{
			return false;
		}

		--m_iMissileCount;
		pMissileManager.CreateMissile( m_pUnit, ray.origin + ray.direction * 100.0f, sSkillInfo.iMissileIndex, sMissileInfo.strLaunchSound,
			sSkillInfo.iIndex, Time.time, "ArrowSocket", Vector3.zero, ray.origin, CUnit.e_UnitType.user );
		return true;
	}

	public override void ShootAfterProcess()
	{
		if( m_iMissileCount <= 0 )
		{
			OnDestroy();
		}
	}

	/// <summary>
	/// Arrows left to fire.
	/// </summary>
	public int GetMissileCount()
	{
		return m_iMissileCount;
	}
}
