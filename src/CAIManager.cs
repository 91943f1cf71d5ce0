using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the monsters: their AI from the card (search, follow, attack), the skills of their skill
/// set, and every monster and player skill. It also creates those skills: a monster skill's class
/// is "CMonsterSkill" + its e_Type name and a player skill's class is "CPlayerSkill" + the skill
/// row's name without its spaces (case ignored); a type or name with no class creates nothing.
/// </summary>
public class CAIManager : CManager
{
	public CAIManager( EManagerID eManagerID, float fUpdateTime ) : base( eManagerID, fUpdateTime )
	{
	}

	public override void OnDestroy()
	{
	}

	public override void Init()
	{
	}

	public override IEnumerator LoadFromFile()
	{
		yield return null;

		CGameMain pGameMain = (CGameMain)Manager( EManagerID.MI_GAME_MAIN );
		pGameMain.AddManagerLoadComplete();
	}

	public override void Update()
	{
		if( CSingleton<CState>.Instance.EventState != CState.E_EVENT_STATES.ESTATE_PLAYING )
		{
			return;
		}

		CUnitManager pUnitManager = (CUnitManager)Manager( EManagerID.MI_UNIT_MANAGER );

		for( int i = 0; i < pUnitManager.lstUnit.Count; ++i )
		{
			CUnit pUnit = pUnitManager.lstUnit[i];
			if( pUnit == null || pUnit.pUnitInfo == null )
			{
				continue;
			}

			if( pUnit.eUnitType == CUnit.e_UnitType.user )
			{
				UpdatePlayerSkill( pUnit );
				continue;
			}

			// Dead monsters keep their skills running (divide, revival act on death).
			UpdateMonsterSkill( pUnit );
			if( pUnit.pUnitInfo.bDied == false )
			{
				UpdateSkillSet( pUnit );
				UpdateMonsterAI( pUnitManager, pUnit );
			}
		}
	}

	#region create
	/// <summary>
	/// Creates skill iSkillIndex of the monster table. bSuperArmor runs its super armor levels and
	/// bLinkRange hands it to the monsters in its link range, the latter only from the first user.
	/// </summary>
	public CMonsterSkill CreateMonsterSkill( CUnit pUnit, int iSkillIndex, bool bActive, bool bFirstUser, bool bSuperArmor = true, bool bLinkRange = true )
	{
		CCardControl pCardControl = (CCardControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_CARD_CONTROL );
		stMonsterSkill sMonsterSkill = pCardControl.GetMonsterSkill( iSkillIndex );
		if( sMonsterSkill.iIndex == 0 )
		{
			return null;
		}

		CMonsterSkill pSkill = AddMonsterSkill( pUnit, iSkillIndex, sMonsterSkill, bActive );
		if( pSkill == null )
		{
			return null;
		}

		if( bSuperArmor == true )
		{
			pSkill.StartProcessSuperArmor();
		}
		if( bFirstUser == true && bLinkRange == true )
		{
			pSkill.StartProcessLinkRange();
		}

		return pSkill;
	}

	/// <summary>
	/// Creates a skill of the given type with the first table row of that type (a default row when
	/// there is none).
	/// </summary>
	public CMonsterSkill CreateMonsterSkill( CUnit pUnit, stMonsterSkill.e_Type eType, bool bActive, bool bFirstUser = false )
	{
		CCardControl pCardControl = (CCardControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_CARD_CONTROL );
		stMonsterSkill sMonsterSkill = pCardControl.GetMonsterSkill( eType );
		sMonsterSkill.eType = eType;

		return AddMonsterSkill( pUnit, sMonsterSkill.iIndex, sMonsterSkill, bActive );
	}

