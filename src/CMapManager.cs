using UnityEngine;
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

/// <summary>
/// Runs the stage script (맵파일 of the selected stage row): its regen points, waves, conditions
/// and actions, the kill and remove counters, rounds and the action music.
/// </summary>
public class CMapManager : CManager
{
	public Dictionary<int, stWaveInfo> dicWaveInfo = new Dictionary<int, stWaveInfo>();

	Dictionary<string, List<stMapRegen>> m_dicMapRegen = new Dictionary<string, List<stMapRegen>>();
	string m_strFirstRegen = string.Empty;
	Dictionary<int, CMapAction> m_dicMapAction = new Dictionary<int, CMapAction>();
	List<int> m_lstScriptAction = new List<int>();						// the script's own action keys; others were added while running
	List<CMapCondition> m_lstCondition = new List<CMapCondition>();

	Dictionary<int, int> m_dicKillCount = new Dictionary<int, int>();	//key: card index
	Dictionary<int, int> m_dicKillPoint = new Dictionary<int, int>();	//key: card index
	Dictionary<int, int> m_dicRemoveCount = new Dictionary<int, int>();	//key: card index

	List<string> m_lstActionBGM = new List<string>();
	int m_iRound = 1;
	float m_fInfinityHP = 0f;
	float m_fInfinityAttack = 0f;
	int m_iSummonActionIndex = 200000;									// keys of summoned waves, clear of the infinity waves' 100000s
	int m_iSummonRegenCount = 0;

	const float F_FINAL_SHOOT_TIME = 2f;

	public CMapManager( EManagerID eManagerID, float fUpdateTime ) : base( eManagerID, fUpdateTime )
	{
	}

	/// <summary>
	/// The selected stage's row, read when asked: CGamePlayUI.Start may ask before Init runs.
	/// </summary>
	public stMapInfo sMapInfo
	{
		get
		{
			CMapControl pMapControl = (CMapControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_START_INIT );
			return pMapControl.GetMapInfo( CSingleton<CClient>.Instance.pGameMode.iSelectMap );
		}
	}

	public override void OnDestroy()
	{
		dicWaveInfo.Clear();
		m_dicMapRegen.Clear();
		m_dicMapAction.Clear();
		m_lstScriptAction.Clear();
		m_lstCondition.Clear();
		ClearAllCount();
		m_lstActionBGM.Clear();
	}

	public override void Init()
	{
		m_iRound = 1;
	}

	public override IEnumerator LoadFromFile()
	{
		string strMapFile = sMapInfo.strMapFile;
		if ( string.IsNullOrEmpty( strMapFile ) == false )
		{
			// 맵파일 is the path under the streaming assets without extension, e.g. "Map/stage_10101".
			string strFilePath = ResourceSwitcher.STREAMING_ASSETS_PATH + strMapFile + ".lkt";
			string strFile = Path.GetFileNameWithoutExtension( strFilePath );
			XmlDocument Xmldoc = new XmlDocument();
			Xmldoc.XmlResolver = null;

			// Same reader and key as the stage table (CMapControl): prefix plus the file name.
			if ( Application.platform == RuntimePlatform.Android )
			{
				using ( WWW wwwUrl = new WWW( strFilePath ) )
				{
					yield return wwwUrl;
					if ( wwwUrl.error != null )
					{
						CDefine.DebugLog( "error : " + wwwUrl.error.ToString() );
					}
					Stream sStream = new MemoryStream( CEncryptor.DecryptByteToByte( wwwUrl.bytes, "TABLE_PASSWORD_PLACEHOLDER" + Path.GetFileName( strFile ) ) );
					Xmldoc.Load( sStream );
				}
			}
			else
			{
				Stream sStream = new MemoryStream( CEncryptor.DecryptFileToByte( strFilePath, "TABLE_PASSWORD_PLACEHOLDER" + Path.GetFileName( strFile ) ) );
				Xmldoc.Load( sStream );
			}

			LoadMapScript( Xmldoc );
		}

		CGameMain pGameMain = (CGameMain)Manager( EManagerID.MI_GAME_MAIN );
		pGameMain.AddManagerLoadComplete();
	}

