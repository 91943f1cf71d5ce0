/*
 * Resolves trigger contacts for a unit's body-part or weapon hitbox, or for a missile's hitbox. A
 * per-component hit list filters out repeated contacts. Contacts then split into three cases:
 * missile against a non-hitbox object, missile against missile, and attack against a unit's BODY.
 * EnableCollider resets the hit list and gates the collider by switch conditions and owner death.
 * SetUnit and SetMissile bind the owners whose checks gate each hit. For a unit hit, a ray picks
 * the struck body part, damage goes to the unit manager, and the missile's effects play before it
 * is removed unless penetration still allows it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCollisionProcess : MonoBehaviour {

	public enum e_CollisionPart{ BODY, HEAD, ARM, LEG, WEAK_POINT, WEAPON }; // 무기는 주로 히트박스
	public e_CollisionPart  COLLISION_PART;
	public bool BROKEN;

	/// <summary>
	/// When SWITCH is true, checkSwitch lets EnableCollider turn the collider on only for
	/// conditions listed in SWITCH_CONDITION.
	/// </summary>
	public bool SWITCH;
	public List<int> SWITCH_CONDITION = new List<int>();
	public float WEEK_THICKNESS = 0.1f;

	/// <summary>
	/// These percentages are read from the struck part and passed to DamageProcess.
	/// </summary>
	public float DAMAGE_PERCENT;
	public float SLOW_PERCENT;
	
	
	private CUnit m_pUnit;
	private CMissile m_pMissile;
	private int m_iSkillIndex;

	public class cHitInfo
	{
		public enum e_Type{ none, unit, missile, etc };
		public e_Type eType;
		public int iIndex;
		public string strName;
		public float fTime;
		public byte btCount;
	}
	/// <summary>
	/// Everything struck since the last reset; EnableCollider and SetMissile clear it, so each
	/// activation hits a given target once.
	/// </summary>
	private List<cHitInfo> m_lstHit = new List<cHitInfo>();

	/// <summary>
	/// When non-zero, this replaces the computed hit point in OnTriggerEnter.
	/// </summary>
	private Vector3 m_v3HittedPoint = Vector3.zero;

	public CUnit GetUnit()
	{
		return m_pUnit;
	}

	public CMissile GetMissile()
	{
		return m_pMissile;
	}

	/// <summary>
	/// For example, with SWITCH true, SWITCH_CONDITION {1,3} and iSwitchCondition 2, the request to
	/// enable ends up disabled.
	/// </summary>
	public void EnableCollider( bool bValue , int iSwitchCondition = 0 )
	{
		m_lstHit.Clear();

		if( bValue )
		{
			bValue = checkSwitch( iSwitchCondition );
			enabled = false;
			if( GetComponent<Collider>() != null )
			{
				GetComponent<Collider>().enabled = false;
			} 
		}

		enabled = bValue;
		if( GetComponent<Collider>() != null )
		{
			GetComponent<Collider>().enabled = bValue;		
		}
		
		// If the owning unit has died and this is not a missile hitbox, the collider stays off
		// whatever was requested.
		if( m_pUnit != null )
		{
			if( m_pUnit.pUnitInfo != null )
			{
				if( m_pUnit.pUnitInfo.bDied == true )
				{

					if( m_pMissile == null ) // 미사일도 죽는지 확인되면 지워보자
					{
						enabled = false;
						if( GetComponent<Collider>() != null )
						{
							GetComponent<Collider>().enabled = false;		
						} 
					}
				}
			}
		}
	}

	public bool IsEnableCollider( )
	{
		// Returns false when there is no collider at all.
		if( GetComponent<Collider>() != null )
		{
			return GetComponent<Collider>().enabled;		
		} 
		return false;
	}
	
	public void SetSkillIndex( int iIndex )
	{
		m_iSkillIndex = iIndex;
	}

	public int GetSkillIndex( )
	{
		return m_iSkillIndex;
	}

	void Start ()
	{

	}

	// Update is called once per frame
	public void Update()
	{
	}

	bool OnTriggerEnter( Collider other ) 
	{
		if( other == null )
			return false;
	
		CCollisionProcess pOther = (CCollisionProcess)other.GetComponent( typeof( CCollisionProcess ) );
		if( pOther == null )
		{
			

			// Items never react to hitboxes.
			CItem pItem = (CItem)other.GetComponent( typeof( CItem ) );
			if( pItem != null )
				return false;

			// A missile touching a non-hitbox object waits out its first frame after launch. It
			// records the object by name so that object triggers only once, and lets user skills
			// 105 and 106 pass through. Otherwise it explodes and is removed unless it is immune
			// to walls.
			if( m_pMissile != null )
			{
				if( Time.time < m_pMissile.fStartTime + Time.deltaTime ) 
					return false;
				
				if( IsHit( cHitInfo.e_Type.etc , 0 , other.name ) )
					return false;
				
				AddHit( cHitInfo.e_Type.etc , 0 , other.name );

				

				CUIManager pUIMgr = (CUIManager)Manager(  CManager.EManagerID.MI_UI_MANAGER );
				CSoundManager pSoundMgr = (CSoundManager) Manager( CManager.EManagerID.MI_SOUND_MANAGER );
				if( m_pUnit != null )
				{
					if( m_pUnit.eUnitType == CUnit.e_UnitType.user )
					{
						if( m_iSkillIndex == 105 || m_iSkillIndex == 106 )
							return false;
					}
				}
				pUIMgr.AddDamageFX( m_pMissile.sMissileInfo.strExplosionFile , m_pMissile.pMove.vPosition , m_pMissile.sMissileInfo.fExplosionScale , 0,false,false );
				pSoundMgr.AddPlay( m_pMissile.sMissileInfo.strExplosionSound );
				if( m_pMissile.sMissileInfo.eDestroy != stMissileInfo.e_Destroy.impossibleImmuneWall )
				{
						CMissileManager pMissileMgr = (CMissileManager)Manager(  CManager.EManagerID.MI_MISSILE_MANAGER );
						pMissileMgr.RemoveMissile( m_pMissile.iIndex );
				}
			
			}
			return false;
		}
		
		// 미사일 부딪힘
		if( pOther.m_pMissile != null )
		{
			// Missile clash requires both missiles to have owners, different owners that may
			// attack each other, and no earlier record of this missile.
			if( m_pMissile == null )
				return false;
			if( m_pMissile.pUnit == null )
				return false;
			if( pOther.m_pMissile.pUnit == null )
				return false;
			if( pOther.m_pMissile.pUnit.iIndex == m_pMissile.pUnit.iIndex )
				return false;
		
			CUnitManager pUnitMgr = (CUnitManager)Manager( CManager.EManagerID.MI_UNIT_MANAGER );
			if (false == pUnitMgr.AttackAble( pOther.m_pMissile.pUnit, m_pMissile.pUnit ) )
				return false;

			if( IsHit( cHitInfo.e_Type.missile , pOther.m_pMissile.iIndex , pOther.m_pMissile.sMissileInfo.strName ) )
				return false;			
			
			AddHit( cHitInfo.e_Type.missile , pOther.m_pMissile.iIndex , pOther.m_pMissile.sMissileInfo.strName );

			// Effects play only if neither missile is immuneMissile; each missile is then removed
			// only when its own eDestroy is possible.
			if( m_pMissile.sMissileInfo.eDestroy != stMissileInfo.e_Destroy.immuneMissile )
			{
				if( pOther.m_pMissile.sMissileInfo.eDestroy != stMissileInfo.e_Destroy.immuneMissile )
				{
					CUIManager pUIMgr = (CUIManager)Manager(  CManager.EManagerID.MI_UI_MANAGER );
					CSoundManager pSoundMgr = (CSoundManager) Manager( CManager.EManagerID.MI_SOUND_MANAGER );

					pUIMgr.AddDamageFX( pOther.m_pMissile.sMissileInfo.strExplosionFile , pOther.m_pMissile.pMove.vPosition , pOther.m_pMissile.sMissileInfo.fExplosionScale , 0 ,false,false );
					pSoundMgr.AddPlay( pOther.m_pMissile.sMissileInfo.strExplosionSound );
					if( pOther.m_pMissile.sMissileInfo.eDestroy == stMissileInfo.e_Destroy.possible )
					{
						CMissileManager pMissileMgr = (CMissileManager)Manager(  CManager.EManagerID.MI_MISSILE_MANAGER );
						pMissileMgr.RemoveMissile( pOther.m_pMissile.iIndex );
					}

					

					pUIMgr.AddDamageFX( m_pMissile.sMissileInfo.strExplosionFile , m_pMissile.pMove.vPosition , m_pMissile.sMissileInfo.fExplosionScale , 0 ,false,false );
					pSoundMgr.AddPlay( m_pMissile.sMissileInfo.strExplosionSound );

					
					 
					if( m_pMissile.sMissileInfo.eDestroy == stMissileInfo.e_Destroy.possible )
					{
						CMissileManager pMissileMgr = (CMissileManager)Manager(  CManager.EManagerID.MI_MISSILE_MANAGER );
						pMissileMgr.RemoveMissile( m_pMissile.iIndex );
					}
				}
			}
			return false;			
		}
		
		if( pOther.m_pUnit == null )
			return false;


		// Only a target's BODY can be caught; this side must be a missile or a WEAPON part.
		if( pOther.COLLISION_PART != e_CollisionPart.BODY )  // 바디가 아니면 잡힐 수 없게끔
			return false;
		
		if( m_pMissile == null && COLLISION_PART != e_CollisionPart.WEAPON ) //미사일은 따로 잡는다
			return false;

		if( m_pMissile != null )
		{
			CMissileManager pMissileMgr = (CMissileManager)Manager(  CManager.EManagerID.MI_MISSILE_MANAGER );
			// A missile already removed from the manager deals no damage.
			if( pMissileMgr.GetMissile( m_pMissile.iIndex ) == null )
				return false;
		}

		if( m_pUnit != null && pOther.m_pUnit != null )
		{
			CUnitManager pUnitMgr = (CUnitManager)Manager( CManager.EManagerID.MI_UNIT_MANAGER );
			//상대에게 공격할수 있는 상황이 아니면 맞을 필요가 없음
			if (false == pUnitMgr.AttackAble(m_pUnit, pOther.m_pUnit))
				return false;


		}
		
		// Any other unit type skips the case and still reaches return true without damage.
		switch( pOther.m_pUnit.eUnitType )
		{
		case CUnit.e_UnitType.user:
		case CUnit.e_UnitType.monster:
		case CUnit.e_UnitType.mercenary:
		case CUnit.e_UnitType.Object:
			if( IsHit( cHitInfo.e_Type.unit , pOther.m_pUnit.iIndex , pOther.m_pUnit.pVisual.pGameObject.name ) )
				return false;			
			
			AddHit( cHitInfo.e_Type.unit , pOther.m_pUnit.iIndex , pOther.m_pUnit.pVisual.pGameObject.name );


			// When set, the missile survives this hit and can go on to the next target.
			bool bBounce = false;
			if( m_pUnit.eUnitType == CUnit.e_UnitType.user )
			{

				if( m_iSkillIndex != 0 )
				{
					CPlayerSkill pPlayerSkill = m_pUnit.pPlayerInfo.GetHavePlayerSkill( m_iSkillIndex );
					if( pPlayerSkill != null )
					{
						if( pPlayerSkill.sSkillInfo.eType == stSkillInfo.e_Type.silverArrow )
						{
							CSkillControl pSkillControl = (CSkillControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_SKILL_CONTROL );
							stSkillOption sSkillOption = pSkillControl.GetSkillOption( stSkillOption.e_Type.silverArrow_penetrate );
							byte btSkillOption = pPlayerSkill.pEquipSkill.GetOptionLevel( stSkillOption.e_Type.silverArrow_penetrate );
							if( btSkillOption != 0 )
							{
								// For example, fBaseValue1 2, fLevelValue1 1 and option level 3
								// give 1 + 2 + 1*2 = 5, so the arrow keeps flying while fewer than
								// 5 entries are in the hit list.
								int iPenetrate = 1 + ((int)sSkillOption.fBaseValue1 + (int)sSkillOption.fLevelValue1 * (btSkillOption - 1) );
								if( m_lstHit.Count < iPenetrate )
								{
									bBounce = true;
								}
							}							
						}
						
						// Skill 106 keeps its own record of hit monsters, so across its missiles
						// each monster is hit once.
						if( pPlayerSkill.sSkillInfo.iIndex == 106 ) //snipe
						{
							CPlayerSkillMultiShot pSkill106 = (CPlayerSkillMultiShot) pPlayerSkill;
							if( pSkill106.IsHitMonster( pOther.m_pUnit.iIndex ) == true )
							{
								return false;									
							}
							
							pSkill106.AddHitMonster( pOther.m_pUnit.iIndex );
						}
					}					
				}

				

			}
			else // Missile Hit일때 WaveMonster
			{

				// When the attacker is not the user, the missile manager is asked to summon waves
				// for both parabolic-hit invoke kinds.
				CMissileManager pMissileMgr = (CMissileManager)Manager(  CManager.EManagerID.MI_MISSILE_MANAGER );
				pMissileMgr.SummonWaveMonster( m_pMissile, stMissileInfo.e_SpecialInvoke.summonWave_parabolicHit );
				pMissileMgr.SummonWaveMonster( m_pMissile, stMissileInfo.e_SpecialInvoke.summonWave_parabolicGroundAndHit );
			}


			CUIManager pUIMgr = (CUIManager)Manager(  CManager.EManagerID.MI_UI_MANAGER );
			CSoundManager pSoundMgr = (CSoundManager) Manager( CManager.EManagerID.MI_SOUND_MANAGER );


			Transform pCollider = GetComponent<Collider>().transform;
			// The default ray runs from this collider along its forward axis. A missile with a
			// visual instead casts from its position back toward its start point.
			Ray r = new Ray( GetComponent<Collider>().transform.position , transform.forward );
			if( m_pMissile != null && m_pMissile.pVisual != null && m_pMissile.pVisual.pGameObject != null && m_pMissile.pVisual.pTransform != null )
			{
				pCollider = m_pMissile.pVisual.pTransform;
				Vector3 normal = ( m_pMissile.v3StartPos - pCollider.position ).normalized;
				r = new Ray( pCollider.position , normal );
			}

			
			// Each target part other than BODY and WEAPON is enabled, and the first part whose
			// bounds the ray crosses becomes the struck part. That part's DAMAGE_PERCENT,
			// SLOW_PERCENT and COLLISION_PART are then used. With no crossing, BODY stays.
			for( int i = 0 ; i < pOther.GetUnit().lstCollisionProcess.Count ; ++i )
			{
				if( pOther.GetUnit().lstCollisionProcess[i].COLLISION_PART != e_CollisionPart.BODY )
				{
					if( pOther.GetUnit().lstCollisionProcess[i].COLLISION_PART != e_CollisionPart.WEAPON ) 
					{
						pOther.GetUnit().EnableOnOneHitCollision( pOther.GetUnit().lstCollisionProcess[i].COLLISION_PART ); // body 제외하고 충돌판정 살림
						if (pOther.GetUnit().lstCollisionProcess[i].GetComponent<Collider>().bounds.IntersectRay(r))
						{
							pOther = pOther.GetUnit().lstCollisionProcess[i];
							break;
						}
					}
				}
			}
			// BODY collision is switched back on after the part search.
			pOther.GetUnit().EnableOnOneHitCollision( e_CollisionPart.BODY ); // body 충돌판정 살림

			// iActive stays 0 and the damage type stays NONE for melee weapon hits.
			int iActive = 0;
			stMissileInfo.e_damageType MissiletDamageType = stMissileInfo.e_damageType.NONE;
			if( m_pMissile != null )
			{
				iActive = m_pMissile.sMissileInfo.iIndex;
				MissiletDamageType = m_pMissile.sMissileInfo.eDamageType;
			}
			

			 
			Vector3 v3Point = other.ClosestPointOnBounds( other.transform.position );
			if( m_v3HittedPoint != Vector3.zero )
			{
				v3Point = m_v3HittedPoint;

			}

			//머리에서 맞은판정인데 어떻게 발에 가까운 포인트가 나올까. 그래서 수정----------
			if( v3Point.y < pOther.m_pUnit.GetHeight() * 0.5f )
			{
				v3Point.y = pOther.m_pUnit.pMove.vPosition.y + pOther.m_pUnit.GetHeight() * 0.5f;
			}
			//---

			if( m_pUnit.eUnitType == CUnit.e_UnitType.user )
			{
				// The user's player info keeps the index of every unit it hits.
				m_pUnit.pPlayerInfo.lstHitUnitIndex.Add( pOther.m_pUnit.iIndex );
			}

			CUnitManager pUnitMgr = (CUnitManager)Manager( CManager.EManagerID.MI_UNIT_MANAGER );

			// The struck part, its percentages, the missile index, the skill index and the current
			// auto-fire state all go into one damage call.
			pUnitMgr.DamageProcess( m_pUnit , pOther.m_pUnit , v3Point , 0 ,true, pOther.COLLISION_PART , pOther.DAMAGE_PERCENT , pOther.SLOW_PERCENT, iActive , m_iSkillIndex , 1.0f , CSingleton<CInput>.Instance.eAutoFire, MissiletDamageType );

			if( m_pMissile != null )
			{
				// :: 전격 용사
				if( m_pMissile.sMissileInfo.strName.Contains("전격") )
				{
					// For example, explosion scale 1.5 on a unit of height 8 gives 12, which is
					// clamped to 10.
					float fScale = m_pMissile.sMissileInfo.fExplosionScale * pOther.m_pUnit.GetHeight();
					if(fScale > 10.0f)
						fScale = 10.0f;
					pUIMgr.AddDamageFX( m_pMissile.sMissileInfo.strExplosionFile , m_pMissile.pMove.vPosition , fScale , 0 ,false,false );
				}
				else if( m_pMissile.sMissileInfo.strName.Contains("은화살") )
				{
					
				}
				else
				{
					pUIMgr.AddDamageFX( m_pMissile.sMissileInfo.strExplosionFile , m_pMissile.pMove.vPosition , m_pMissile.sMissileInfo.fExplosionScale , 0 , false,false );
				}
				pSoundMgr.AddPlay( m_pMissile.sMissileInfo.strExplosionSound );
				if( !bBounce )
				{
					// Removal happens only without bounce and for possible or immuneMissile kinds,
					// so wall-immune missiles survive.
					if( m_pMissile.sMissileInfo.eDestroy == stMissileInfo.e_Destroy.possible || m_pMissile.sMissileInfo.eDestroy == stMissileInfo.e_Destroy.immuneMissile )
					{
						CMissileManager pMissileMgr = (CMissileManager)Manager(  CManager.EManagerID.MI_MISSILE_MANAGER );
						pMissileMgr.RemoveMissile( m_pMissile.iIndex );
						
					}
				}
			}				
			break;
		    
		}
		// True is returned only after the unit branch; every earlier exit returns false.
		return true;
	}


	public void SetUnit( CUnit pUnit )
	{ 
		m_pUnit = pUnit; 
	}
	public void SetMissile( CMissile pMissile ) 
	{ 
		// Rebinding starts an empty hit list. A null missile leaves the skill index unchanged.
		m_lstHit.Clear();

		m_pMissile = pMissile; 
		if( pMissile == null )
			return;
		
		m_iSkillIndex = pMissile.iSkillIndex; 
	}

	
	/// <summary>
	/// Returns null when no CGamePlay instance exists.
	/// </summary>
	CManager Manager( CManager.EManagerID eManagerID )
	{
		if( CSingletonMono<CGamePlay>.Instance == null )
			return null;
		return CSingletonMono<CGamePlay>.Instance.Manager( eManagerID );
	}	
	public bool IsHit( cHitInfo.e_Type eType , int iIndex , string strName )
	{
		cHitInfo pHit = null;
		for( int i = 0 ; i < m_lstHit.Count ; ++ i )
		{
			pHit = m_lstHit[i];
			// Types must match, so unit 5 and missile 5 are separate entries. Units and missiles
			// compare by index, and etc entries compare by name.
			if( pHit != null && pHit.eType == eType )
			{
				switch( eType )
				{
				case cHitInfo.e_Type.unit:
				case cHitInfo.e_Type.missile:
					if( pHit.iIndex == iIndex )
					{
						return true;
					}
					break;
				case cHitInfo.e_Type.etc:
					if( pHit.strName == strName )
					{
						return true;
					}
					break;
				}
			}
		}
		return false;
	}
	private void AddHit( cHitInfo.e_Type eType , int iIndex , string strName )
	{
		cHitInfo pHit = new cHitInfo();
		pHit.eType = eType;
		pHit.iIndex = iIndex;
		pHit.strName = strName;
		pHit.btCount ++;
		m_lstHit.Add( pHit );
	}

	private bool checkSwitch( int iCondition )
	{
		// With switching off, every condition is accepted.
		if( SWITCH == false )
			return true;

		for( int i = 0 ; i < SWITCH_CONDITION.Count ; ++ i )
		{
			if( SWITCH_CONDITION[i] == iCondition )
				return true;
		}
		return false;
	}
}
