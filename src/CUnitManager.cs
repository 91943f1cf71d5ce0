/*
 * Keeps every unit of a battle in lstUnit, builds user and monster units from character and card
 * data, resolves hits and deaths, and copies model transforms into unit movement state each frame.
 * Monsters can be queued with ReserveCreateMonster, and Update then builds one per frame through
 * CreateMonster. A hit runs DamageProcess, which calls CalcDamage when no damage is given, then
 * DamageByUser, DamageToUser or DamageToMonster, and DieProcess once HP reaches 0. Damage numbers,
 * reflect, vampiric healing, drops, hit options and removal are handed to the trigger manager as
 * triggers. m_bPreLoadDamageProcess suppresses rewards, drops, user vampiric healing and the boss
 * entrance while set, and m_eLastCriticalType carries CalcDamage's critical result to DamageByUser
 * within one hit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Owns every unit of the battle and resolves combat: creation, lookup, damage, death, drops and
/// the per-frame position sync.
/// </summary>
public class CUnitManager : CManager
{
	/// <summary>
	/// Passed to CalcDamage: none lets it roll the user's critical chance, critical forces the
	/// critical multiplier without a roll.
	/// </summary>
	public enum e_CriticalType
	{
		none,
		critical,
	}

	// 예약된 몬스터 생성 정보
	class cReserveMonster
	{
		/// <summary>
		/// Map action told about the unit once it exists; CreateMonster looks it up with
		/// GetMapAction.
		/// </summary>
		public int iActionIndex;
		/// <summary>
		/// Section number handed to a CMapActWaveInvoke action together with the new unit index.
		/// </summary>
		public byte btSection;
		public int iCardIndex;
		/// <summary>
		/// Regen name; the first entry of its list gives the spawn position and the regen effect.
		/// </summary>
		public string strRegen;
		/// <summary>
		/// Yaw in degrees, turned into a rotation about the Y axis.
		/// </summary>
		public float fStartAngle;
	}

	/// <summary>
	/// Every lookup and per-frame loop below skips null entries; units join in CreateUser and
	/// CreateMonster and leave in RemoveUnit or OnDestroy.
	/// </summary>
	public List<CUnit> lstUnit;											//모든 유닛
	public GameObject goModelPlayer;									//유닛 모델의 부모
	public bool m_bPreLoadDamageProcess;								//미리 로딩용 피격/사망 처리중 (보상 없음)

	/// <summary>
	/// Pre-incremented before use, so the first unit gets 1; nothing here resets it, OnDestroy
	/// included.
	/// </summary>
	int m_iUnitIndexCount;												//유닛 인덱스 발급 (0은 없음)
	/// <summary>
	/// Set only when CreateUser builds the unit of the client's own user seq; cleared by RemoveUnit
	/// and OnDestroy. Kill rewards in DieProcess are credited to this unit.
	/// </summary>
	CUnit m_pUserUnit;													//나의 유닛
	List<cReserveMonster> m_lstReserveMonster;							//다음 프레임에 만들 몬스터
	/// <summary>
	/// Written by CalcDamage, reset at the start of every DamageProcess, read by DamageByUser to
	/// count critical hits.
	/// </summary>
	e_CriticalType m_eLastCriticalType = e_CriticalType.none;			//마지막 CalcDamage의 치명타 여부
	/// <summary>
	/// Refreshed by RaycastAim on every GetHitPoint or GetHitType call; reset to zero when the ray
	/// hits nothing.
	/// </summary>
	Vector3 m_v3HitPoint = Vector3.zero;								//조준점 아래의 월드 좌표
	/// <summary>
	/// Refreshed together with m_v3HitPoint: none on a miss, otherwise missile, unit or etc.
	/// </summary>
	CCollisionProcess.cHitInfo.e_Type m_eHitType = CCollisionProcess.cHitInfo.e_Type.none;

	public CUnitManager( EManagerID eManagerID, float fUpdateTime ) : base( eManagerID, fUpdateTime )
	{
		lstUnit = new List<CUnit>();
		m_lstReserveMonster = new List<cReserveMonster>();
		// CreateGame's warm-up kills run with this set; it clears the flag when they are done.
		m_bPreLoadDamageProcess = true;
	}

	/// <summary>
	/// Units without unit info are skipped for OnDestroy but still dropped from the list; pending
	/// reservations are cleared so none are built afterwards.
	/// </summary>
	public override void OnDestroy()
	{
		for ( int i = 0; i < lstUnit.Count; i++ )
		{
			if ( lstUnit[i] != null && lstUnit[i].pUnitInfo != null )
			{
				lstUnit[i].OnDestroy();
			}
		}
		lstUnit.Clear();
		m_lstReserveMonster.Clear();
		m_pUserUnit = null;
	}

	public override void Init()
	{
		// Every model is parented under this object in AddParentModelPlayer, so an object named
		// ModelPlayer must exist before the first unit is created.
		goModelPlayer = GameObject.Find( "ModelPlayer" );
	}

	public override IEnumerator LoadFromFile()
	{
		// Waits one frame, then reports this manager's load as complete to the game main manager.
		yield return null;

		CGameMain pGameMain = (CGameMain)Manager( EManagerID.MI_GAME_MAIN );
		pGameMain.AddManagerLoadComplete();
	}

	public override void Update()
	{
		// 예약된 몬스터는 한 프레임에 하나씩 만든다
		if ( m_lstReserveMonster.Count > 0 )
		{
			// First in, first out: the oldest reservation is built first, always at scale
			// Vector3.one.
			cReserveMonster pReserve = m_lstReserveMonster[0];
			m_lstReserveMonster.RemoveAt( 0 );
			CreateMonster( pReserve.iActionIndex, pReserve.btSection, pReserve.iCardIndex, pReserve.strRegen, Vector3.one, pReserve.fStartAngle );
		}
	}

	#region create / remove
	/// <summary>
	/// Builds the unit of one player from its character data. A skin index past the model list
	/// falls back to model 0: with two models, btSkin 1 takes lstModel[1] and btSkin 2 takes
	/// lstModel[0].
	/// </summary>
	public void CreateUser( CPlayerInfo pPlayerInfo, long lUserSeq, int iCharacterIndex, byte btSkin )
	{
		CCharacterControl pCharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_CHARACTER_CONTROL );
		CVisualManager pVisualManager = (CVisualManager)Manager( EManagerID.MI_START_INIT );
		CMapManager pMapManager = (CMapManager)Manager( EManagerID.MI_MAP_MANAGER );
		CUIManager pUIManager = (CUIManager)Manager( EManagerID.MI_UI_MANAGER );

		stCharacterInfo sCharacterInfo = pCharacterControl.GetCharacterInfo( iCharacterIndex );
		pCharacterControl.FillCard( 0, sCharacterInfo, pPlayerInfo );
		// 스킨 모델이 없으면 기본 모델
		string strModel = sCharacterInfo.lstModel[ btSkin < sCharacterInfo.lstModel.Count ? btSkin : 0 ];

		CUnit pUnit = new CUnit();
		// Indexes are issued before the visual exists, so SetUnitVisual can name the model after
		// them.
		pUnit.iIndex = ++m_iUnitIndexCount;
		pUnit.eUnitType = CUnit.e_UnitType.user;
		pUnit.pUnitInfo = pPlayerInfo;
		pUnit.lUserSeq = lUserSeq;
		pUnit.InitUnit( true );

		// Users spawn at the map's start position with no rotation, at the prefab's own scale.
		CVisual pVisual = pVisualManager.AddNotUseVisual( strModel, true, pMapManager.sMapInfo.v3StartPosition, Quaternion.identity );
		pVisual.pTransform.localScale = pVisual.v3Scale;
		SetUnitVisual( pUnit, pVisual );
		// Read after SetUnitVisual has parented the model; both the spawn point and the current
		// position take the world position.
		pUnit.pMove.vInitLocation = pUnit.pMove.vPosition = pVisual.pTransform.position;
		// 손에 든 화살은 조준할 때만 보인다
		pVisualManager.RendererEnable( pVisual.sVisualIndex, CDefine.strObject_arrow, false );

		// SetUnit is called without a null check, so a user prefab must carry a CAnimatorUser
		// somewhere in its children.
		pUnit.pAnimatorController = pVisual.pGameObject.GetComponentInChildren<CAnimatorUser>();
		pUnit.pAnimatorController.SetUnit( pUnit );
		pUnit.pNavMeshAgent = pVisual.pGameObject.GetComponentInChildren<NavMeshAgent>();
		pUnit.InitCollision();
		pUnit.pObjectShadowVisual = pUIManager.CreateAttachShadow( pUnit, null, sCharacterInfo.fShadowScale );
		// Spawn time is stamped after the shadow is created, just before the unit joins lstUnit.
		pUnit.fSpawnTime = Time.time;

		lstUnit.Add( pUnit );
		// Only the unit whose seq matches the client's own user becomes m_pUserUnit and gets its
		// HP label drawn; other users are reached through GetUnit(long) or GetOtherUserUnit.
		if ( lUserSeq == CSingleton<CClient>.Instance.pUser.lUserSeq )
		{
			m_pUserUnit = pUnit;
			pUIManager.UpdateHPBarLabel( pUnit );
		}
	}

	/// <summary>
	/// Builds a monster, mercenary or object from a card at the start of the named regen. An
	/// unknown card (index 0) returns null before an index is issued or anything is created.
	/// </summary>
	public CUnit CreateMonster( int iActionIndex, int iSection, int iCardIndex, string strRegen, Vector3 v3Scale, float fStartAngle )
	{
		CCardControl pCardControl = (CCardControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_CARD_CONTROL );
		stCardInfo sCardInfo = pCardControl.GetCardInfo( iCardIndex );
		if ( sCardInfo.iIndex == 0 )
		{
			return null;
		}

		CVisualManager pVisualManager = (CVisualManager)Manager( EManagerID.MI_START_INIT );
		CMapManager pMapManager = (CMapManager)Manager( EManagerID.MI_MAP_MANAGER );
		CAIManager pAIManager = (CAIManager)Manager( EManagerID.MI_AI_MANAGER );
		CUIManager pUIManager = (CUIManager)Manager( EManagerID.MI_UI_MANAGER );

		List<stMapRegen> lstRegen = pMapManager.GetlstMapRegen( strRegen );
		Vector3 v3Position = Vector3.zero;
		// With no regen list or an empty one, the unit spawns at the world origin and no regen
		// effect is played.
		if ( lstRegen != null && lstRegen.Count > 0 )
		{
			v3Position = lstRegen[0].v3Position;
		}
		Quaternion qRotation = Quaternion.Euler( 0f, fStartAngle, 0f );

		CMonsterInfo pMonsterInfo = new CMonsterInfo();
		pCardControl.FillCard( 0, sCardInfo, pMonsterInfo );
		pMonsterInfo.strRegenIndex = strRegen;

		CUnit pUnit = new CUnit();
		pUnit.iIndex = ++m_iUnitIndexCount;
		// Mercenary cards fight on the user's side (see IsEnemySide); object cards and every other
		// card type become enemy-side units.
		switch ( sCardInfo.eType )
		{
		case stCardInfo.e_Type.mercenary:	pUnit.eUnitType = CUnit.e_UnitType.mercenary;	break;
		case stCardInfo.e_Type.Object:		pUnit.eUnitType = CUnit.e_UnitType.Object;		break;
		default:							pUnit.eUnitType = CUnit.e_UnitType.monster;		break;
		}
		pUnit.pUnitInfo = pMonsterInfo;
		pUnit.InitUnit( true );

		CVisual pVisual = pVisualManager.AddNotUseVisual( sCardInfo.strModelFile, true, v3Position, qRotation );
		// 모델 크기 = 배치 크기 x 프리팹 크기 x 카드 크기 (0은 1)
		float fModelSize = ( sCardInfo.fModelSize != 0f ) ? sCardInfo.fModelSize : 1f;
		// Each axis is placement scale times prefab scale times card size, where a card size of 0
		// counts as 1. Example: v3Scale (1,1,1), prefab (2,2,2), fModelSize 1.5 gives (3,3,3).
		pVisual.pTransform.localScale = new Vector3( v3Scale.x * pVisual.v3Scale.x, v3Scale.y * pVisual.v3Scale.y, v3Scale.z * pVisual.v3Scale.z ) * fModelSize;
		// Part textures are restored before the card's own are applied, so a reused model does not
		// keep the previous card's parts.
		pVisualManager.RestoreMonsterPartTexture( pVisual.sVisualIndex );
		pVisualManager.SetMonsterPartTexture( pVisual.sVisualIndex, sCardInfo.dicTexturePart );
		SetUnitVisual( pUnit, pVisual );
		// 재사용된 모델은 사라질 때의 투명도가 남아 있다
		pVisualManager.RestoreShader( pVisual.sVisualIndex );
		// Spawn point, current position and rotation are read from the transform, so they match
		// the regen position and fStartAngle.
		pUnit.pMove.vInitLocation = pUnit.pMove.vPosition = pVisual.pTransform.position;
		pUnit.pMove.vRotation = pVisual.pTransform.eulerAngles;

		// Objects may carry no CAnimatorMonster; then no animator or NavMeshAgent is wired up and
		// the agent is left as it is.
		pUnit.pAnimatorController = pVisual.pGameObject.GetComponentInChildren<CAnimatorMonster>();
		pUnit.pNavMeshAgent = pVisual.pGameObject.GetComponentInChildren<NavMeshAgent>();
		if ( pUnit.pAnimatorController != null )
		{
			pUnit.GetAnimatorMonster().pNavMeshAgent = pUnit.pNavMeshAgent;
			pUnit.pAnimatorController.SetUnit( pUnit );
			// 재사용된 모델은 죽을 때 꺼진 NavMeshAgent를 다시 켠다
			pUnit.NavMeshAgentEnable( true );
		}
		// Spawn position and rotation are kept on the monster info alongside the movement state.
		pMonsterInfo.bCreatePosition = true;
		pMonsterInfo.v3CreatePosition = v3Position;
		pMonsterInfo.v3CreateRotation = qRotation.eulerAngles;
		pUnit.AnimatorMonsterStart();
		pUnit.InitCollision();

		// The whole regen list goes to the move AI, while only its first entry was used for the
		// spawn point.
		pMonsterInfo.SetMoveAI( lstRegen );
		pUnit.pObjectShadowVisual = pUIManager.CreateAttachShadow( pUnit, null, sCardInfo.fShadowScale );
		pUnit.fSpawnTime = Time.time;
		lstUnit.Add( pUnit );

		// A new monster starts on skill page 0, so the passive and create-use skills below come
		// from the first page.
		pMonsterInfo.iDoSkillPage = 0;
		pAIManager.CreateMonsterPassiveSkill( pUnit, true );
		stMonsterSkillSet sMonsterSkillSet = pCardControl.GetMonsterSkillSet( sCardInfo.iIndex, pMonsterInfo.iDoSkillPage );
		// A create-use skill of 0 means none.
		if ( sMonsterSkillSet.iCreateUseSkill != 0 )
		{
			pAIManager.CreateMonsterSkill( pUnit, sMonsterSkillSet.iCreateUseSkill, true, true, true, false );
		}

		// 보스가 나오면 그 맵의 보스 등장 연출 (boss_apper의 index는 맵 index)
		CCameraManager pCameraManager = (CCameraManager)Manager( EManagerID.MI_CAMERA_MANAGER );
		// The boss entrance runs only outside the warm-up pass, for a boss-grade card, on a map
		// that has a boss appear entry with a non-zero index, and while the event state is
		// playing.
		if ( m_bPreLoadDamageProcess == false && sCardInfo.eGrade == stCardInfo.e_Grade.boss && pCameraManager.GetBossAppear( pMapManager.sMapInfo.iIndex ).iIndex != 0
			&& CSingleton<CState>.Instance.EventState == CState.E_EVENT_STATES.ESTATE_PLAYING )
		{
			pCameraManager.SelectBossApeear( pMapManager.sMapInfo.iIndex );
			CSingleton<CState>.Instance.ChangeEventState( CState.E_EVENT_STATES.ESTATE_BOSS_APPEAR );
			CSingleton<CState>.Instance.AddEventStateChangeTime( 0f, true );
		}

		// The regen effect comes from the first regen entry and plays at the spawn position at
		// scale 1.
		if ( lstRegen != null && lstRegen.Count > 0 && string.IsNullOrEmpty( lstRegen[0].strRegenEffect ) == false )
		{
			pUIManager.AddDamageFX( lstRegen[0].strRegenEffect, v3Position, 1f );
		}

		// 생성한 액션에 유닛을 알린다
		CMapAction pMapAction = pMapManager.GetMapAction( iActionIndex );
		// Only create-monster and wave-invoke actions record the unit; any other action, or none,
		// gets nothing.
		if ( pMapAction is CMapActCreateMonster )
		{
			( (CMapActCreateMonster)pMapAction ).SetSaveUnit( pUnit.iIndex );
		}
		else if ( pMapAction is CMapActWaveInvoke )
		{
			( (CMapActWaveInvoke)pMapAction ).SetSaveUnit( pUnit.iIndex, (byte)iSection );
		}

		return pUnit;
	}

	/// <summary>
	/// Puts the model under goModelPlayer and names it after the unit index, so pooled copies of
	/// one prefab keep distinct names; the root stays reachable as a socket under its new name.
	/// </summary>
	void SetUnitVisual( CUnit pUnit, CVisual pVisual )
	{
		// Parenting comes first so the name and socket below belong to the model as placed under
		// goModelPlayer.
		AddParentModelPlayer( pVisual );
		string strName = pVisual.pGameObject.name;
		// Only the text after the last " : " is kept. Example: a reused model named "3 : Model"
		// given to unit 7 becomes "7 : Model", not "7 : 3 : Model".
		int iPos = strName.LastIndexOf( " : " );
		if ( iPos >= 0 )
		{
			strName = strName.Substring( iPos + 3 );
		}
		pVisual.pGameObject.name = pUnit.iIndex + " : " + strName;
		if ( pVisual.dicBipSocket != null )
		{
			// The dictionary indexer adds the entry or overwrites one that is already there under
			// the same name.
			pVisual.dicBipSocket[ pVisual.pGameObject.name ] = pVisual.pTransform;
		}

		pUnit.pVisual = pVisual;
		// The unit keeps both the visual and its index; RemoveUnit and the triggers work through
		// the index.
		pUnit.sVisualIndex = pVisual.sVisualIndex;
	}

	public void AddParentModelPlayer( CVisual pVisual )
	{
		// Assigning Transform.parent keeps the model's world position, so the spawn point is
		// unchanged.
		pVisual.pTransform.parent = goModelPlayer.transform;
	}

	public void ReserveCreateMonster( int iActionIndex, byte btSection, int iCardIndex, string strRegen, float fStartAngle = 0f )
	{
		// Only the arguments are stored; card lookup and every check run later in CreateMonster,
		// one reservation per Update.
		cReserveMonster pReserve = new cReserveMonster();
		pReserve.iActionIndex = iActionIndex;
		pReserve.btSection = btSection;
		pReserve.iCardIndex = iCardIndex;
		pReserve.strRegen = strRegen;
		pReserve.fStartAngle = fStartAngle;
		m_lstReserveMonster.Add( pReserve );
	}

	public void ClearReserveCreateMonster()
	{
		// Drops reservations that have not been built yet; units already created are not touched.
		m_lstReserveMonster.Clear();
	}

	/// <summary>
	/// A missing index is ignored. bClearTrigger also drops the unit's pending triggers, for a unit
	/// removed before its own death triggers have run.
	/// </summary>
	public void RemoveUnit( int iIndex, bool bClearTrigger = false )
	{
		// GetUnit(int) is a linear scan, so an index that was already removed simply returns here.
		CUnit pUnit = GetUnit( iIndex );
		if ( pUnit == null )
		{
			return;
		}

		CVisualManager pVisualManager = (CVisualManager)Manager( EManagerID.MI_START_INIT );
		// Triggers are removed under both the unit index and the visual index.
		if ( bClearTrigger )
		{
			CTriggerManager pTriggerManager = (CTriggerManager)Manager( EManagerID.MI_TRIGGER_MANAGER );
			pTriggerManager.RemoveTrigger( pUnit.iIndex );
			pTriggerManager.RemoveTrigger( pUnit.sVisualIndex );
		}

		// Collision is switched off and the animator detached from the unit before its visuals are
		// released.
		pUnit.EnableAllCollision( false );
		if ( pUnit.pAnimatorController != null )
		{
			pUnit.pAnimatorController.SetUnit( null );
		}
		if ( pUnit.pDangerMark != null )
		{
			// Danger mark, shadow and model are marked unused rather than destroyed;
			// CreateMonster's comments show such models coming back through AddNotUseVisual.
			pVisualManager.SetUseVisual( pUnit.pDangerMark.sVisualIndex, false );
		}
		if ( pUnit.pObjectShadowVisual != null )
		{
			pVisualManager.SetUseVisual( pUnit.pObjectShadowVisual.sVisualIndex, false );
		}
		pVisualManager.DestroyVisual( pUnit.sText );
		pVisualManager.SetUseVisual( pUnit.sVisualIndex, false );

		// The unit's own OnDestroy runs before it leaves the list; the user reference is cleared
		// only if it pointed at this unit.
		pUnit.OnDestroy();
		lstUnit.Remove( pUnit );
		if ( m_pUserUnit == pUnit )
		{
			m_pUserUnit = null;
		}
	}

	/// <summary>
	/// Warms up the drop models, so the first drop of the stage does not load its prefab mid-fight.
	/// </summary>
	public void lackProcess()
	{
		CItemControl pItemControl = (CItemControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_ITEM_CONTROL );
		CVisualManager pVisualManager = (CVisualManager)Manager( EManagerID.MI_START_INIT );
		// Five drop types are warmed up; a type whose item index is 0 has no item and is skipped.
		CItem.e_ItemType[] arrType = { CItem.e_ItemType.upgrade, CItem.e_ItemType.gold, CItem.e_ItemType.fever, CItem.e_ItemType.recoverHp, CItem.e_ItemType.ruby };
		for ( int i = 0; i < arrType.Length; i++ )
		{
			stDropItem sDropItem = pItemControl.GetTypeItem( arrType[i] );
			if ( sDropItem.iIndex != 0 )
			{
				pVisualManager.PreLoadVisual( sDropItem.strModel, goModelPlayer, true );
			}
		}
	}
	#endregion

	#region lookup
	/// <summary>
	/// Linear scan returning the first match or null. Calling GetUnit with an int-typed argument,
	/// such as a literal, picks this overload rather than the user-seq one.
	/// </summary>
	public CUnit GetUnit( int iIndex )
	{
		for ( int i = 0; i < lstUnit.Count; i++ )
		{
			if ( lstUnit[i] != null && lstUnit[i].iIndex == iIndex )
			{
				return lstUnit[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Matches only user units; pass a long to reach this overload.
	/// </summary>
	public CUnit GetUnit( long lUserSeq )
	{
		for ( int i = 0; i < lstUnit.Count; i++ )
		{
			if ( lstUnit[i] != null && lstUnit[i].eUnitType == CUnit.e_UnitType.user && lstUnit[i].lUserSeq == lUserSeq )
			{
				return lstUnit[i];
			}
		}
		return null;
	}

	public CUnit GetUserUnit()
	{
		return m_pUserUnit;
	}

	/// <summary>
	/// First user unit whose seq differs from lUserSeq, or null when there is none.
	/// </summary>
	public CUnit GetOtherUserUnit( long lUserSeq )
	{
		for ( int i = 0; i < lstUnit.Count; i++ )
		{
			if ( lstUnit[i] != null && lstUnit[i].eUnitType == CUnit.e_UnitType.user && lstUnit[i].lUserSeq != lUserSeq )
			{
				return lstUnit[i];
			}
		}
		return null;
	}

	public CUnit GetBossUnit()
	{
		for ( int i = 0; i < lstUnit.Count; i++ )
		{
			CUnit pUnit = lstUnit[i];
			// First non-user unit that is alive and of boss grade; with two bosses, the one
			// earlier in lstUnit wins.
			if ( pUnit != null && pUnit.eUnitType != CUnit.e_UnitType.user && pUnit.pUnitInfo != null && pUnit.pUnitInfo.bDied == false
				&& pUnit.sCardInfo.eGrade == stCardInfo.e_Grade.boss )
			{
				return pUnit;
			}
		}
		return null;
	}

	/// <summary>
	/// Appends to the caller's list without clearing it; dead units with that card are included,
	/// users never.
	/// </summary>
	public void GetCardUnit( int iCardIndex, ref List<CUnit> lstCardUnit )
	{
		for ( int i = 0; i < lstUnit.Count; i++ )
		{
			if ( lstUnit[i] != null && lstUnit[i].eUnitType != CUnit.e_UnitType.user && lstUnit[i].sCardInfo.iIndex == iCardIndex )
			{
				lstCardUnit.Add( lstUnit[i] );
			}
		}
	}
	#endregion

	#region per frame
	public void UpdatePosition()
	{
		for ( int i = 0; i < lstUnit.Count; i++ )
		{
			CUnit pUnit = lstUnit[i];
			if ( pUnit == null || pUnit.pMove == null || pUnit.pVisual == null )
			{
				continue;
			}
			// The previous position is last frame's synced value, so vPosition minus vPrePosition
			// is the move over one sync.
			pUnit.pMove.vPrePosition = pUnit.pMove.vPosition;
			pUnit.pMove.vPosition = pUnit.pVisual.pTransform.position;
			pUnit.pMove.vRotation = pUnit.pVisual.pTransform.eulerAngles;
		}
		// Shadows follow only after every position has been copied.
		UpdateAllShadowPosition();
	}

	public void UpdateAllShadowPosition()
	{
		CUIManager pUIManager = (CUIManager)Manager( EManagerID.MI_UI_MANAGER );
		for ( int i = 0; i < lstUnit.Count; i++ )
		{
			if ( lstUnit[i] != null && lstUnit[i].pObjectShadowVisual != null )
			{
				pUIManager.UpdatePositionToShadow( lstUnit[i].pObjectShadowVisual, lstUnit[i].pVisual );
			}
		}
	}

	public void AllMonsterMotionStop()
	{
		for ( int i = 0; i < lstUnit.Count; i++ )
		{
			CUnit pUnit = lstUnit[i];
			// Every non-user unit is frozen, mercenaries, objects and dead units included:
			// flagged, pathing off, weapon zone off, animation at speed 0.
			if ( pUnit == null || pUnit.eUnitType == CUnit.e_UnitType.user || pUnit.pUnitInfo == null )
			{
				continue;
			}
			pUnit.pUnitInfo.bMotionStop = true;
			pUnit.NavMeshAgentEnable( false );
			pUnit.EnableCollision( CCollisionProcess.e_CollisionPart.WEAPON, false );
			pUnit.SetAnimSpeed( 0f );
		}
	}

	public void AllMonsterMostionStart()
	{
		for ( int i = 0; i < lstUnit.Count; i++ )
		{
			CUnit pUnit = lstUnit[i];
			// Dead units stay frozen; live users only get their body zone back, and their motion
			// flag is left untouched.
			if ( pUnit == null || pUnit.pUnitInfo == null || pUnit.pUnitInfo.bDied )
			{
				continue;
			}
			// The revived user: a blow that landed after its death (a missile in flight, a swing under way)
			// left its body zone off, as CCollisionProcess keeps a dead unit's zones off.
			if ( pUnit.eUnitType == CUnit.e_UnitType.user )
			{
				pUnit.EnableOnOneHitCollision( CCollisionProcess.e_CollisionPart.BODY );
				continue;
			}
			pUnit.pUnitInfo.bMotionStop = false;
			pUnit.NavMeshAgentEnable( true );
			// Animation speed is set back from the monster's current motion instead of to a fixed
			// 1.
			pUnit.SetMonsterCurrentMotionSpeed( CAnimatorController.e_State.None );
		}
	}

	/// <summary>
	/// Absolute time at which a move from v3Start to v3End at fSpeed m/s arrives.
	/// </summary>
	public float CalcMoveEndTime( Vector3 v3Start, Vector3 v3End, float fSpeed )
	{
		// A zero or negative speed returns now. Example: 10 m at 5 m/s started now gives Time.time
		// + 2.
		if ( fSpeed <= 0f )
		{
			return Time.time;
		}
		return Time.time + Vector3.Distance( v3Start, v3End ) / fSpeed;
	}
	#endregion

	#region search
	// 몬스터와 오브젝트가 한 편, 유저와 용병이 다른 편
	static bool IsEnemySide( CUnit pUnit )
	{
		// Monsters and objects share one side; users and mercenaries, the other enum values here,
		// form the opposite side.
		return pUnit.eUnitType == CUnit.e_UnitType.monster || pUnit.eUnitType == CUnit.e_UnitType.Object;
	}

	static bool IsUnBeatable( CUnit pUnit )
	{
		// Either timed window still running makes the unit invulnerable; for non-users a live
		// unbeatableOn skill does too, whatever the time.
		if ( pUnit.pUnitInfo.fUnBeatableTime > Time.time || pUnit.pUnitInfo.fUnBeatableFinalShot > Time.time )
		{
			return true;
		}
		return pUnit.eUnitType != CUnit.e_UnitType.user && HaveSkill( pUnit, stMonsterSkill.e_Type.unbeatableOn );
	}

	static bool HaveSkill( CUnit pUnit, stMonsterSkill.e_Type eType )
	{
		// Reads pMonsterInfo, so every caller here passes a non-user unit; a skill that exists but
		// is destroyed does not count.
		CMonsterSkill pSkill = pUnit.pMonsterInfo.GetHaveMonsterSkill( eType );
		return pSkill != null && pSkill.bDestroyed == false;
	}

	/// <summary>
	/// Opposite sides only. bCheckDie also refuses a dead target, bCheckUnBeatable an invulnerable
	/// one (the searches and area damages ask both).
	/// </summary>
	public bool AttackAble( CUnit pAttackUnit, CUnit pTargetUnit, bool bCheckDie = false, bool bCheckUnBeatable = false )
	{
		if ( pAttackUnit == null || pTargetUnit == null || pAttackUnit == pTargetUnit )
		{
			return false;
		}
		if ( pAttackUnit.pUnitInfo == null || pTargetUnit.pUnitInfo == null )
		{
			return false;
		}
		// Example: a mercenary may attack a monster or an object, but not a user or another
		// mercenary.
		if ( IsEnemySide( pAttackUnit ) == IsEnemySide( pTargetUnit ) )
		{
			return false;
		}
		if ( bCheckDie && pTargetUnit.pUnitInfo.bDied )
		{
			return false;
		}
		if ( bCheckUnBeatable && IsUnBeatable( pTargetUnit ) )
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Nearest attackable unit; bCheckRange limits it to the unit's search range, bCheckDie skips
	/// the dead.
	/// </summary>
	public CUnit SearchToNearestEnemy( CUnit pUnit, bool bCheckRange, bool bCheckDie )
	{
		// Users search by their player range, every other unit by its card range.
		float fRange = ( pUnit.eUnitType == CUnit.e_UnitType.user ) ? pUnit.pPlayerInfo.fSearchRange : pUnit.sCardInfo.fSearchRange;
		CUnit pNearest = null;
		float fNearest = float.MaxValue;
		for ( int i = 0; i < lstUnit.Count; i++ )
		{
			if ( AttackAble( pUnit, lstUnit[i], bCheckDie, false ) == false )
			{
				continue;
			}
			float fDistance = CDefine.GetDistance2D( pUnit.pMove.vPosition, lstUnit[i].pMove.vPosition );
			// Range is checked on the XZ distance only when bCheckRange is set; invulnerable
			// targets are not excluded.
			if ( bCheckRange && fRange < fDistance )
			{
				continue;
			}
			// Strict less-than keeps the earlier unit on equal distances.
			if ( fDistance < fNearest )
			{
				fNearest = fDistance;
				pNearest = lstUnit[i];
			}
		}
		return pNearest;
	}

	/// <summary>
	/// Auto-fire target: the nearest live, hittable enemy within the user's search range that does
	/// not refuse auto targeting.
	/// </summary>
	public CUnit AutoFireSearchToNearestEnemy( CUnit pUnit )
	{
		CUnit pNearest = null;
		// Starting at the search range with less-than-or-equal accepts a target exactly at the
		// range, and on equal distances the later unit in the list wins.
		float fNearest = pUnit.pPlayerInfo.fSearchRange;
		for ( int i = 0; i < lstUnit.Count; i++ )
		{
			CUnit pTarget = lstUnit[i];
			if ( AttackAble( pUnit, pTarget, true, true ) == false )
			{
				continue;
			}
			// A live autoTargetFalse skill keeps a monster out of auto fire even when it is in
			// range.
			if ( pTarget.eUnitType != CUnit.e_UnitType.user && HaveSkill( pTarget, stMonsterSkill.e_Type.autoTargetFalse ) )
			{
				continue;
			}
			float fDistance = CDefine.GetDistance2D( pUnit.pMove.vPosition, pTarget.pMove.vPosition );
			if ( fDistance <= fNearest )
			{
				fNearest = fDistance;
				pNearest = pTarget;
			}
		}
		return pNearest;
	}

	/// <summary>
	/// World point under the aim marker (zero when the ray hits nothing).
	/// </summary>
	public Vector3 GetHitPoint()
	{
		// Each call casts a new ray; the cached field is only its result.
		RaycastAim();
		return m_v3HitPoint;
	}

	public CCollisionProcess.cHitInfo.e_Type GetHitType()
	{
		RaycastAim();
		return m_eHitType;
	}

	void RaycastAim()
	{
		// Reset first, so a miss leaves zero and none.
		m_v3HitPoint = Vector3.zero;
		m_eHitType = CCollisionProcess.cHitInfo.e_Type.none;

		CUIManager pUIManager = (CUIManager)Manager( EManagerID.MI_UI_MANAGER );
		CCameraManager pCameraManager = (CCameraManager)Manager( EManagerID.MI_CAMERA_MANAGER );
		// The aim marker's UI position is turned into screen space, then into a ray from the main
		// camera.
		Vector3 v3Screen = CDefine.ConvertPosUItoScreen( pUIManager.pGamePlayUI.GetLocalPosition( CDefine.strObject_aim_set ) );
		Ray ray = pCameraManager.GetCamera( CCameraManager.E_CAMERA.CAMERA_MAIN ).ScreenPointToRay( v3Screen );
		RaycastHit hit;
		if ( Physics.Raycast( ray, out hit ) == false )
		{
			return;
		}

		m_v3HitPoint = hit.point;
		m_eHitType = CCollisionProcess.cHitInfo.e_Type.etc;
		// A collider that reports a missile is classed as a missile even if it also reports a
		// unit; a hit with neither is etc.
		CCollisionProcess pCollisionProcess = hit.collider.GetComponent<CCollisionProcess>();
		if ( pCollisionProcess != null && pCollisionProcess.GetMissile() != null )
		{
			m_eHitType = CCollisionProcess.cHitInfo.e_Type.missile;
		}
		else if ( pCollisionProcess != null && pCollisionProcess.GetUnit() != null )
		{
			m_eHitType = CCollisionProcess.cHitInfo.e_Type.unit;
		}
	}
	#endregion

	#region combat
	/// <summary>
	/// Damage of one hit. fDamage 0 means the attacker's attack; fRate (0 = 1) scales it, as do
	/// the missile's attack factor, the skill and fFactor. Defence is subtracted (at least 1 is
	/// left), then the user's critical (a percent; x2 plus fCriticalDamage) or, for a user target,
	/// its damage reductions. eCriticalType none rolls the critical; the result is kept for
	/// DamageProcess.
	/// </summary>
	public float CalcDamage( CUnit pAttackUnit, CUnit pTargetUnit, float fDamage, e_CriticalType eCriticalType, float fRate, int iMissileIndex, int iSkillIndex, float fFactor = 1f )
	{
		// Example: attack 100, fRate 0 (so 1), missile factor 1.2, user skill fAttack 150 plus
		// level bonus 0.1 with fSkillDamage 0.2: 100 x 1.2 x 1.6 x 1.2 = 230.4; minus defence 30
		// is 200.4; a critical with fCriticalDamage 0.5 gives x 2.5 = 501.
		float fValue = ( fDamage != 0f ) ? fDamage : pAttackUnit.pUnitInfo.fAttack;
		if ( fRate != 0f )
		{
			fValue *= fRate;
		}

		if ( iMissileIndex != 0 )
		{
			CMissileManager pMissileManager = (CMissileManager)Manager( EManagerID.MI_MISSILE_MANAGER );
			stMissileInfo sMissileInfo = pMissileManager.GetMissileInfo( iMissileIndex );
			if ( sMissileInfo.iIndex != 0 && sMissileInfo.fAttackFactor != 0f )
			{
				// A missile with index 0 or attack factor 0 leaves the value unchanged.
				fValue *= sMissileInfo.fAttackFactor;
			}
		}

		if ( iSkillIndex != 0 )
		{
			if ( pAttackUnit.eUnitType == CUnit.e_UnitType.user )
			{
				CSkillControl pSkillControl = (CSkillControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_SKILL_CONTROL );
				stSkillInfo sSkillInfo = pSkillControl.GetSkillInfo( iSkillIndex );
				if ( sSkillInfo.iIndex != 0 )
				{
					// 스킬 공격력은 % (150 = 1.5배), 0은 100%
					float fSkillRate = ( sSkillInfo.fAttack != 0f ) ? sSkillInfo.fAttack * 0.01f : 1f;
					// The level bonus is added to the skill rate, not multiplied: 1.5 + 0.1 = 1.6.
					CPlayerSkill pPlayerSkill = pAttackUnit.pPlayerInfo.GetHavePlayerSkill( iSkillIndex );
					if ( pPlayerSkill != null )
					{
						fSkillRate += pPlayerSkill.sSkillLevel.fAttackAddDamage;
					}
					fValue *= fSkillRate * ( 1f + pAttackUnit.pPlayerInfo.fSkillDamage );
				}
			}
			else
			{
				CCardControl pCardControl = (CCardControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_CARD_CONTROL );
				stMonsterSkill sMonsterSkill = pCardControl.GetMonsterSkill( iSkillIndex );
				// Monster skill damage is a percent too; 0 leaves the value unchanged.
				if ( sMonsterSkill.fDamagePercent != 0f )
				{
					fValue *= sMonsterSkill.fDamagePercent * 0.01f;
				}
			}
		}

		fValue *= fFactor;
		fValue -= pTargetUnit.pUnitInfo.fDeffence;
		// The floor of 1 applies before the critical and the reductions, so those can still bring
		// the result down, even to 0 after flooring.
		if ( fValue < 1f )
		{
			fValue = 1f;
		}

		// A passed critical is kept as is; only none is rolled, and only for a user attacker.
		m_eLastCriticalType = eCriticalType;
		if ( pAttackUnit.eUnitType == CUnit.e_UnitType.user )
		{
			// Random.Range over 0 to 100 as floats: fCritical 25 gives about a quarter of hits,
			// 100 or more gives every hit.
			if ( eCriticalType == e_CriticalType.none && Random.Range( 0f, 100f ) < pAttackUnit.pPlayerInfo.fCritical )
			{
				m_eLastCriticalType = e_CriticalType.critical;
			}
			if ( m_eLastCriticalType == e_CriticalType.critical )
			{
				fValue *= 2f + pAttackUnit.pPlayerInfo.fCriticalDamage;
			}
		}

		if ( pTargetUnit.eUnitType == CUnit.e_UnitType.user )
		{
			CPlayerInfo pPlayerInfo = pTargetUnit.pPlayerInfo;
			// Missile hits use the ranged reduction, all others the melee one. Example: 200 with
			// fDamageReduce 0.1 and melee 0.2 gives 200 x 0.9 x 0.8 = 144.
			float fReduce = ( iMissileIndex != 0 ) ? pPlayerInfo.fRangeDamageReduce : pPlayerInfo.fMeleeDamageReduce;
			fValue *= ( 1f - pPlayerInfo.fDamageReduce ) * ( 1f - fReduce );
		}

		return Mathf.Floor( fValue );
	}

	/// <summary>
	/// One hit of pAttackUnit on pTargetUnit. fDamage 0 is computed by CalcDamage; fDamagePercent
	/// (0 = none) is the hit part's multiplier. Lowers HP, shows the number and HP bar, runs the hit
	/// reaction, skill and hit options, reflect, vampiric and damage drops, then DieProcess at 0 HP.
	/// </summary>
	public void DamageProcess( CUnit pAttackUnit, CUnit pTargetUnit, Vector3 v3Point, float fDamage, bool bFirst = false,
		CCollisionProcess.e_CollisionPart ePart = CCollisionProcess.e_CollisionPart.BODY, float fDamagePercent = 0f, float fSlowPercent = 0f,
		int iMissileIndex = 0, int iSkillIndex = 0, float fFactor = 1f, CInput.e_AutoFire eAutoFire = CInput.e_AutoFire.none,
		stMissileInfo.e_damageType eDamageType = stMissileInfo.e_damageType.NONE )
	{
		// Missing units or a dead target end the hit before any state changes.
		if ( pAttackUnit == null || pAttackUnit.pUnitInfo == null || pTargetUnit == null || pTargetUnit.pUnitInfo == null || pTargetUnit.pUnitInfo.bDied )
		{
			return;
		}
		// Invulnerable or rolling targets take nothing, not even the damage number.
		if ( IsUnBeatable( pTargetUnit ) || pTargetUnit.pUnitInfo.bRoll )
		{
			return;
		}

		bool bUserTarget = ( pTargetUnit.eUnitType == CUnit.e_UnitType.user );
		if ( bUserTarget == false )
		{
			// A non-skill hit is ignored by a normalAttackImmune monster; a hit off the weak point
			// is ignored by an onlyWeakpointDamageOn monster.
			if ( iSkillIndex == 0 && HaveSkill( pTargetUnit, stMonsterSkill.e_Type.normalAttackImmune ) )
			{
				return;
			}
			if ( ePart != CCollisionProcess.e_CollisionPart.WEAK_POINT && HaveSkill( pTargetUnit, stMonsterSkill.e_Type.onlyWeakpointDamageOn ) )
			{
				return;
			}
		}

		// Reset so a caller-supplied fDamage, which skips CalcDamage, is never counted as
		// critical.
		m_eLastCriticalType = e_CriticalType.none;
		if ( fDamage == 0f )
		{
			fDamage = CalcDamage( pAttackUnit, pTargetUnit, 0f, e_CriticalType.none, 0f, iMissileIndex, iSkillIndex, fFactor );
		}
		if ( fDamagePercent != 0f && ( bUserTarget || HaveSkill( pTargetUnit, stMonsterSkill.e_Type.damagePercentImmune ) == false ) )
		{
			// The part multiplier applies after CalcDamage and is floored: 120 x 1.5 = 180.
			// damagePercentImmune monsters take the unscaled damage; users are always scaled.
			fDamage = Mathf.Floor( fDamage * fDamagePercent );
		}

		CTriggerManager pTriggerManager = (CTriggerManager)Manager( EManagerID.MI_TRIGGER_MANAGER );

		// HP before the hit is kept for the boss HP bar and for monster reflect, which works from
		// HP actually lost.
		float fPrevHP = pTargetUnit.pUnitInfo.fHP;
		pTargetUnit.pUnitInfo.fHP -= fDamage;
		if ( pTargetUnit.pUnitInfo.fHP < 0f )
		{
			// HP never drops below 0, so overkill is not carried further.
			pTargetUnit.pUnitInfo.fHP = 0f;
		}
		pTargetUnit.pUnitInfo.iAttackedUnitIndex = pAttackUnit.iIndex;
		// The last attacker and skill are recorded on the target.
		pTargetUnit.pUnitInfo.iAttackedSkillIndex = iSkillIndex;

		// 도트 데미지는 자기 숫자를 따로 표시하고 피격 동작도 없다
		bool bPoison = ( eDamageType == stMissileInfo.e_damageType.POISON );
		if ( bPoison == false )
		{
			// The floating number shows the full damage, not the HP actually lost.
			pTriggerManager.CreateTrigger( new CTriggerAdd3DDamage( Time.time, 0f, v3Point, (int)fDamage ) );
		}

		if ( pAttackUnit.eUnitType == CUnit.e_UnitType.user )
		{
			// The attacker side runs before the target side, whatever the target type.
			DamageByUser( pAttackUnit, pTargetUnit, v3Point, fDamage, bFirst, fSlowPercent, iSkillIndex );
		}

		if ( bUserTarget )
		{
			// Users and all other units take different follow-ups; mercenaries and objects go to
			// DamageToMonster.
			DamageToUser( pAttackUnit, pTargetUnit, fDamage, bPoison );
		}
		else
		{
			DamageToMonster( pAttackUnit, pTargetUnit, fPrevHP, ePart, iMissileIndex, iSkillIndex, bPoison );
		}

		// 몬스터 스킬의 부가 효과 (기절, 빙결, 넉백...)
		if ( pAttackUnit.eUnitType != CUnit.e_UnitType.user && iSkillIndex != 0 )
		{
			CCardControl pCardControl = (CCardControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_CARD_CONTROL );
			stMonsterSkill sMonsterSkill = pCardControl.GetMonsterSkill( iSkillIndex );
			// Any non-user attacker's skill with an option queues it as a trigger;
			// SkillHitAfterOption later applies it unless the target is immune.
			if ( sMonsterSkill.eOption != stMonsterSkill.e_Option.none )
			{
				pTriggerManager.CreateTrigger( new CTriggerSkillHitAfterOption( Time.time, 0f, pTargetUnit.iIndex, pAttackUnit.iIndex, sMonsterSkill.eOption,
					sMonsterSkill.fOptionTime, pAttackUnit.pMove.vPosition, sMonsterSkill.fOptionValue, iSkillIndex, fSlowPercent ) );
			}
		}

		// Death is checked last, after every follow-up has run on the damaged unit.
		if ( pTargetUnit.pUnitInfo.fHP <= 0f )
		{
			DieProcess( pAttackUnit, pTargetUnit, false );
		}
	}

	// 유저가 때렸을 때: 명중/콤보 기록, 흡혈, 스킬 적중 후처리
	void DamageByUser( CUnit pAttackUnit, CUnit pTargetUnit, Vector3 v3Point, float fDamage, bool bFirst, float fSlowPercent, int iSkillIndex )
	{
		CPlayerInfo pPlayerInfo = pAttackUnit.pPlayerInfo;
		// Hit and critical counts rise only when bFirst is set; combo count and time rise on every
		// call.
		if ( bFirst )
		{
			pPlayerInfo.iHitCount++;
			if ( m_eLastCriticalType == e_CriticalType.critical )
			{
				pPlayerInfo.iHitCriticalCount++;
			}
		}
		pPlayerInfo.btComboCount++;
		pPlayerInfo.fComboFireTime = Time.time;

		// Truncated to int: 200 damage with fHPBlood 0.05 heals 10 over a 2-second trigger;
		// results under 1 and the warm-up pass heal nothing.
		int iRecoverHP = (int)( fDamage * pPlayerInfo.fHPBlood );
		if ( 0 < iRecoverHP && m_bPreLoadDamageProcess == false )
		{
			CTriggerManager pTriggerManager = (CTriggerManager)Manager( EManagerID.MI_TRIGGER_MANAGER );
			pTriggerManager.CreateTrigger( new CTriggerVampiric( Time.time, 2f, pAttackUnit.iIndex, iRecoverHP, pTargetUnit.pMove.vPosition ) );
		}

		if ( iSkillIndex != 0 )
		{
			CPlayerSkill pPlayerSkill = pPlayerInfo.GetHavePlayerSkill( iSkillIndex );
			if ( pPlayerSkill != null )
			{
				// The skill is given its target before its after-hit and after-damage steps run.
				pPlayerSkill.pOtherUnit = pTargetUnit;
				pPlayerSkill.HitAfterProcess( v3Point, fSlowPercent );
				pPlayerSkill.DamageAfterProcess();
			}
		}
	}

	// 유저가 맞았을 때: HP 표시, 피격 동작, 반사, 피격 패시브
	void DamageToUser( CUnit pAttackUnit, CUnit pTargetUnit, float fDamage, bool bPoison )
	{
		CPlayerInfo pPlayerInfo = pTargetUnit.pPlayerInfo;
		CUIManager pUIManager = (CUIManager)Manager( EManagerID.MI_UI_MANAGER );
		CTriggerManager pTriggerManager = (CTriggerManager)Manager( EManagerID.MI_TRIGGER_MANAGER );

		// Any hit clears the no-hit flag and counts one more hit taken, poison included.
		pPlayerInfo.bNoHit = false;
		pPlayerInfo.iHittedCount++;
		// 맞으면 콤보가 끊긴다
		pPlayerInfo.ResetComboGage();
		pUIManager.UpdateHPBarLabel( pTargetUnit );
		pUIManager.UpdateFXBlood( pTargetUnit );

		CAnimatorController.e_State eState = pTargetUnit.GetAnimState();
		// The hit reaction plays only for a non-poison hit on a live user that is idle or running,
		// so attacks and rolls are not interrupted.
		if ( bPoison == false && 0f < pPlayerInfo.fHP && ( eState == CAnimatorController.e_State.Idle || eState == CAnimatorController.e_State.Run ) )
		{
			pPlayerInfo.bHitted = true;
			pTargetUnit.SetAnimState( (int)CAnimatorController.e_State.Hit );
		}

		// 반사: fDamageReflect는 0~100 (되돌린 데미지는 줄어들다 0에서 멈춘다)
		float fReflect = Mathf.Floor( fDamage * pPlayerInfo.fDamageReflect * 0.01f );
		// Example: 150 damage with fDamageReflect 20 sends 30 back; poison hits and dead attackers
		// reflect nothing.
		if ( 0f < fReflect && bPoison == false && pAttackUnit.pUnitInfo.bDied == false )
		{
			pTriggerManager.CreateTrigger( new CTriggerDirectDamage( Time.time, 0f, pTargetUnit.iIndex, pAttackUnit.iIndex, fReflect, pAttackUnit.pMove.vPosition ) );
		}

		// The integer Random.Range excludes its maximum, so the roll is 0 to 99.
		stSkillPassive sSkillPassive = pPlayerInfo.SkillRunPassive( e_InvokeType.assailant, Random.Range( 0, 100 ) );
		if ( sSkillPassive.iIndex != 0 )
		{
			pTriggerManager.CreateTrigger( new CTriggerPassiveLauncher( Time.time, sSkillPassive.fDuration, sSkillPassive.iIndex ) );
		}

		// 흡혈 몬스터: fDamagePercent %만큼 회복
		if ( pAttackUnit.eUnitType != CUnit.e_UnitType.user && pAttackUnit.pUnitInfo.bDied == false )
		{
			// Example: 80 damage with a vampiric skill at 25 percent heals the monster 20 over 2
			// seconds; amounts that truncate to 0 are skipped.
			CMonsterSkill pVampiric = pAttackUnit.pMonsterInfo.GetHaveMonsterSkill( stMonsterSkill.e_Type.vampiricOn );
			if ( pVampiric != null && pVampiric.bDestroyed == false && (int)( fDamage * pVampiric.sMonsterSkill.fDamagePercent * 0.01f ) > 0 )
			{
				pTriggerManager.CreateTrigger( new CTriggerVampiric( Time.time, 2f, pAttackUnit.iIndex,
					(int)( fDamage * pVampiric.sMonsterSkill.fDamagePercent * 0.01f ), pTargetUnit.pMove.vPosition ) );
			}
		}
	}

	// 몬스터가 맞았을 때: HP 표시, 피격 동작, 피격 스킬, 반사, 피격 드랍
	void DamageToMonster( CUnit pAttackUnit, CUnit pTargetUnit, float fPrevHP, CCollisionProcess.e_CollisionPart ePart, int iMissileIndex, int iSkillIndex, bool bPoison )
	{
		CMonsterInfo pMonsterInfo = pTargetUnit.pMonsterInfo;
		CUIManager pUIManager = (CUIManager)Manager( EManagerID.MI_UI_MANAGER );
		CTriggerManager pTriggerManager = (CTriggerManager)Manager( EManagerID.MI_TRIGGER_MANAGER );
		CAIManager pAIManager = (CAIManager)Manager( EManagerID.MI_AI_MANAGER );
		CCardControl pCardControl = (CCardControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_CARD_CONTROL );

		// Bosses update the boss HP bar from their previous HP; any other unit gets a floating HP
		// bar.
		if ( pTargetUnit.sCardInfo.eGrade == stCardInfo.e_Grade.boss )
		{
			pUIManager.UpdateBossHP( pTargetUnit, fPrevHP );
		}
		else
		{
			pUIManager.AddText2DUI( "Prefabs/UI/play_monsterHP", pTargetUnit, CUIManager.cGameText.e_Type.hpbar, "game_over" );
		}

		bool bWeakPoint = ( ePart == CCollisionProcess.e_CollisionPart.WEAK_POINT );
		// superArmor always blocks the hit reaction, superArmorWeekPoint blocks it except on the
		// weak point, superArmorRange blocks it for missile hits.
		bool bSuperArmor = HaveSkill( pTargetUnit, stMonsterSkill.e_Type.superArmor )
			|| ( bWeakPoint == false && HaveSkill( pTargetUnit, stMonsterSkill.e_Type.superArmorWeekPoint ) )
			|| ( iMissileIndex != 0 && HaveSkill( pTargetUnit, stMonsterSkill.e_Type.superArmorRange ) );
		// The reaction also needs a live, non-object unit that is not attacking and has no skill
		// that forbids moving.
		if ( bPoison == false && bSuperArmor == false && 0f < pMonsterInfo.fHP && pTargetUnit.eUnitType != CUnit.e_UnitType.Object
			&& pMonsterInfo.bAttacked == false && pMonsterInfo.ExistsDontMoveSkill() == false )
		{
			pMonsterInfo.bHitted = true;
			pTargetUnit.SetAnimState( (int)CAnimatorController.e_State.Hit );
		}

		// 피격 스킬: [0] 스킬 공격, [1] 약점 공격, [2] 일반 공격 횟수마다 확률(%)로 사용
		stMonsterSkillSet sMonsterSkillSet = pCardControl.GetMonsterSkillSet( pTargetUnit.sCardInfo.iIndex, pMonsterInfo.iDoSkillPage );
		if ( sMonsterSkillSet.sHittedSkill != null && 0f < pMonsterInfo.fHP )
		{
			// Weak point wins over skill: a weak-point hit is kind 1 even with a skill, a skill
			// hit 0, anything else 2.
			int iKind = bWeakPoint ? 1 : ( iSkillIndex != 0 ? 0 : 2 );
			stHittedSkill sHittedSkill = sMonsterSkillSet.sHittedSkill[iKind];
			pMonsterInfo.arriHittedCount[iKind]++;
			// When the kind's counter reaches its count it resets, then the percent is rolled.
			// Example: count 3 and 50 percent gives every third such hit an even chance, skipped
			// while that skill is already held.
			if ( sHittedSkill.iAttackUseSkill != 0 && 0 < sHittedSkill.iAttackCount && sHittedSkill.iAttackCount <= pMonsterInfo.arriHittedCount[iKind] )
			{
				pMonsterInfo.arriHittedCount[iKind] = 0;
				if ( Random.Range( 0f, 100f ) < sHittedSkill.fAttackPercent && pMonsterInfo.GetHaveMonsterSkill( sHittedSkill.iAttackUseSkill ) == null )
				{
					pAIManager.CreateMonsterSkill( pTargetUnit, sHittedSkill.iAttackUseSkill, true, true );
				}
			}
		}
		// The hit-use skill is tried on every hit while the monster lives and does not already
		// hold it.
		if ( sMonsterSkillSet.iHitUseSkill != 0 && 0f < pMonsterInfo.fHP && pMonsterInfo.GetHaveMonsterSkill( sMonsterSkillSet.iHitUseSkill ) == null )
		{
			pAIManager.CreateMonsterSkill( pTargetUnit, sMonsterSkillSet.iHitUseSkill, true, true );
		}

		// 반사 몬스터: fDamagePercent %만큼 공격자에게 되돌린다
		CMonsterSkill pReflect = pMonsterInfo.GetHaveMonsterSkill( stMonsterSkill.e_Type.reflectOn );
		if ( pReflect != null && pReflect.bDestroyed == false && pAttackUnit.pUnitInfo.bDied == false && bPoison == false )
		{
			// Uses HP actually lost: with 30 HP left, a 100 hit on a 50 percent reflect returns
			// 15, not 50.
			float fReflect = Mathf.Floor( ( fPrevHP - pMonsterInfo.fHP ) * pReflect.sMonsterSkill.fDamagePercent * 0.01f );
			if ( 0f < fReflect )
			{
				pTriggerManager.CreateTrigger( new CTriggerDirectDamage( Time.time, 0f, pTargetUnit.iIndex, pAttackUnit.iIndex, fReflect, pAttackUnit.pMove.vPosition ) );
			}
		}

		// Damage drops are rolled only outside the warm-up pass.
		if ( m_bPreLoadDamageProcess == false )
		{
			CreateDropItem( pAttackUnit, pTargetUnit, CItem.e_DropCondition.damage );
		}
	}

	void CreateDropItem( CUnit pAttackUnit, CUnit pTargetUnit, CItem.e_DropCondition eCondition )
	{
		CItemControl pItemControl = (CItemControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_ITEM_CONTROL );
		int iCardIndex = pTargetUnit.sCardInfo.iIndex;
		// The drop table is asked first whether this card drops under this condition, then picks
		// an item; index 0 means nothing is dropped.
		if ( pItemControl.CheckDropItem( iCardIndex, eCondition ) == false )
		{
			return;
		}
		stDropItem sDropItem = pItemControl.GetRandDropItem( iCardIndex, eCondition );
		if ( sDropItem.iIndex == 0 )
		{
			return;
		}
		// 아이템은 공격자 반대쪽으로 튕겨 나간다
		CTriggerManager pTriggerManager = (CTriggerManager)Manager( EManagerID.MI_TRIGGER_MANAGER );
		// The attacker's position is passed so the item bounces away from it.
		pTriggerManager.CreateTrigger( new CTriggerCreateDropItem( Time.time, 0f, pTargetUnit.iIndex, Vector3.zero, pAttackUnit.pMove.vPosition, sDropItem, 0, goModelPlayer ) );
	}

	/// <summary>
	/// Death of pTargetUnit. A monster: the kill is counted for the map conditions (AddKillCount),
	/// on the user (AddKillMonster, AddKillPoint) and in the hunt list, exp and hunt gold are
	/// added, a drop is rolled and the die skill runs; then it is knocked back, faded and removed.
	/// bNoReward (and the warm-up pass) skips the counting and rewards. The user: the round is lost
	/// (a continue may follow).
	/// </summary>
	public void DieProcess( CUnit pAttackUnit, CUnit pTargetUnit, bool bNoReward )
	{
		if ( pTargetUnit == null || pTargetUnit.pUnitInfo == null || pTargetUnit.pUnitInfo.bDied )
		{
			return;
		}

		// Marked dead at once, so any later call for this unit stops at the guard above.
		pTargetUnit.pUnitInfo.bDied = true;
		pTargetUnit.pUnitInfo.fHP = 0f;
		pTargetUnit.SetAnimState( (int)CAnimatorController.e_State.Die );

		CUIManager pUIManager = (CUIManager)Manager( EManagerID.MI_UI_MANAGER );
		if ( pTargetUnit.eUnitType == CUnit.e_UnitType.user )
		{
			pUIManager.UpdateHPBarLabel( pTargetUnit );
			CGameMode pGameMode = CSingleton<CClient>.Instance.pGameMode;
			// Only the local user's death, in a round neither won nor ended, loses it; the result
			// state follows after 2 seconds. Other users just show an empty HP bar.
			if ( pGameMode.bWin == false && pGameMode.bEnd == false && pTargetUnit == m_pUserUnit )
			{
				pGameMode.bLose = true;
				CSingleton<CState>.Instance.ChangeEventState( CState.E_EVENT_STATES.ESTATE_RESULT );
				CSingleton<CState>.Instance.AddEventStateChangeTime( 2f, true );
			}
			return;
		}

		CTriggerManager pTriggerManager = (CTriggerManager)Manager( EManagerID.MI_TRIGGER_MANAGER );
		// Collision and pathfinding stop at death, before any reward step.
		pTargetUnit.EnableAllCollision( false );
		pTargetUnit.NavMeshAgentEnable( false );

		stCardInfo sCardInfo = pTargetUnit.sCardInfo;
		// Rewards go to m_pUserUnit whoever struck the blow, so kills by mercenaries, reflect or
		// other users count too; without a local user unit nothing is credited.
		if ( bNoReward == false && m_bPreLoadDamageProcess == false && m_pUserUnit != null )
		{
			CMapManager pMapManager = (CMapManager)Manager( EManagerID.MI_MAP_MANAGER );
			pMapManager.AddKillCount( sCardInfo.iIndex, sCardInfo.iPoint );
			CPlayerInfo pPlayerInfo = m_pUserUnit.pPlayerInfo;
			pPlayerInfo.AddKillMonster( sCardInfo.iIndex );
			pPlayerInfo.AddKillPoint( sCardInfo.iIndex, sCardInfo.iPoint );
			pPlayerInfo.btMonsterKillComboCount++;
			pPlayerInfo.fMonsterKillTime = Time.time;

			Dictionary<int, int> dicHuntMonster = CSingleton<CGlobalUI>.Instance.dicHuntMonster;
			// The hunt list counts kills per card index, starting at 1.
			if ( dicHuntMonster.ContainsKey( sCardInfo.iIndex ) )
			{
				dicHuntMonster[ sCardInfo.iIndex ]++;
			}
			else
			{
				dicHuntMonster.Add( sCardInfo.iIndex, 1 );
			}

			CUserInfo pUserInfo = m_pUserUnit.pUser.pUserInfo;
			// The gold label animates from the previous to the new hunter gold only when
			// AddHunterInfo reports a change.
			if ( pUserInfo.AddHunterInfo( sCardInfo ) )
			{
				pUIManager.pGamePlayUI.AddEditUILabelTextNumber( "txt_gold", 0f, 1f, pUserInfo.GetPrevHunterGold(), pUserInfo.GetHunterGold(), 0f, "x", string.Empty );
			}

			// With no attacker, the dead unit itself gives the bounce origin for the drop.
			CreateDropItem( pAttackUnit != null ? pAttackUnit : pTargetUnit, pTargetUnit, CItem.e_DropCondition.die );

			CCardControl pCardControl = (CCardControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_CARD_CONTROL );
			stMonsterSkillSet sMonsterSkillSet = pCardControl.GetMonsterSkillSet( sCardInfo.iIndex, pTargetUnit.pMonsterInfo.iDoSkillPage );
			if ( sMonsterSkillSet.iDieUseSkill != 0 )
			{
				CAIManager pAIManager = (CAIManager)Manager( EManagerID.MI_AI_MANAGER );
				pAIManager.CreateMonsterSkill( pTargetUnit, sMonsterSkillSet.iDieUseSkill, true, true );
			}
		}

		// The die effect plays even when rewards are skipped.
		if ( string.IsNullOrEmpty( sCardInfo.strDieEffect ) == false )
		{
			pUIManager.AddDamageFX( sCardInfo.strDieEffect, pTargetUnit.pMove.vPosition, 1f );
		}

		// 죽는 동작 뒤에 사라진다 (CMonsterSkillDivide가 아래 두 트리거를 취소할 수 있다)
		pTriggerManager.CreateTrigger( new CTriggerDieKnockback( Time.time, 0f, pTargetUnit.iIndex ) );
		// The fade starts 1.5 seconds after death and runs 1 second; removal at 2.5 seconds
		// follows right after it.
		pTriggerManager.CreateTrigger( new CTriggerSetSkinnedMeshTextureAlphaFadeOut( Time.time + 1.5f, 1f, pTargetUnit.sVisualIndex, "_Color" ) );
		pTriggerManager.CreateTrigger( new CTriggerRemoveUnit( Time.time + 2.5f, 0f, pTargetUnit.iIndex ) );
	}

	/// <summary>
	/// Applies a hit option to pUnit for fTime seconds (stun, freeze, slow by fTypeValue or
	/// fSlowPercent %, dot damage of fTypeValue, chaos, restraint, knock-back fTypeValue metres away
	/// from v3Point), unless a monster skill makes the unit immune.
	/// </summary>
	public void SkillHitAfterOption( CUnit pUnit, int iAttackIndex, stMonsterSkill.e_Option eOption, float fTime, Vector3 v3Point, float fTypeValue, int iSkillIndex, float fSlowPercent )
	{
		if ( pUnit == null || pUnit.pUnitInfo == null || pUnit.pUnitInfo.bDied )
		{
			return;
		}

		// Freeze and chaos count as stopping options too, so stunOptionImmune also blocks them.
		bool bStopOption = ( eOption == stMonsterSkill.e_Option.stune || eOption == stMonsterSkill.e_Option.freeze || eOption == stMonsterSkill.e_Option.electricShock
			|| eOption == stMonsterSkill.e_Option.chaos || eOption == stMonsterSkill.e_Option.restraint || eOption == stMonsterSkill.e_Option.restraint_violet );
		if ( pUnit.eUnitType == CUnit.e_UnitType.user )
		{
			// Users are never immune but shorten the time: 4 seconds with fStateTimeReduce 0.25
			// becomes 3.
			fTime -= fTime * pUnit.pPlayerInfo.fStateTimeReduce;
		}
		else if ( HaveSkill( pUnit, stMonsterSkill.e_Type.optionImmune )
			|| ( iSkillIndex != 0 && HaveSkill( pUnit, stMonsterSkill.e_Type.skillImuneOptionImmune ) )
			|| ( bStopOption && HaveSkill( pUnit, stMonsterSkill.e_Type.stunOptionImmune ) )
			|| ( eOption == stMonsterSkill.e_Option.knockBack && HaveSkill( pUnit, stMonsterSkill.e_Type.knuckbackImmune ) ) )
		{
			return;
		}

		CTriggerManager pTriggerManager = (CTriggerManager)Manager( EManagerID.MI_TRIGGER_MANAGER );
		switch ( eOption )
		{
		case stMonsterSkill.e_Option.stune:
		case stMonsterSkill.e_Option.electricShock:
		case stMonsterSkill.e_Option.restraint:
		case stMonsterSkill.e_Option.restraint_violet:
			StopUnit( pUnit, fTime );
			pTriggerManager.CreateTrigger( new CTriggerMotionStop( Time.time, fTime, pUnit.iIndex, false ) );
			// All four stop the unit; only stun and electric shock add the stun stars.
			if ( eOption == stMonsterSkill.e_Option.stune || eOption == stMonsterSkill.e_Option.electricShock )
			{
				pTriggerManager.CreateTrigger( new CTriggerAddStunStar( Time.time, 0f, pUnit.iIndex, "Prefabs/FX/FX_Stun", fTime ) );
			}
			break;
		// Freeze passes true to the motion stop and slows the unit to 0 for the same time.
		case stMonsterSkill.e_Option.freeze:
			StopUnit( pUnit, fTime );
			pTriggerManager.CreateTrigger( new CTriggerMotionStop( Time.time, fTime, pUnit.iIndex, true ) );
			pTriggerManager.CreateTrigger( new CTriggerUnitSlow( Time.time, fTime, pUnit.iIndex, 0f ) );
			break;
		case stMonsterSkill.e_Option.slow:
			{
				// fTypeValue wins over fSlowPercent. Example: fTypeValue 0 and fSlowPercent 30
				// give factor 0.7, so a user at move speed 5 moves at 3.5.
				float fPercent = ( fTypeValue != 0f ) ? fTypeValue : fSlowPercent;
				float fSpeed = 1f - fPercent * 0.01f;
				if ( pUnit.eUnitType == CUnit.e_UnitType.user )
				{
					pTriggerManager.CreateTrigger( new CTriggerUserSlow( Time.time, fTime, pUnit.iIndex, pUnit.pPlayerInfo.fMoveSpeed * fSpeed ) );
				}
				else
				{
					pTriggerManager.CreateTrigger( new CTriggerMonsterAddSpeed( Time.time, fTime, pUnit.iIndex, fSpeed ) );
					pTriggerManager.CreateTrigger( new CTriggerUnitSlow( Time.time, fTime, pUnit.iIndex, fSpeed ) );
				}
			}
			break;
		// A non-user target hit with a skill index ticks through CTriggerSkillDamage; a user, or
		// any hit without a skill, ticks fTypeValue through CTriggerDotDamage.
		case stMonsterSkill.e_Option.dotDamage:
			// 유저 스킬은 스킬 데미지로, 몬스터는 정해진 데미지로 틱
			if ( pUnit.eUnitType != CUnit.e_UnitType.user && iSkillIndex != 0 )
			{
				pTriggerManager.CreateTrigger( new CTriggerSkillDamage( Time.time, fTime, iAttackIndex, pUnit.iIndex, iSkillIndex ) );
			}
			else
			{
				pTriggerManager.CreateTrigger( new CTriggerDotDamage( Time.time, fTime, iAttackIndex, pUnit.iIndex, fTypeValue, v3Point ) );
			}
			break;
		case stMonsterSkill.e_Option.chaos:
			pTriggerManager.CreateTrigger( new CTriggerHitOptionChaos( Time.time, fTime, pUnit.iIndex, fTime ) );
			break;
		case stMonsterSkill.e_Option.knockBack:
			{
				// A knock-back is dropped while the unit already has a stop-move trigger.
				if ( pTriggerManager.IsExistTriggerStopMove( pUnit.iIndex ) )
				{
					break;
				}
				// Flattened to the ground plane. Example: unit at (4,0,0), point (1,0,0),
				// fTypeValue 2 gives (6,0,0); a unit standing on the point gets a zero direction
				// and stays put.
				Vector3 v3Direction = pUnit.pMove.vPosition - v3Point;
				v3Direction.y = 0f;
				Vector3 v3Destination = pUnit.pMove.vPosition + v3Direction.normalized * fTypeValue;
				pTriggerManager.CreateTrigger( new CTriggerMove( Time.time, fTime, pUnit.iIndex, v3Destination, true, 0f ) );
			}
			break;
		}
	}

	// 멈추는 효과: 유저는 이동을 끊고, 몬스터는 제자리에서 길찾기를 끈다
	void StopUnit( CUnit pUnit, float fTime )
	{
		// Users lose their movement speed at once.
		if ( pUnit.eUnitType == CUnit.e_UnitType.user )
		{
			pUnit.pMove.fSpeed = 0f;
			pUnit.SetMoveSpeed( 0f );
			return;
		}
		CTriggerManager pTriggerManager = (CTriggerManager)Manager( EManagerID.MI_TRIGGER_MANAGER );
		// Monsters go idle and their NavMeshAgent is turned off now and back on after fTime, both
		// through triggers.
		pUnit.Idle( true );
		pTriggerManager.CreateTrigger( new CTriggerNavMeshAgentEnable( Time.time, 0f, pUnit.iIndex, false ) );
		pTriggerManager.CreateTrigger( new CTriggerNavMeshAgentEnable( Time.time + fTime, 0f, pUnit.iIndex, true ) );
	}
	#endregion
}