	/// <summary>
	/// Sections regen, wave, action and condition; each row's attributes are the fields or the
	/// constructor arguments. Lists are comma separated, enums are written by name.
	/// </summary>
	void LoadMapScript( XmlDocument Xmldoc )
	{
		XmlNodeList lstChilds = Xmldoc.DocumentElement.ChildNodes;
		for ( int i = 0; i < lstChilds.Count; i++ )
		{
			XmlNodeList lstRows = lstChilds[i].ChildNodes;
			for ( int j = 0; j < lstRows.Count; j++ )
			{
				XmlAttributeCollection lstAttributes = lstRows[j].Attributes;
				switch ( lstChilds[i].Name )
				{
					case "regen":
						LoadRegen( lstAttributes );
						break;
					case "wave":
						LoadWave( lstAttributes );
						break;
					case "action":
						LoadAction( lstAttributes );
						break;
					case "condition":
						LoadCondition( lstAttributes );
						break;
				}
			}
		}
	}

	void LoadRegen( XmlAttributeCollection lstAttributes )
	{
		string strName = GetAttribute( lstAttributes, "name" );
		if ( strName == string.Empty ) return;

		stMapRegen sRegen = new stMapRegen();
		sRegen.strIndex = strName;
		sRegen.v3Position = new Vector3( GetFloat( lstAttributes, "x" ), GetFloat( lstAttributes, "y" ), GetFloat( lstAttributes, "z" ) );
		sRegen.eMoveAI = GetEnum<stMapRegen.e_MoveAI>( lstAttributes, "moveAI" );
		sRegen.fRoamingRange = GetFloat( lstAttributes, "roaming" );
		sRegen.strRegenEffect = GetAttribute( lstAttributes, "effect" );

		// Rows of one name, in file order, make its list: [0] is the spawn point, the rest the path.
		if ( m_dicMapRegen.ContainsKey( strName ) == false )
		{
			m_dicMapRegen.Add( strName, new List<stMapRegen>() );
			if ( m_strFirstRegen == string.Empty ) m_strFirstRegen = strName;
		}
		m_dicMapRegen[strName].Add( sRegen );
	}

	void LoadWave( XmlAttributeCollection lstAttributes )
	{
		if ( GetAttribute( lstAttributes, "index" ) == string.Empty ) return;

		stWaveInfo sWaveInfo = new stWaveInfo();
		sWaveInfo.btMonsterCount = (byte)GetInt( lstAttributes, "count" );
		sWaveInfo.lstMonsterIndex = GetIntList( lstAttributes, "monster" );
		sWaveInfo.lstRegenPoint = GetStringList( lstAttributes, "regen" );
		sWaveInfo.eRandomPlace = GetEnum<stWaveInfo.e_RandomPlace>( lstAttributes, "place" );
		sWaveInfo.btSpin = (byte)GetInt( lstAttributes, "spin" );
		sWaveInfo.fFirstDelay = GetFloat( lstAttributes, "firstDelay" );
		sWaveInfo.fRegenDelay = GetFloat( lstAttributes, "regenDelay" );
		sWaveInfo.usWaveCount = (ushort)GetInt( lstAttributes, "waveCount" );
		sWaveInfo.eRemoveMonster = GetEnum<stWaveInfo.e_RemoveMonster>( lstAttributes, "remove" );
		dicWaveInfo[GetInt( lstAttributes, "index" )] = sWaveInfo;
	}

