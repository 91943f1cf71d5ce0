using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fires fValue1 arrows of the skill's missile at once, fanned over fValue2 degrees around the aim
/// ray; while the skill lives each monster is hit by one of them only.
/// </summary>
public class CPlayerSkillMultiShot : CPlayerSkill
{
	List<int> m_lstHitMonster = new List<int>();

	public override bool Shoot( Ray ray )
	{
		CMissileManager pMissileManager = (CMissileManager)Manager( CManager.EManagerID.MI_MISSILE_MANAGER );
		stMissileInfo sMissileInfo = pMissileManager.GetMissileInfo( sSkillInfo.iMissileIndex );
		if( sMissileInfo.iIndex == 0 )
		{
			return false;
		}

		int iCount = (int)sSkillInfo.fValue1;
		for( int i = 0; i < iCount; ++i )
		{
			float fAngle = ( iCount > 1 ) ? sSkillInfo.fValue2 * ( (float)i / ( iCount - 1 ) - 0.5f ) : 0.0f;
			Vector3 v3Direction = Quaternion.Euler( 0.0f, fAngle, 0.0f ) * ray.direction;
			pMissileManager.CreateMissile( m_pUnit, ray.origin + v3Direction * 100.0f, sSkillInfo.iMissileIndex, ( i == 0 ) ? sMissileInfo.strLaunchSound : string.Empty,
				sSkillInfo.iIndex, Time.time, "ArrowSocket", Vector3.zero, ray.origin, CUnit.e_UnitType.user );
		}
		return true;
	}

	public bool IsHitMonster( int iUnitIndex )
	{
		return m_lstHitMonster.Contains( iUnitIndex );
	}

	public void AddHitMonster( int iUnitIndex )
	{
		m_lstHitMonster.Add( iUnitIndex );
	}
}