	/// <summary>
	/// Replaces the monster's passive skills by those of its current skill set page and restarts
	/// the set's time, cycle and HP skills.
	/// </summary>
	public void CreateMonsterPassiveSkill( CUnit pUnit, bool bFirstUser )
	{
		CMonsterInfo pMonsterInfo = pUnit.pMonsterInfo;
		pMonsterInfo.ClearPassiveMonsterSkill();
		pMonsterInfo.lstDoTimeSkill.Clear();
		pMonsterInfo.lstDoActiveSkillCycle.Clear();
		pMonsterInfo.lstDoHPSkill.Clear();

		CCardControl pCardControl = (CCardControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_CARD_CONTROL );
		stMonsterSkillSet sMonsterSkillSet = pCardControl.GetMonsterSkillSet( pMonsterInfo.sCardInfo.iIndex, pMonsterInfo.iDoSkillPage );
		if( sMonsterSkillSet.lstPassive == null )
		{
			return;
		}

		for( int i = 0; i < sMonsterSkillSet.lstPassive.Count; ++i )
		{
			CreateMonsterSkill( pUnit, sMonsterSkillSet.lstPassive[i], false, bFirstUser );
		}
	}

	/// <summary>
	/// Starts the skill equipped in the slot when it is ready: the gauge (or one charge, or all of
	/// them for a use-all skill) is spent and the skill joins the player's list.
	/// </summary>
	public bool CreatePlayerSkill( CUnit pUnit, byte btSlot )
	{
		CPlayerInfo pPlayerInfo = pUnit.pPlayerInfo;
		if( pPlayerInfo.IsPossibleActiveSkill( btSlot ) == false )
		{
			return false;
		}

		CPlayerInfo.cEquipSkill pEquipSkill = pPlayerInfo.GetEquipSkillInfo( btSlot );
		CSkillControl pSkillControl = (CSkillControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_SKILL_CONTROL );
		stSkillInfo sSkillInfo = pSkillControl.GetSkillInfo( pEquipSkill.iIndex );

		Type type = typeof( CPlayerSkill ).Assembly.GetType( "CPlayerSkill" + sSkillInfo.strName.Replace( " ", string.Empty ), false, true );
		if( type == null || type.IsSubclassOf( typeof( CPlayerSkill ) ) == false )
		{
			return false;
		}

		CPlayerSkill pPlayerSkill = (CPlayerSkill)Activator.CreateInstance( type );
		pPlayerSkill.m_pUnit = pUnit;
		pPlayerSkill.m_pEquipSkill = pEquipSkill;
		pPlayerSkill.m_sSkillInfo = sSkillInfo;

		// A level past the level table falls back to level 0, as CreateGame does.
		int iLevel = pUnit.pUser.pUserInfo.GetCharacter( pUnit.sCharacterInfo.iIndex ).GetSkillLevel( sSkillInfo.iIndex );
		if( sSkillInfo.lstLevel.Count <= iLevel )
		{
			iLevel = 0;
		}
		if( iLevel < sSkillInfo.lstLevel.Count )
		{
			pPlayerSkill.sSkillLevel = sSkillInfo.lstLevel[iLevel];
		}

		if( 0 < pEquipSkill.btChargeMax && 0 < pEquipSkill.btChargeCount )
		{
			byte btUse = ( pEquipSkill.bChargeUseAll == true ) ? pEquipSkill.btChargeCount : (byte)1;
			pEquipSkill.btChargeCount -= btUse;
			if( pEquipSkill.bChargeUseAll == true )
			{
				pPlayerSkill.fBustDamage = btUse;
			}
			// A full gauge would turn into a new charge on the next frame.
			if( pEquipSkill.fMaxSkillGage <= pEquipSkill.fSkillGage )
			{
				pEquipSkill.fSkillGage = 0.0f;
			}
		}
		else
		{
			pEquipSkill.fSkillGage = 0.0f;
		}

		pPlayerInfo.btUseSkillSlot = btSlot;
		pPlayerInfo.bNoSkill = false;
		pPlayerInfo.AddSkill( pPlayerSkill );
		pPlayerSkill.Start();

		return true;
	}