	void LoadAction( XmlAttributeCollection lstAttributes )
	{
		if ( GetAttribute( lstAttributes, "index" ) == string.Empty ) return;

		CMapAction pMapAction = null;
		switch ( GetEnum<CMapAction.e_Action>( lstAttributes, "type" ) )
		{
			case CMapAction.e_Action.win:
				pMapAction = new CMapActWin();
				break;
			case CMapAction.e_Action.lose:
				pMapAction = new CMapActLose();
				break;
			case CMapAction.e_Action.createMonster:
				pMapAction = new CMapActCreateMonster( GetIntList( lstAttributes, "monster" ), GetStringList( lstAttributes, "regen" ), GetIntList( lstAttributes, "item" ),
					GetFloat( lstAttributes, "itemPercent" ), GetEnum<stMapRegen.e_RegenType>( lstAttributes, "regenType" ), GetFloat( lstAttributes, "firstDelay" ), GetFloat( lstAttributes, "regenTime" ) );
				break;
			case CMapAction.e_Action.destroyMonster:
				pMapAction = new CMapActDestroyMonster( GetIntList( lstAttributes, "monster" ) );
				break;
			case CMapAction.e_Action.waveInvoke:
				CMapActWaveInvoke pWaveInvoke = new CMapActWaveInvoke( GetInt( lstAttributes, "wave" ) );
				pWaveInvoke.m_lstWaveIndex = GetIntList( lstAttributes, "link" );
				pWaveInvoke.strDivideRegenIndex = GetAttribute( lstAttributes, "divideRegen" );
				pMapAction = pWaveInvoke;
				break;
			case CMapAction.e_Action.waveStop:
				CMapActWaveStop pWaveStop = new CMapActWaveStop( GetInt( lstAttributes, "wave" ) );
				pWaveStop.m_lstWaveIndex = GetIntList( lstAttributes, "link" );
				pMapAction = pWaveStop;
				break;
			case CMapAction.e_Action.skillMonster:
				pMapAction = new CMapActSkillMonster( GetIntList( lstAttributes, "monster" ), GetIntList( lstAttributes, "skill" ) );
				break;
			case CMapAction.e_Action.pvpResult:
				pMapAction = new CMapActPVPResult();
				break;
			case CMapAction.e_Action.changeStats:
				List<stMonsterSkill.e_Stats> lstStats = new List<stMonsterSkill.e_Stats>();
				List<string> lstStatName = GetStringList( lstAttributes, "stats" );
				for ( int i = 0; i < lstStatName.Count; i++ )
				{
					lstStats.Add( (stMonsterSkill.e_Stats)Enum.Parse( typeof( stMonsterSkill.e_Stats ), lstStatName[i] ) );
				}
				pMapAction = new CMapActChangeStats( GetIntList( lstAttributes, "monster" ), lstStats, GetFloat( lstAttributes, "value" ) );
				break;
			case CMapAction.e_Action.bgmOn:
				pMapAction = new CMapActBGMOn( GetStringList( lstAttributes, "bgm" ) );
				break;
			case CMapAction.e_Action.bgmOff:
				pMapAction = new CMapActBGMOff();
				break;
			case CMapAction.e_Action.infinityWaveInvoke:
				pMapAction = new CMapActInfinityWaveInvoke( GetInt( lstAttributes, "startWave" ), GetInt( lstAttributes, "endWave" ), GetInt( lstAttributes, "count" ),
					GetInt( lstAttributes, "start" ), GetInt( lstAttributes, "mult" ), GetStringList( lstAttributes, "bgm" ), GetFloat( lstAttributes, "attack" ), GetFloat( lstAttributes, "hp" ) );
				break;
			case CMapAction.e_Action.nextRound:
				pMapAction = new CMapActNextRound();
				break;
		}
		if ( pMapAction == null ) return;

		pMapAction.bKeepRound = GetInt( lstAttributes, "keepRound" ) == 1;
		if ( AddMapAction( GetInt( lstAttributes, "index" ), pMapAction ) )
		{
			m_lstScriptAction.Add( pMapAction.m_iIndex );
		}
	}

	void LoadCondition( XmlAttributeCollection lstAttributes )
	{
		if ( GetAttribute( lstAttributes, "index" ) == string.Empty ) return;

		CMapCondition pCondition = null;
		switch ( GetEnum<CMapCondition.e_Condition>( lstAttributes, "type" ) )
		{
			case CMapCondition.e_Condition.none:
				pCondition = new CMapConNone();
				break;
			case CMapCondition.e_Condition.destroy:
				pCondition = new CMapConDestroy( GetIntList( lstAttributes, "monster" ), GetInt( lstAttributes, "count" ) );
				break;
			case CMapCondition.e_Condition.survival:
				pCondition = new CMapConSurvival( GetIntList( lstAttributes, "monster" ), GetInt( lstAttributes, "count" ) );
				break;
			case CMapCondition.e_Condition.time:
				pCondition = new CMapConTime( GetFloat( lstAttributes, "time" ) );
				break;
			case CMapCondition.e_Condition.place:
				pCondition = new CMapConPlace( GetIntList( lstAttributes, "monster" ), GetAttribute( lstAttributes, "regen" ), GetInt( lstAttributes, "exist" ) == 1 );
				break;
			case CMapCondition.e_Condition.gatherItem:
				pCondition = new CMapConGatherItem( GetInt( lstAttributes, "item" ), GetInt( lstAttributes, "count" ) );
				break;
			case CMapCondition.e_Condition.actionComplete:
				pCondition = new CMapConActionComplete( GetInt( lstAttributes, "action" ) );
				break;
			case CMapCondition.e_Condition.remove:
				pCondition = new CMapConRemove( GetIntList( lstAttributes, "monster" ), GetInt( lstAttributes, "count" ) );
				break;
			case CMapCondition.e_Condition.point:
				pCondition = new CMapConPoint( GetInt( lstAttributes, "point" ) );
				break;
			case CMapCondition.e_Condition.infinity:
				pCondition = new CMapConInfinityDestroy();
				break;
		}

		pCondition.iIndex = GetInt( lstAttributes, "index" );
		pCondition.iRound = GetInt( lstAttributes, "round" );
		pCondition.lstFirstCondition = GetIntList( lstAttributes, "first" );
		pCondition.lstPlayAction = GetIntList( lstAttributes, "play" );
		m_lstCondition.Add( pCondition );
	}

	string GetAttribute( XmlAttributeCollection lstAttributes, string strKey )
	{
		if ( lstAttributes == null || lstAttributes[strKey] == null ) return string.Empty;
		return lstAttributes[strKey].Value;
	}

	int GetInt( XmlAttributeCollection lstAttributes, string strKey )
	{
		string strValue = GetAttribute( lstAttributes, strKey );
		return strValue == string.Empty ? 0 : Int32.Parse( strValue );
	}

	float GetFloat( XmlAttributeCollection lstAttributes, string strKey )
	{
		string strValue = GetAttribute( lstAttributes, strKey );
		return strValue == string.Empty ? 0f : float.Parse( strValue, CultureInfo.InvariantCulture );
	}

	/// <summary>
	/// An absent attribute gives the enum's first value.
	/// </summary>
	T GetEnum<T>( XmlAttributeCollection lstAttributes, string strKey )
	{
		string strValue = GetAttribute( lstAttributes, strKey );
		return strValue == string.Empty ? default( T ) : (T)Enum.Parse( typeof( T ), strValue );
	}

	List<string> GetStringList( XmlAttributeCollection lstAttributes, string strKey )
	{
		List<string> lstValue = new List<string>();
		string[] strValues = GetAttribute( lstAttributes, strKey ).Split( ',' );
		for ( int i = 0; i < strValues.Length; i++ )
		{
			if ( strValues[i] != string.Empty ) lstValue.Add( strValues[i] );
		}
		return lstValue;
	}

	List<int> GetIntList( XmlAttributeCollection lstAttributes, string strKey )
	{
		List<int> lstValue = new List<int>();
		List<string> lstString = GetStringList( lstAttributes, strKey );
		for ( int i = 0; i < lstString.Count; i++ )
		{
			lstValue.Add( Int32.Parse( lstString[i] ) );
		}
		return lstValue;
	}