	/// <summary>
	/// Sends the monster along the regen list of that name from its first point.
	/// </summary>
	public void PathActionMoveRegenPoint( CUnit pUnit, string strRegen )
	{
		CMapManager pMapManager = (CMapManager)Manager( EManagerID.MI_MAP_MANAGER );
		List<stMapRegen> lstMapRegen = pMapManager.GetlstMapRegen( strRegen );
		if( lstMapRegen == null || lstMapRegen.Count == 0 )
		{
			return;
		}

		CMonsterInfo pMonsterInfo = pUnit.pMonsterInfo;
		pMonsterInfo.SetMoveAI( lstMapRegen );
		pMonsterInfo.iPrevDoPathNo = pMonsterInfo.iDoPathNo = 0;
		pMonsterInfo.bPathMoveCompleate = false;
		pMonsterInfo.eDoPathActionSkill = CMonsterInfo.e_DoPathActionSkill.idle;
		pMonsterInfo.iFollowTargetIndex = 0;

		pUnit.SetDestination( lstMapRegen[0].v3Position );
		pUnit.Walk();
	}

	CMonsterSkill AddMonsterSkill( CUnit pUnit, int iIndex, stMonsterSkill sMonsterSkill, bool bActive )
	{
		if( pUnit == null || pUnit.pMonsterInfo == null )
		{
			return null;
		}

		Type type = typeof( CMonsterSkill ).Assembly.GetType( "CMonsterSkill" + sMonsterSkill.eType, false, true );
		if( type == null || type.IsAbstract == true || type.IsSubclassOf( typeof( CMonsterSkill ) ) == false )
		{
			return null;
		}

		CMonsterSkill pSkill = (CMonsterSkill)Activator.CreateInstance( type );
		pSkill.SetData( pUnit, iIndex, sMonsterSkill, bActive );
		pSkill.lstManager = lstManager;
		pUnit.pMonsterInfo.lstMonsterSkill.Add( pSkill );
		pSkill.Start();

		return pSkill;
	}
	#endregion

	#region update
	void UpdatePlayerSkill( CUnit pUnit )
	{
		// Backwards, since a skill may remove itself.
		List<CPlayerSkill> lstPlayerSkill = pUnit.pPlayerInfo.lstPlayerSkill;
		for( int i = lstPlayerSkill.Count - 1; i >= 0; --i )
		{
			if( i < lstPlayerSkill.Count && lstPlayerSkill[i] != null )
			{
				lstPlayerSkill[i].Update();
			}
		}
	}

	void UpdateMonsterSkill( CUnit pUnit )
	{
		// OnDestroy only marks a skill; it leaves the list here.
		List<CMonsterSkill> lstMonsterSkill = pUnit.pMonsterInfo.lstMonsterSkill;
		for( int i = 0; i < lstMonsterSkill.Count; )
		{
			CMonsterSkill pSkill = lstMonsterSkill[i];
			if( pSkill == null || pSkill.bDestroyed == true )
			{
				lstMonsterSkill.RemoveAt( i );
				continue;
			}

			pSkill.Update();
			++i;
		}
	}

	/// <summary>
	/// Time skills fire once fTime seconds after the spawn, HP skills once the HP falls to fHP
	/// percent, and each active set fires one of its skills at random every fCycle seconds.
	/// </summary>
	void UpdateSkillSet( CUnit pUnit )
	{
		CMonsterInfo pMonsterInfo = pUnit.pMonsterInfo;
		CCardControl pCardControl = (CCardControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_CARD_CONTROL );
		stMonsterSkillSet sMonsterSkillSet = pCardControl.GetMonsterSkillSet( pMonsterInfo.sCardInfo.iIndex, pMonsterInfo.iDoSkillPage );

		if( sMonsterSkillSet.lstTimeSkill != null )
		{
			for( int i = 0; i < sMonsterSkillSet.lstTimeSkill.Count; ++i )
			{
				if( pMonsterInfo.lstDoTimeSkill.Count <= i )
				{
					pMonsterInfo.lstDoTimeSkill.Add( false );
				}

				if( pMonsterInfo.lstDoTimeSkill[i] == false && sMonsterSkillSet.lstTimeSkill[i].fTime <= Time.time - pUnit.fSpawnTime )
				{
					pMonsterInfo.lstDoTimeSkill[i] = true;
					CreateMonsterSkill( pUnit, sMonsterSkillSet.lstTimeSkill[i].iSkill, true, true );
				}
			}
		}

		if( sMonsterSkillSet.lstActive != null )
		{
			for( int i = 0; i < sMonsterSkillSet.lstActive.Count; ++i )
			{
				if( pMonsterInfo.lstDoActiveSkillCycle.Count <= i )
				{
					pMonsterInfo.lstDoActiveSkillCycle.Add( 0.0f );
				}

				pMonsterInfo.lstDoActiveSkillCycle[i] += Time.deltaTime;

				stMonsterSkillSet.stActive sActive = sMonsterSkillSet.lstActive[i];
				if( sActive.fCycle <= pMonsterInfo.lstDoActiveSkillCycle[i] && sActive.lstSkill.Count > 0 )
				{
					pMonsterInfo.lstDoActiveSkillCycle[i] = 0.0f;
					CreateMonsterSkill( pUnit, sActive.lstSkill[ UnityEngine.Random.Range( 0, sActive.lstSkill.Count ) ], true, true );
				}
			}
		}

		if( sMonsterSkillSet.lstHPSkill != null )
		{
			for( int i = 0; i < sMonsterSkillSet.lstHPSkill.Count; ++i )
			{
				if( pMonsterInfo.lstDoHPSkill.Count <= i )
				{
					pMonsterInfo.lstDoHPSkill.Add( false );
				}

				if( pMonsterInfo.lstDoHPSkill[i] == false && pMonsterInfo.fHP <= pMonsterInfo.fMaxHP * sMonsterSkillSet.lstHPSkill[i].fHP * 0.01f )
				{
					pMonsterInfo.lstDoHPSkill[i] = true;
					CreateMonsterSkill( pUnit, sMonsterSkillSet.lstHPSkill[i].iSkill, true, true );
				}
			}
		}
	}