	/// <summary>
	/// While playing: keeps calling the actions that asked for it, then runs the actions of each
	/// condition of this round whose first conditions are done and which holds now.
	/// </summary>
	public override void Update()
	{
		if ( CSingleton<CState>.Instance.EventState != CState.E_EVENT_STATES.ESTATE_PLAYING ||
			 CSingleton<CState>.Instance.NextEventState != CState.E_EVENT_STATES.ESTATE_PLAYING )
		{
			return;
		}

		CGameMain pGameMain = (CGameMain)Manager( EManagerID.MI_GAME_MAIN );

		// Copied first: an action may add actions (summons) while it runs.
		List<CMapAction> lstKeepAction = new List<CMapAction>();
		foreach ( CMapAction pMapAction in m_dicMapAction.Values )
		{
			if ( pMapAction.bProcess && pMapAction.bKeepAction ) lstKeepAction.Add( pMapAction );
		}
		for ( int i = 0; i < lstKeepAction.Count; i++ )
		{
			lstKeepAction[i].Action( pGameMain );
		}

		for ( int i = 0; i < m_lstCondition.Count; i++ )
		{
			CMapCondition pCondition = m_lstCondition[i];
			if ( pCondition.bProcess ) continue;
			if ( pCondition.iRound != 0 && pCondition.iRound != m_iRound ) continue;
			if ( IsConditionDone( pCondition.lstFirstCondition ) == false ) continue;
			if ( pCondition.Condition( pGameMain ) == false ) continue;

			pCondition.bProcess = true;
			for ( int j = 0; j < pCondition.lstPlayAction.Count; j++ )
			{
				PlayAction( pGameMain, pCondition.lstPlayAction[j] );
			}

			// A win or lose ends the script, so a later condition cannot decide the other way.
			if ( CSingleton<CState>.Instance.NextEventState != CState.E_EVENT_STATES.ESTATE_PLAYING )
			{
				// 결과 화면의 등급은 판이 끝난 순간의 HP로 매긴다 (CResultUI: fLogHpNow / fLogHpMax)
				CSingleton<CClient>.Instance.pUser.pUserInfo.pMainCharacter.SetHpLog();
				break;
			}
		}
	}

	bool IsConditionDone( List<int> lstConditionIndex )
	{
		for ( int i = 0; i < lstConditionIndex.Count; i++ )
		{
			CMapCondition pCondition = m_lstCondition.Find( delegate( CMapCondition value ) { return value.iIndex == lstConditionIndex[i]; } );
			if ( pCondition != null && pCondition.bProcess == false ) return false;
		}
		return true;
	}

	void PlayAction( CGameMain pGameMain, int iActionIndex )
	{
		CMapAction pMapAction = GetMapAction( iActionIndex );
		if ( pMapAction == null ) return;

		CMapActInfinityWaveInvoke pInfinity = pMapAction as CMapActInfinityWaveInvoke;
		if ( pInfinity != null )
		{
			if ( pInfinity.IsNowProcess( m_iRound ) == false ) return;
			m_fInfinityHP = pInfinity.GetInfinityHP();
			m_fInfinityAttack = pInfinity.GetInfinityAttack();
		}
		pMapAction.Action( pGameMain );
	}

	public CMapAction GetMapAction( int iIndex )
	{
		if ( m_dicMapAction.ContainsKey( iIndex ) ) return m_dicMapAction[iIndex];
		return null;
	}

	/// <summary>
	/// Registers the action under the key, which becomes its m_iIndex (the action index the unit
	/// manager's reserved spawns carry). False when the key is taken.
	/// </summary>
	public bool AddMapAction( int iIndex, CMapAction pMapAction )
	{
		if ( m_dicMapAction.ContainsKey( iIndex ) ) return false;

		pMapAction.m_iIndex = iIndex;
		m_dicMapAction.Add( iIndex, pMapAction );
		return true;
	}

	public bool ActionComplete( int iIndex )
	{
		CMapAction pMapAction = GetMapAction( iIndex );
		return pMapAction != null && pMapAction.bComplete;
	}

	/// <summary>
	/// Puts the script back to its start: every action cleared, actions added while running
	/// dropped, every condition armed again.
	/// </summary>
	public void ClearAction()
	{
		List<int> lstKey = new List<int>( m_dicMapAction.Keys );
		for ( int i = 0; i < lstKey.Count; i++ )
		{
			if ( m_lstScriptAction.Contains( lstKey[i] ) )
			{
				m_dicMapAction[lstKey[i]].Clear();
			}
			else
			{
				m_dicMapAction.Remove( lstKey[i] );
			}
		}

		for ( int i = 0; i < m_lstCondition.Count; i++ )
		{
			m_lstCondition[i].bProcess = false;
		}
		ClearActionBGM();
	}