	/// <summary>
	/// Every fAICheckTime: a monster that may go for its target (path done, or move down) follows
	/// the nearest one found within its search range until that target dies; in attack range it
	/// stops (unless its attack AI is move) and attacks every fAttackSpeed seconds. Without a
	/// target it walks its path or stands.
	/// </summary>
	void UpdateMonsterAI( CUnitManager pUnitManager, CUnit pUnit )
	{
		CMonsterInfo pMonsterInfo = pUnit.pMonsterInfo;
		if( pMonsterInfo.bMotionStop == true || pMonsterInfo.bAttacked == true || pMonsterInfo.bHitted == true || pMonsterInfo.ExistsDontMoveSkill() == true )
		{
			return;
		}

		if( Time.time - pMonsterInfo.fDoAICheckTime < pMonsterInfo.sCardInfo.fAICheckTime )
		{
			return;
		}
		pMonsterInfo.fDoAICheckTime = Time.time;

		CUnit pTarget = GetFollowTarget( pUnitManager, pUnit );
		if( pTarget == null )
		{
			PathMove( pUnit );
			return;
		}

		if( pMonsterInfo.sCardInfo.fAttackRange < CDefine.GetDistance2D( pUnit.pMove.vPosition, pTarget.pMove.vPosition ) )
		{
			pUnit.SetDestination( pTarget.pMove.vPosition );
			pUnit.Walk();
			return;
		}

		if( pMonsterInfo.sCardInfo.eAttackAI != stCardInfo.e_AttackAI.move )
		{
			pUnit.Idle();
		}
		pUnit.SetTargetRotation( pUnit.pMove.vPosition, pTarget.pMove.vPosition );

		if( pMonsterInfo.sCardInfo.fAttackSpeed <= Time.time - pMonsterInfo.fDoAttackTime )
		{
			Attack( pUnit, pTarget );
		}
	}

	CUnit GetFollowTarget( CUnitManager pUnitManager, CUnit pUnit )
	{
		CMonsterInfo pMonsterInfo = pUnit.pMonsterInfo;
		CUnit pTarget = ( pMonsterInfo.iFollowTargetIndex != 0 ) ? pUnitManager.GetUnit( pMonsterInfo.iFollowTargetIndex ) : null;
		if( pTarget != null && pTarget.pUnitInfo != null && pTarget.pUnitInfo.bDied == false )
		{
			return pTarget;
		}

		pMonsterInfo.iFollowTargetIndex = 0;
		if( pMonsterInfo.IsGoTargetUser() == false )
		{
			return null;
		}

		pTarget = null;
		float fNearest = pMonsterInfo.sCardInfo.fSearchRange;
		for( int i = 0; i < pUnitManager.lstUnit.Count; ++i )
		{
			CUnit pOther = pUnitManager.lstUnit[i];
			if( pOther == null || pOther == pUnit || pOther.pUnitInfo == null || pOther.pUnitInfo.bDied == true )
			{
				continue;
			}

			bool bTarget;
			switch( pMonsterInfo.eAttackTarget )
			{
			case CMonsterInfo.e_AttackTarget.Object:
				bTarget = ( pOther.eUnitType == CUnit.e_UnitType.Object );
				break;
			case CMonsterInfo.e_AttackTarget.anything:
				bTarget = ( pOther.eUnitType == CUnit.e_UnitType.Object || pUnitManager.AttackAble( pUnit, pOther ) );
				break;
			default:
				bTarget = pUnitManager.AttackAble( pUnit, pOther );
				break;
			}

			float fDistance = CDefine.GetDistance2D( pUnit.pMove.vPosition, pOther.pMove.vPosition );
			if( bTarget == true && fDistance <= fNearest )
			{
				fNearest = fDistance;
				pTarget = pOther;
			}
		}

		if( pTarget != null )
		{
			pMonsterInfo.iFollowTargetIndex = pTarget.iIndex;
			pMonsterInfo.fDoFollowTime = Time.time;
		}

		return pTarget;
	}

	void PathMove( CUnit pUnit )
	{
		CMonsterInfo pMonsterInfo = pUnit.pMonsterInfo;
		List<stMapRegen> lstMapRegen = pMonsterInfo.lstMapRegen;
		if( pMonsterInfo.eMoveAI != stMapRegen.e_MoveAI.path || pMonsterInfo.bPathMoveCompleate == true || lstMapRegen.Count == 0 )
		{
			pUnit.Idle();
			return;
		}

		if( pMonsterInfo.iDoPathNo < lstMapRegen.Count &&
			CDefine.GetDistance2D( pUnit.pMove.vPosition, lstMapRegen[pMonsterInfo.iDoPathNo].v3Position ) <= pUnit.GetStoppingDistance() + 0.5f )
		{
			pMonsterInfo.iPrevDoPathNo = pMonsterInfo.iDoPathNo;
			++pMonsterInfo.iDoPathNo;
		}

		if( lstMapRegen.Count <= pMonsterInfo.iDoPathNo )
		{
			pMonsterInfo.bPathMoveCompleate = true;
			pUnit.Idle();
			return;
		}

		pUnit.SetDestination( lstMapRegen[pMonsterInfo.iDoPathNo].v3Position );
		pUnit.Walk();
	}

	/// <summary>
	/// Plays the attack motion; CAnimatorMonster opens the weapon for a melee hit and ends the
	/// attack with the motion. A card with a missile also fires it at the target.
	/// </summary>
	void Attack( CUnit pUnit, CUnit pTarget )
	{
		CMonsterInfo pMonsterInfo = pUnit.pMonsterInfo;
		pMonsterInfo.fDoAttackTime = Time.time;
		pMonsterInfo.bHitted = false;
		pUnit.SetAnimState( CAnimatorController.e_State.Attack );
		pMonsterInfo.bAttacked = true;

		if( pMonsterInfo.sCardInfo.iMissileIndex == 0 )
		{
			return;
		}

		CMissileManager pMissileManager = (CMissileManager)Manager( EManagerID.MI_MISSILE_MANAGER );
		stMissileInfo sMissileInfo = pMissileManager.GetMissileInfo( pMonsterInfo.sCardInfo.iMissileIndex );
		string strLaunchSound = sMissileInfo.strLaunchSound;
		for( byte b = 0; b < sMissileInfo.btCount; ++b )
		{
			pMissileManager.CreateMissile( pUnit, pTarget.pMove.vPosition, sMissileInfo.iIndex, strLaunchSound, 0,
				Time.time + sMissileInfo.fFirstDelayTime + b * sMissileInfo.fDiffDelayTime, sMissileInfo.strStartBipPosition, sMissileInfo.v3StartPosition, Vector3.zero, CUnit.e_UnitType.user );
			strLaunchSound = string.Empty;
		}
	}
	#endregion
}