	/// <summary>
	/// Stops every running wave action of that wave: it is no longer called.
	/// </summary>
	public void WaveStop( int iWaveIndex )
	{
		foreach ( CMapAction pMapAction in m_dicMapAction.Values )
		{
			CMapActWaveInvoke pWaveInvoke = pMapAction as CMapActWaveInvoke;
			if ( pWaveInvoke != null && pWaveInvoke.iWaveIndex == iWaveIndex && pWaveInvoke.bProcess )
			{
				pWaveInvoke.Clear();
			}
		}
	}

	/// <summary>
	/// Null for an unknown name.
	/// </summary>
	public List<stMapRegen> GetlstMapRegen( string strIndex )
	{
		if ( strIndex != null && m_dicMapRegen.ContainsKey( strIndex ) ) return m_dicMapRegen[strIndex];
		return null;
	}

	/// <summary>
	/// The spawn point of the named regen; an empty stMapRegen (strIndex null) for an unknown name.
	/// </summary>
	public stMapRegen GetMapRegen( string strIndex, object pOption )
	{
		List<stMapRegen> lstMapRegen = GetlstMapRegen( strIndex );
		if ( lstMapRegen == null || lstMapRegen.Count == 0 ) return new stMapRegen();
		return lstMapRegen[0];
	}

	public string GetFirstRegen()
	{
		return m_strFirstRegen;
	}

	/// <summary>
	/// Registers the list under the name of its first point.
	/// </summary>
	public void AddMapRegenList( List<stMapRegen> lstMapRegen )
	{
		m_dicMapRegen[lstMapRegen[0].strIndex] = lstMapRegen;
	}

	/// <summary>
	/// Counts a dead monster (or a gathered item) of that card index and its points, for the
	/// destroy, survival, gatherItem and point conditions. Called by the unit manager when a
	/// monster dies.
	/// </summary>
	public void AddKillCount( int iCardIndex, int iPoint )
	{
		AddCount( m_dicKillCount, iCardIndex, 1 );
		AddCount( m_dicKillPoint, iCardIndex, iPoint );
	}

	public int GetKillCount( int iCardIndex )
	{
		return GetCount( m_dicKillCount, iCardIndex );
	}

	/// <summary>
	/// 0 gives the total of every card.
	/// </summary>
	public int GetKillPoint( int iCardIndex )
	{
		if ( iCardIndex == 0 )
		{
			int iTotal = 0;
			foreach ( int iPoint in m_dicKillPoint.Values ) iTotal += iPoint;
			return iTotal;
		}
		return GetCount( m_dicKillPoint, iCardIndex );
	}

	public void AddRemoveCount( int iCardIndex )
	{
		AddCount( m_dicRemoveCount, iCardIndex, 1 );
	}

	public int GetRemoveCount( int iCardIndex )
	{
		return GetCount( m_dicRemoveCount, iCardIndex );
	}

	public void ClearAllCount()
	{
		m_dicKillCount.Clear();
		m_dicKillPoint.Clear();
		m_dicRemoveCount.Clear();
	}

	void AddCount( Dictionary<int, int> dicCount, int iKey, int iAdd )
	{
		if ( dicCount.ContainsKey( iKey ) ) dicCount[iKey] += iAdd;
		else dicCount.Add( iKey, iAdd );
	}

	int GetCount( Dictionary<int, int> dicCount, int iKey )
	{
		return dicCount.ContainsKey( iKey ) ? dicCount[iKey] : 0;
	}

	public float GetRound()
	{
		return m_iRound;
	}

	public float GetInfinityHP()
	{
		return m_fInfinityHP;
	}

	public float GetInfinityAttack()
	{
		return m_fInfinityAttack;
	}

	/// <summary>
	/// True when this round's infinity waves have all spawned their waves and every monster of
	/// them is dead. iNow gets the dead monsters of the current waves, iMax their number.
	/// </summary>
	public bool PossibleInfinityNextRound( ref int iNow, ref int iMax )
	{
		CGameMain pGameMain = (CGameMain)Manager( EManagerID.MI_GAME_MAIN );
		iNow = 0;
		iMax = 0;
		bool bWave = false;
		bool bAllDead = true;
		List<CMapAction> lstMapAction = new List<CMapAction>( m_dicMapAction.Values );
		for ( int i = 0; i < lstMapAction.Count; i++ )
		{
			CMapActInfinityWaveInvoke pInfinity = lstMapAction[i] as CMapActInfinityWaveInvoke;
			if ( pInfinity == null || pInfinity.bProcess == false ) continue;

			List<int> lstWaveAction = pInfinity.GetWaveInvokeIndex();
			for ( int j = 0; j < lstWaveAction.Count; j++ )
			{
				CMapActWaveInvoke pWaveInvoke = GetMapAction( lstWaveAction[j] ) as CMapActWaveInvoke;
				if ( pWaveInvoke == null || dicWaveInfo.ContainsKey( pWaveInvoke.iWaveIndex ) == false ) continue;

				bWave = true;
				iMax += dicWaveInfo[pWaveInvoke.iWaveIndex].btMonsterCount;
				if ( pWaveInvoke.CheckMonsterAllDead( pGameMain, ref iNow ) == false || pWaveInvoke.bComplete == false )
				{
					bAllDead = false;
				}
			}
		}
		return bWave && bAllDead;
	}

	/// <summary>
	/// Slow-motion finishing shot, then the next round when it ends. 0 means the round after this
	/// one. The round trigger is pushed back by the shot's duration (CTriggerFinalShoot delays
	/// every other trigger).
	/// </summary>
	public void PlayFinalShoot( int iNextRound )
	{
		if ( iNextRound == 0 ) iNextRound = m_iRound + 1;

		CTriggerManager pTriggerManager = (CTriggerManager)Manager( EManagerID.MI_TRIGGER_MANAGER );
		pTriggerManager.CreateTrigger( new CTriggerFinalShoot( Time.time, F_FINAL_SHOOT_TIME ) );
		pTriggerManager.CreateTrigger( new CTriggerNextRound( Time.time, iNextRound ) );
	}

	/// <summary>
	/// Goes to that round: the actions that do not keep over rounds are cleared and every
	/// condition is armed again, so the round's conditions start its waves anew.
	/// </summary>
	public void NextRound( int iRound )
	{
		m_iRound = iRound;
		CSingleton<CClient>.Instance.pUser.pUserInfo.iRoundNow = iRound;

		foreach ( CMapAction pMapAction in m_dicMapAction.Values )
		{
			if ( pMapAction.bKeepRound == false ) pMapAction.Clear();
		}
		for ( int i = 0; i < m_lstCondition.Count; i++ )
		{
			m_lstCondition[i].bProcess = false;
		}
	}

	/// <summary>
	/// Summon skills and missiles: each wave is started at once at a regen point made at v3Position
	/// (with the owner's move AI when it is a monster), under a new action key.
	/// </summary>
	public void ImmediatelySummonWaveInvoke( List<int> lstWaveIndex, CUnit pUnit, Vector3 v3Position )
	{
		stMapRegen sMapRegen = new stMapRegen();
		if ( pUnit != null && pUnit.pMonsterInfo != null && pUnit.pMonsterInfo.lstMapRegen.Count > 0 )
		{
			sMapRegen.Copy( pUnit.pMonsterInfo.lstMapRegen[0] );
		}
		sMapRegen.strIndex = "Summon:" + ( ++m_iSummonRegenCount );
		sMapRegen.v3Position = v3Position;
		sMapRegen.strRegenEffect = string.Empty;
		List<stMapRegen> lstMapRegen = new List<stMapRegen>();
		lstMapRegen.Add( sMapRegen );
		AddMapRegenList( lstMapRegen );

		CGameMain pGameMain = (CGameMain)Manager( EManagerID.MI_GAME_MAIN );
		for ( int i = 0; i < lstWaveIndex.Count; i++ )
		{
			CMapActWaveInvoke pWaveInvoke = new CMapActWaveInvoke( lstWaveIndex[i] );
			pWaveInvoke.strDivideRegenIndex = sMapRegen.strIndex;
			while ( AddMapAction( m_iSummonActionIndex, pWaveInvoke ) == false )
			{
				++m_iSummonActionIndex;
			}
			pWaveInvoke.Action( pGameMain );
		}
	}

	public void SetActionBGM( List<string> lstBGM )
	{
		for ( int i = 0; i < lstBGM.Count; i++ )
		{
			if ( m_lstActionBGM.Contains( lstBGM[i] ) == false ) m_lstActionBGM.Add( lstBGM[i] );
		}
	}

	public void ClearActionBGM()
	{
		m_lstActionBGM.Clear();
	}

	/// <summary>
	/// Never null: an empty list means no action music.
	/// </summary>
	public List<string> GetActionBGM()
	{
		return m_lstActionBGM;
	}

	/// <summary>
	/// Every card the script can spawn (every wave, summoned ones included, and every createMonster
	/// action), once each, with its model counted as often as one wave can show it. No after-effect
	/// copy is counted: CSimulationManager.CreateAfterEffect makes them itself.
	/// </summary>
	public void CalcCountPreMonster( ref Dictionary<string, int> dicTotalAfterEffectModelCount, ref Dictionary<string, int> dicTotalModelCount, ref List<int> lstPreLoadMonster, ref List<int> lstWaveIndex )
	{
		foreach ( int iWaveIndex in dicWaveInfo.Keys )
		{
			lstWaveIndex.Add( iWaveIndex );
			stWaveInfo sWaveInfo = dicWaveInfo[iWaveIndex];
			for ( int i = 0; i < sWaveInfo.lstMonsterIndex.Count; i++ )
			{
				AddPreMonster( ref dicTotalModelCount, ref lstPreLoadMonster, sWaveInfo.lstMonsterIndex[i], sWaveInfo.btMonsterCount );
			}
		}

		foreach ( CMapAction pMapAction in m_dicMapAction.Values )
		{
			CMapActCreateMonster pCreateMonster = pMapAction as CMapActCreateMonster;
			if ( pCreateMonster == null ) continue;

			for ( int i = 0; i < pCreateMonster.lstMonsterIndex.Count; i++ )
			{
				AddPreMonster( ref dicTotalModelCount, ref lstPreLoadMonster, pCreateMonster.lstMonsterIndex[i], 1 );
			}
		}
	}

	void AddPreMonster( ref Dictionary<string, int> dicTotalModelCount, ref List<int> lstPreLoadMonster, int iCardIndex, int iCount )
	{
		CCardControl pCardControl = (CCardControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_CARD_CONTROL );
		stCardInfo sCardInfo = pCardControl.GetCardInfo( iCardIndex );
		if ( sCardInfo.iIndex == 0 || string.IsNullOrEmpty( sCardInfo.strModelFile ) ) return;

		if ( lstPreLoadMonster.Contains( iCardIndex ) == false ) lstPreLoadMonster.Add( iCardIndex );
		if ( dicTotalModelCount.ContainsKey( sCardInfo.strModelFile ) == false ) dicTotalModelCount.Add( sCardInfo.strModelFile, iCount );
		else if ( dicTotalModelCount[sCardInfo.strModelFile] < iCount ) dicTotalModelCount[sCardInfo.strModelFile] = iCount;
	}

	/// <summary>
	/// Loads the counted models, parked idle under the unit models' parent, for the unit manager to
	/// recycle when it spawns.
	/// </summary>
	public void LoadPreMonster( Dictionary<string, int> dicTotalAfterEffectModelCount, Dictionary<string, int> dicTotalModelCount )
	{
		CVisualManager pVisualManager = (CVisualManager)Manager( EManagerID.MI_START_INIT );
		CUnitManager pUnitManager = (CUnitManager)Manager( EManagerID.MI_UNIT_MANAGER );
		foreach ( string strPath in dicTotalModelCount.Keys )
		{
			for ( int i = 0; i < dicTotalModelCount[strPath]; i++ )
			{
				pVisualManager.PreLoadVisual( strPath, pUnitManager.goModelPlayer, true, false );
			}
		}
		foreach ( string strPath in dicTotalAfterEffectModelCount.Keys )
		{
			for ( int i = 0; i < dicTotalAfterEffectModelCount[strPath]; i++ )
			{
				pVisualManager.PreLoadVisual( strPath, pUnitManager.goModelPlayer, true, true );
			}
		}
	}
}
