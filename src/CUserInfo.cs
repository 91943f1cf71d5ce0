using UnityEngine;//	import
using System;//	import
using System.Collections;//	import
using System.Collections.Generic;//	import
/// <summary>
/// Per-profile state for one player. Gold, cash, level, previous exp and gold, round and kill
/// counters are held as value plus CDefine offset, and must be read and written only through their
/// properties.
/// </summary>
public class CUserInfo
{
	/// <summary>
	/// Result grades in ascending order from F to SS. max equals the grade count, 7, so it can size
	/// arrays but is not itself a grade.
	/// </summary>
	public enum e_MapResult
	{
		F = 0,
		D ,
		C ,
		B ,
		A ,
		S ,
		SS ,
		max
	}
	//	Member
	//	Variable
	//	업데이트 미션, 이벤트 미션, 튜토리얼 미션, 인앱 미션등에서 사용되는 불린 값들 (업데이트 미션에서는 한번의 실행을 의미하는 용도로 쓰임, 이벤트 미션은 이벤트 기간중 최초 1회 구동 - 이벤트가 아니면 초기화)
	public	bool		bExpUp ;																						//	경험치업 할것인가
	public	bool		bGoldUp ;																						//	골드업 할것인가
	public	bool		bFlagReview ;																					//	리뷰 보상
	public	bool		bFlagRename ;																					//	이름변경
	public	bool		bFlagAdmob ;																					//	광고부착 유무(게임 시작, 로딩시  창 표기)
	public	bool		bFlagSpecial ;																					//	스페셜 유저 ( 구글, 페이스북 플러스 1 한 유저, 페이스북 좋아요 누른 유저 체크하면 적용)
	public	bool		bOnAlarmGoogle ;																				//	구글 서비스 초대 미션 알림 활성화
	public	bool		bOnAlarmAchieve ;																				//	구글 서비스 업적 미션 알림 활성화
	public	bool		bOnAlarmLeaderBoard ;																			//	구글 서비스 리더보드 미션 알림 활성화
	public	byte		btBounsExp ;																					//	보너스 경험치량
	public	bool		bResetRelic ;																					//	유물 초기화
	public	bool		bResetShareMap ;																				//	합동 지역(연합군) 초기화
	public	bool		bCloudMigrate ;																					//	클라우드 1회 이전
	public	int			iRewardExp ;																					//	경험치 보상
	public	int			iCharacterIndex ;																				//	캐릭터 인덱스
	public	byte		btCharacterSkin ;																				//	캐릭터 스킨 인덱스
	public	int			iCharacterList ;																				//	캐릭터 리스트 순번
	public	byte		btCharacterCount ;																				//	획득 캐릭터 수
	public	bool		bEventSkinUpdateComplete ;																		// 최종 이벤트 스킨 획득 완료 (0 = 미획득, 1 = 획득 완료) 
	/// <summary>
	/// Starting the raw field at the offset makes the property read back 0 before anything is set.
	/// </summary>
	private	int			m_iGold = CDefine.ANTI_CHEAT_I ;																//	골드
	private	int			m_iCash = CDefine.ANTI_CHEAT_I ;																//	캐쉬
	/// <summary>
	/// Read through btLevel, this is 0 until a value is assigned. AdminReset sets it to 1.
	/// </summary>
	private	byte		m_btLevel = CDefine.ANTI_CHEAT_BT ;																//	레벨				->	최초 생성 기본 값 : 1
	private	int			m_iPrevExp = CDefine.ANTI_CHEAT_I ;																//	이전 경험치
	private	int			m_iPrevGold = CDefine.ANTI_CHEAT_I ;															//	이전 골드
	private	int			m_iRoundNow = CDefine.ANTI_CHEAT_I ;															//	라운드 현재				->	최초 생성 기본 값 : 1
	private	int			m_iKillBoxCount = CDefine.ANTI_CHEAT_I ;														//	통에서 킬 한 수
	private	int			m_iKillMonsterCount = CDefine.ANTI_CHEAT_I ;													//	몬스터에서 킬 한 수
	public	string		strName = "이름없음" ;																			//	신청한 이름
	public	DateTime	dtExpUpDate	= DateTime.Now ;																	//	경험치업 신청 종료일
	public	CInput.e_JoypadType	eJoypadType	= CInput.e_JoypadType.F ;												//	조이패드 타입
	/// <summary>
	/// Maps a region to its last map, with no character separation. The per-character record below
	/// is what GetLastSelectMap reads.
	/// </summary>
	private	Dictionary<ushort, int>			m_dicLastSelect = new Dictionary<ushort, int>();							//	최근 플레이 지역 맵
	public	List<CCharacter>				lstCharacter = new List<CCharacter>();										//	캐릭터들 정보
	public	List<int>						lstTutorial = new List<int>();												//	튜토리얼 스킵 맵 번호들
	public	Dictionary<int, int>			m_dicHavePotion = new Dictionary<int, int>();								//	보유중인 포션 정보 <포션 인덱스, 포션 수>
	public	List<int>						lstNoSkillMapIndex = new List<int>();
	public	List<int>						lstNoHitMapIndex = new List<int>();
	public	List<int>						lstNoDotgeMapIndex = new List<int>();
	//	Reference
	private	Dictionary<int, Dictionary<ushort, stLastClearMap> >	m_dicLastSelectChar = new Dictionary<int, Dictionary<ushort, stLastClearMap> >();	//	캐릭터 최근 플레이 맵 정보 순으로 지역(연합군), 마지막 날짜		
	/// <summary>
	/// Starts as a standalone CCharacter that is not in lstCharacter, until ChangeCharacter points
	/// it at a list entry.
	/// </summary>
	public	CCharacter						pMainCharacter = new CCharacter() ;											//	메인(설정된) 캐릭터
	public	List<cAdpopcornInfo>			lstAdpopcornInfo = new List<cAdpopcornInfo>() ;								//	애드팝콘 광고 미션 캡챠 정보
	//	iOSOnly
	private	List<string>			m_lstPurchaseInfo = new List<string>();												//	iOSOnly 소모성 아이템 구매한 영수증 정보
	//	AndroidOnly
	private	List<int>				m_lstPurchaseSkinIndex = new List<int>();											//	AndroidOnly 스킨 인덱스 리스트 (구매했던 것만 기재) (SKU에 의해 작동이 최종적으로 변경 되었다면 사용 X !!!(최초 1회 리스트 업이후에는 유효성이 없음))
	private	List<string>			m_lstInstallAppReward = new List<string>();											//	설치해서 얻은 보상들 리스트 (앱 플레이어 인덱스 리스트)
	//	PR문제로 패치가 필요한 경우
	private	List<string>			m_lstiOSPurchaseInfo = new List<string>();											//	iOSOnly 구매 영수증 아이디들 (구버전; 1.1 이하 버전 사용)
	private	List<string>			m_lstNoneConsumePurchaseInfo = new List<string>();									//	iOSOnly 비소모성 구매 영수증 아이디들 (2015.03.18) 추가.
	//	Time
	public	DateTime		dtReceivedGoldTime	= DateTime.Now ;													//	골드를 수령(시간값 초기화)한 시간
	public	bool			bRemineReceivedGoldTime ;
	/// <summary>
	/// 10800 s is 3 hours.
	/// </summary>
	public	int				iRemineReceivedGoldTime = 10800 ;
	public	DateTime		dtAdPossibleOnTime	= DateTime.Now ;														//	광고AD1를 수령(시간값 초기화)한 시간
	public	bool			bAdPossibleOnTime ;
	/// <summary>
	/// 420 s is 7 minutes.
	/// </summary>
	public	int				iAdPossibleOnTime = 420 ;
	public	DateTime		dtAd2PossibleOnTime	= DateTime.Now ;														//	광고AD2를 수령(시간값 초기화)한 시간
	public	bool			bAd2PossibleOnTime ;
	public	int				iAd2PossibleOnTime = 420 ;
	public	DateTime		dtAd3PossibleOnTime	= DateTime.Now ;														//	광고AD3를 수령(시간값 초기화)한 시간
	public	bool			bAd3PossibleOnTime ;
	/// <summary>
	/// 43200 s is 12 hours.
	/// </summary>
	public	int				iAd3PossibleOnTime = 43200 ;
	public void OnDestroy()
	{
		ClearCharacter() ;
		lstCharacter = null;
	}
	/// <summary>
	/// Only empties the list. pMainCharacter keeps whatever character it referenced.
	/// </summary>
	public void ClearCharacter()
	{
		CCharacter tmpCharacter = null ;
		for( int i=0; i<lstCharacter.Count; i++ )
		{
			tmpCharacter = lstCharacter[ i ] ;
			if( tmpCharacter != null )
			{
				tmpCharacter = null;
			}
		}
		lstCharacter.Clear();
	}
	/// <summary>
	/// Resets the skills of the first character with a matching index. Does nothing if none
	/// matches.
	/// </summary>
	public void ResetSkill( int iCharacter )
	{
		foreach( CCharacter i in lstCharacter )
		{
			if( i.iCharacterIndex == iCharacter )
			{
				i.ResetSkill();
				break ;
			}
		}
	}
	//	Init
	public void Init()
	{
	}
	public void ResetStatsPoint()
	{
		pMainCharacter.ResetStatsPoint() ;
	}
	//	@facade
	public CPlayerInfo GetMainPlayer()
	{
		return pMainCharacter.GetMainPlayer() ;
	}
	public CPlayerInfo GetPlayer( int iSlot )
	{
		return pMainCharacter.GetPlayer( iSlot ) ;
	}
	//	@facade
	public void AdminReset()
	{
		//	1. 골드
		iGold				= 0 ;
		//	2. 캐쉬
		iCash				= 0 ;
		//	3. 레벨
		btLevel				= 1 ;
		//	4. 이전 경험치
		iPrevExp			= 0 ;
		//	5. 이전 골드
		iPrevGold			= 0 ;
		//	6. 라운드 존번호
		iRoundNow			= 1 ;
		//	7. 통에서 킬 한 수
		iKillBoxCount		= 0 ;
		//	8. 몬스터에서 킬 한 수
		iKillMonsterCount	= 0 ;
		//	8. 스킬 미사용 수
		lstNoSkillMapIndex.Clear();
		//	9. 히트 유무 수
		lstNoHitMapIndex.Clear();
		//	10. 닷지 유무 수
		lstNoDotgeMapIndex.Clear();
		//	11. 포션 관리
		m_dicHavePotion.Clear();
		//	12. 이름
		strName				= string.Empty ;
		//	13. 경험치업 신청
		bExpUp				= false ;
		//	14. 골드업 신청
		bGoldUp				= false ;
		//	15. 리뷰 미션
		bFlagReview			= false ;
		//	16. 이름변경 미션
		bFlagRename			= false ;
		//	17. 광고 부착 유무(게임 시작, 로딩시  창 표기 유무)
		bFlagAdmob			= false ;
		//	18. 구글공식SNS, 페이스북공식SNS 확인
		bFlagSpecial	 = false ;
		//	19. 구글플러스 친구추천 안내
		bOnAlarmGoogle		= false ;
		//	20. 구글플러스 커뮤니티 연합군 안내
		bOnAlarmAchieve		= false ;
		bOnAlarmLeaderBoard	= false ;
		//	21. 보너스 경험치량
		btBounsExp			= 0 ;
		//	22. 에테르 동기화
		bResetRelic			= false ;
		//	22. 연합군 동기화
		bResetShareMap		= false ;

		//	23. 클라우드 이전 유무
		bCloudMigrate		= false ;

		//	23. 경험치업 마감 시간
		dtExpUpDate			= DateTime.Now ;
		//	24. 경험치 보상(운영자 로그인 때만 처리
		iRewardExp			= 0 ;
		//	25. 조이패드 종류
		eJoypadType			= CInput.e_JoypadType.F ;
		//	26. 튜토리얼 스킵 존
		lstTutorial.Clear() ;
		//	27. 캐릭터 인덱스
		iCharacterIndex 	= 0 ;
		//	28. 캐릭터 스킨 인덱스
		btCharacterSkin		= 0 ;
		//	29. 캐릭터 순번
		iCharacterList		= 0 ;
		//	30. 획득 캐릭터 수 -> 기본 유니크가 없을 시 0 불가
		btCharacterCount	= 0 ;
		// Runs after the character fields are zeroed, so no character remains listed while
		// iCharacterIndex is 0.
		ClearCharacter();
		//	AdpopcornInfo
		lstAdpopcornInfo.Clear();
		//	구매정보
		m_lstPurchaseInfo.Clear();
		m_lstPurchaseSkinIndex.Clear();
		//	캐릭터 별 최근 플레이한 지역 저장
		m_dicLastSelectChar.Clear();
		//	이벤트 스킨 업데이트 완료
		bEventSkinUpdateComplete = false;
		m_lstInstallAppReward.Clear();
		//	맵 세팅용 플래그(리셋)
		CSingleton<CGlobalUI>.Instance.usSelectZone			= 0 ;
		CSingleton<CGlobalUI>.Instance.bSelectMissionLoad	= false ;
		CSingleton<CGlobalUI>.Instance.strLoadingBG			= string.Empty ;
		CSingleton<CGlobalUI>.Instance.strLoadingText		= string.Empty ;
		CSingleton<CGlobalUI>.Instance.iLoadingCode			= 0 ;
		CSingleton<CGlobalUI>.Instance.lstAlarmMessage.Clear() ;
		CSingleton<CGlobalUI>.Instance.fLoadingStartTime	= 0.0f ;
		CSingleton<CGlobalUI>.Instance.eShopTab				= CGlobalUI.e_ShopTab.none ;

		// Clear-map caches live on the map control, so a full reset has to empty them as well.
		CMapControl mapCtl = (CMapControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_START_INIT ) ;
		mapCtl.dicClearMapInfo.Clear() ;
		mapCtl.dicCharacterMap.Clear() ;

		//	골드 시간
		dtReceivedGoldTime	= DateTime.Now ;
		bRemineReceivedGoldTime	= false ;
		//	AD1 초기화
		dtAdPossibleOnTime	= DateTime.Now ;
		bAdPossibleOnTime = false ;
		//	AD2 초기화
		dtAd2PossibleOnTime	= DateTime.Now ;
		bAd2PossibleOnTime = false ;
		//	AD3 초기화
		dtAd3PossibleOnTime	= DateTime.Now ;
		bAd3PossibleOnTime = false ;
	}
	//	@facade
	public void SetMaxInvenSize( short sMaxInvenSize )
	{
		pMainCharacter.SetMaxInvenSize( sMaxInvenSize ) ;
	}
	//	@facade
	public void AddMaxInvenSize( short sAddInvenSize )
	{
		pMainCharacter.AddMaxInvenSize( sAddInvenSize ) ;
	}
	//	@facade
	public byte GetLevel(int iExp = 0)
	{
		return pMainCharacter.GetLevel( iExp ) ;
	}
	/// <summary>
	/// An index that is already owned is ignored, so repeated calls cannot create duplicates or
	/// overwrite progress.
	/// </summary>
	public void NewCharacter( int iIndex, bool bSelected = false )
	{
		if( CheckCharacter( iIndex ) == false )	//	신규 생성만(중복 불가)
		{
			CCharacter c = new CCharacter();
			c.iCharacterIndex		= iIndex ;	//	시작 캐릭터 idx
			c.iExperience			= 0 ;
			c.btSkin				= 0 ;
			///	default SkillSlot -> 포션은 사용여부와 관계 없이 개수 있으면 제공함, 스킬 수 아이템 숫자 만큼 지급 해야함.
			c.bSelected				= bSelected ;
			c.btSkillPoint			= 0 ;
			c.btUseSkillPoint		= 0 ;
			// New characters start with 30 inventory slots.
			c.sMaxInvenSize			= 30 ;
			c.SetDefaultSkillLevel() ;
			c.ResetStatsPoint() ;
			AddCharacter(c);
		}
	}
	/// <summary>
	/// Every path attaches a freshly initialised CPlayerInfo, so any player info the caller set on
	/// pCharacter is replaced.
	/// </summary>
	public void AddCharacter(CCharacter pCharacter)
	{
		if( CheckCharacter( pCharacter.iCharacterIndex ) == false )	//	신규 생성만(중복 불가)
		{
			CPlayerInfo pPlayerNew = new CPlayerInfo();
			pPlayerNew.Init();

			pCharacter.pPlayer = pPlayerNew ;
			lstCharacter.Add( pCharacter );
			//	선택된 캐릭터는 적용
			if( pCharacter.bSelected == true )
			{
				// Applies the selection immediately so pMainCharacter and the skin follow the
				// added character.
				ChangeCharacter( pCharacter.iCharacterIndex, pCharacter.btSkin ) ;
			}
		}
		else	//	기존 누적
		{
			// An index already present is routed to a full replacement rather than being added a
			// second time.
			UpdateCharacter( pCharacter );
		}
	}
	/// <summary>
	/// Does nothing for an unowned index. Otherwise exactly one list entry ends up with bSelected
	/// set, and all others are cleared.
	/// </summary>
	public void ChangeCharacter( int iSelectCharacter, byte btSkin )
	{
		if( CheckCharacter( iSelectCharacter ) == true )
		{
			for( int i=0; i<lstCharacter.Count; i++ )
			{
				if( lstCharacter[ i ].iCharacterIndex == iSelectCharacter )
				{
					//	설정할 수 있는 여유를 가짐
					pMainCharacter		= lstCharacter[ i ] ;
					iCharacterIndex		= iSelectCharacter ;
					btCharacterSkin		= btSkin ;
					lstCharacter[ i ].bSelected	= true ;
					lstCharacter[ i ].btSkin	= btSkin ;
				}
				else
				{
					lstCharacter[ i ].bSelected	= false ;
				}
			}
		}
	}
	/// <summary>
	/// Removes the old entry and appends the new one at the end, which can shift list positions.
	/// Any iCharacterList stored earlier may then point at a different character.
	/// </summary>
	public void UpdateCharacter(CCharacter pCharacter)
	{
		//	실시간 갱신

		//	기존
		CCharacter pCharacterOld = GetCharacter( pCharacter.iCharacterIndex ) ;
		lstCharacter.Remove(pCharacterOld);

		//	변경
		CPlayerInfo pPlayerNew = new CPlayerInfo();
		pPlayerNew.Init();
		pCharacter.pPlayer = pPlayerNew ;

		lstCharacter.Add(pCharacter);

		//	선택된 캐릭터는 적용
		if( pCharacter.bSelected == true )
		{
			ChangeCharacter( pCharacter.iCharacterIndex, pCharacter.btSkin ) ;
		}
	}
	public CCharacter GetCharacter(int iIndex)
	{
		///	실시간 갱신
		foreach( CCharacter i in lstCharacter )
		{
			if( i.iCharacterIndex == iIndex )
			{
				return i;
			}
		}
		return null;
	}
	/// <summary>
	/// Returns the character only when the entry at position iCharacterList matches iCharacterIndex
	/// and is selected. Otherwise it returns null.
	/// </summary>
	public CCharacter GetCharacterSelected()
	{
		if( lstCharacter.Count > iCharacterList )
		{
			if( lstCharacter[ iCharacterList ].iCharacterIndex == iCharacterIndex &&
				lstCharacter[ iCharacterList ].bSelected == true )
			{
				return lstCharacter[ iCharacterList ] ;
			}
		}
		return null ;
	}
	public bool CheckCharacter(int iIndex)
	{
		for(int i=0; i<lstCharacter.Count; i++)
		{
			if(lstCharacter[i].iCharacterIndex == iIndex)
			{
				return true;
			}
		}
		return false;
	}
	public void SetSkillOptionLevel(int iCharacter, int iOptionIndex, byte btLevel)
	{
		foreach( CCharacter i in lstCharacter )
		{
			if( iCharacter == i.iCharacterIndex )
			{
				// iOptionIndex must lie within arrSkillOptionLevel, or the array indexer throws.
				i.arrSkillOptionLevel[ iOptionIndex ] = btLevel;
				break;
			}
		}
	}
	public void AddSkillGold(byte btGold)
	{
		///	실시간 갱신
		pMainCharacter.AddSkillGold(btGold);
	}
	public bool AddHunterInfo(stCardInfo sCardInfo)
	{
		///	실시간 갱신
		return pMainCharacter.AddHunterInfo(sCardInfo, bGoldUp, bExpUp);
	}
	public void ResetExperience()
	{
		pMainCharacter.ResetExperience() ;
	}
	public int GetHunterExp()
	{
		///	실시간 갱신
		return pMainCharacter.GetHunterExp();
	}

	public void AddHunterGold(int iAddGold)
	{
		///	실시간 갱신
		pMainCharacter.AddHunterGold(iAddGold, bGoldUp);
	}
	public int GetPrevHunterGold()
	{
		return pMainCharacter.GetPrevHunterGold();
	}
	public int GetHunterGold()
	{
		///	실시간 갱신
		return pMainCharacter.GetHunterGold();
	}

	public byte GetPlusLevel()
	{
		///	실시간 갱신
		return pMainCharacter.GetPlusLevel();
	}

	public Dictionary<int, int> GetHuntMonster()
	{
		///	실시간 갱신
		return pMainCharacter.GetHuntMonster();
	}
	public bool CheckLevelUp()
	{
		///	실시간 갱신
		return pMainCharacter.bLevelUp;
	}
	public bool ResultLevelUp()
	{
		///	실시간 갱신
		return pMainCharacter.ResultLevelUp();
	}
	/// <summary>
	/// Unlike the other loops, this one does not break, so every entry with the index is updated.
	/// </summary>
	public void SetUpgradeItem(int iCharacter, int iIndex, byte btLevel)
	{
		///	실시간 갱신
		foreach( CCharacter i in lstCharacter )
		{
			if( iCharacter == i.iCharacterIndex )
			{
				i.SetUpgradeItem( iIndex, btLevel );
			}
		}
	}

	public void SetUpgradeItem(int iIndex, bool bResetStat = true)
	{
		///	실시간 갱신
		pMainCharacter.SetUpgradeItem(iIndex, bResetStat);
	}
	public byte GetUpgradeLevel(int iIndex)
	{
		///	실시간 갱신
		return pMainCharacter.GetUpgradeLevel( iIndex );
	}

	public void SetHpLog()
	{
		///	실시간 갱신
		//	마지막 총 피 수치 적용
		pMainCharacter.SetHpLog();
	}
	public void SetHunterRank()
	{
		///	실시간 갱신
		//	등급 처리
		pMainCharacter.SetHunterRank();
	}

	public void SetStatue(ushort usIndex)
	{
		///	실시간 갱신
		pMainCharacter.SetStatue(usIndex);
	}

	/// <summary>
	/// Returns 0 when the character is not owned.
	/// </summary>
	public ushort GetStatue(int iIndex)
	{
		///	실시간 갱신
		foreach( CCharacter i in lstCharacter )
		{
			if( iIndex == i.iCharacterIndex )
			{
				return i.usStatue;
			}
		}
		return 0;
	}

	public bool AddSkillPassive(int iIndex)
	{
		///	실시간 갱신
		return pMainCharacter.AddSkillPassive(iIndex);
	}
	//	캐릭터 별 지역의 최근 플레이 맵과 날짜 저장
	public void SetLastSelectMapChar( int iCharacter, ushort usZone, int iIndex, string strDate = "" )
	{
		DateTime dtDate = DateTime.Now ;
		if( string.IsNullOrEmpty( strDate ) == false )
		{
			dtDate = DateTime.Parse( strDate ) ;
		}

		if( m_dicLastSelectChar.ContainsKey( iCharacter ) == true )
		{
			if( m_dicLastSelectChar[ iCharacter ].ContainsKey( usZone ) == true )
			{
				// Removing before adding lets the new map and time replace an existing region
				// entry; Add alone would throw on a duplicate key.
				m_dicLastSelectChar[ iCharacter ].Remove( usZone ) ;
			}
			stLastClearMap sLastMap = new stLastClearMap() ;
			sLastMap.iMapIndex	= iIndex ;
			sLastMap.dtDate		= dtDate ;
			m_dicLastSelectChar[ iCharacter ].Add( usZone, sLastMap ) ;
		}
		else
		{
			Dictionary<ushort, stLastClearMap> dicZone = new Dictionary<ushort, stLastClearMap>() ;
			stLastClearMap sLastMap = new stLastClearMap() ;
			sLastMap.iMapIndex	= iIndex ;
			sLastMap.dtDate		= dtDate ;
			dicZone.Add( usZone, sLastMap ) ;
			m_dicLastSelectChar.Add( iCharacter, dicZone ) ;
		}
	}
	/// <summary>
	/// Updates both the character-blind region map and the per-character record.
	/// </summary>
	public void SetLastSelectMap( int iCharacter, ushort usZone, int iIndex, string strDate = "" )
	{
		if( m_dicLastSelect.ContainsKey( usZone ) == true )
		{
			m_dicLastSelect[ usZone ] = iIndex ;
		}
		else
		{
			m_dicLastSelect.Add( usZone, iIndex ) ;
		}
		SetLastSelectMapChar( iCharacter, usZone, iIndex, strDate ) ;
	}
	public void SetLastSelectMap( stMapInfo sMapInfo )
	{
		if( m_dicLastSelect.ContainsKey( sMapInfo.usZoneNo ) == true )
		{
			m_dicLastSelect[ sMapInfo.usZoneNo ] = sMapInfo.iIndex ;
		}
		else
		{
			m_dicLastSelect.Add( sMapInfo.usZoneNo, sMapInfo.iIndex ) ;
		}
		// Always stamps the current time for the active character.
		SetLastSelectMapChar( iCharacterIndex, sMapInfo.usZoneNo, sMapInfo.iIndex, string.Empty ) ;
	}
	//	현재 캐릭터의 지역별 최근 플레이 맵
	public int GetLastSelectMap( ushort usZone )
	{
		if( m_dicLastSelectChar.ContainsKey( iCharacterIndex ) == true &&
			m_dicLastSelectChar[ iCharacterIndex ].ContainsKey( usZone ) == true )
		{
			return m_dicLastSelectChar[ iCharacterIndex ][ usZone ].iMapIndex ;
		}
		return 0 ;
	}
	//	현재 캐릭터가 가장 최근에 플레이한 맵
	public int GetLastSelectCompare()
	{
		DateTime dtLatest = new DateTime() ;
		bool bFound = false ;
		int iMapIndex = 0 ;
		if( m_dicLastSelectChar.ContainsKey( iCharacterIndex ) == true )
		{
			foreach( ushort usZone in m_dicLastSelectChar[ iCharacterIndex ].Keys )
			{
				stLastClearMap sLastMap = m_dicLastSelectChar[ iCharacterIndex ][ usZone ] ;
				if( bFound == false )
				{
					dtLatest	= sLastMap.dtDate ;
					iMapIndex	= sLastMap.iMapIndex ;
					bFound		= true ;
				}
				else if( DateTime.Compare( sLastMap.dtDate, dtLatest ) > 0 )
				{
					dtLatest	= sLastMap.dtDate ;
					iMapIndex	= sLastMap.iMapIndex ;
				}
			}
		}
		return iMapIndex ;
	}
	/// <summary>
	/// A missing entry, or a count of 0 or below, counts as no potion.
	/// </summary>
	public bool CheckPotion( int iPotionIndex )
	{
		if( m_dicHavePotion.ContainsKey( iPotionIndex ) == true )
		{
			return m_dicHavePotion[ iPotionIndex ] > 0 ;
		}
		return false ;
	}
	public void UsePotion( int iPotionIndex )
	{
		if( m_dicHavePotion.ContainsKey( iPotionIndex ) == true )
		{
			// Decrements without a floor, so callers should check CheckPotion first.
			m_dicHavePotion[ iPotionIndex ]-- ;
		}
	}
	public	Dictionary<ushort, int>		dicLastSelect
	{
		get { return m_dicLastSelect ;	}
	}
	public	Dictionary< int, Dictionary<ushort, stLastClearMap> >		dicLastSelectChar
	{
		get { return m_dicLastSelectChar ;	}
	}
	public	int		iGold
	{
		// Stored as offset + value. Example: with offset K, setting 100 stores K+100 and reads
		// back 100. Unchecked int arithmetic wraps, but the value still round-trips.
		get { return m_iGold - CDefine.ANTI_CHEAT_I ;		}
		set { m_iGold = CDefine.ANTI_CHEAT_I + value ;	}
	}
	public	int		iCash
	{
		get { return m_iCash - CDefine.ANTI_CHEAT_I ;		}
		set { m_iCash = CDefine.ANTI_CHEAT_I + value ;	}
	}
	public	byte		btLevel
	{
		// Byte arithmetic wraps modulo 256 in both directions, so any 0-255 level round-trips.
		// Example: offset 200 and level 100 store 44, and the getter returns (44-200)&255 = 100.
		get { return (byte)( m_btLevel - CDefine.ANTI_CHEAT_BT ) ;		}
		set { m_btLevel = (byte)( CDefine.ANTI_CHEAT_BT + value ) ;	}
	}
	public	int		iPrevExp
	{
		get { return m_iPrevExp - CDefine.ANTI_CHEAT_I ;		}
		set { m_iPrevExp = CDefine.ANTI_CHEAT_I + value ;	}
	}
	public	int		iPrevGold
	{
		get { return m_iPrevGold - CDefine.ANTI_CHEAT_I ;		}
		set { m_iPrevGold = CDefine.ANTI_CHEAT_I + value ;	}
	}
	public	int		iRoundNow
	{
		get { return m_iRoundNow - CDefine.ANTI_CHEAT_I ;		}
		set { m_iRoundNow = CDefine.ANTI_CHEAT_I + value ;	}
	}
	public	int		iKillBoxCount
	{
		get { return m_iKillBoxCount - CDefine.ANTI_CHEAT_I ;		}
		set { m_iKillBoxCount = CDefine.ANTI_CHEAT_I + value ;	}
	}
	public	int		iKillMonsterCount
	{
		get { return m_iKillMonsterCount - CDefine.ANTI_CHEAT_I ;		}
		set { m_iKillMonsterCount = CDefine.ANTI_CHEAT_I + value ;	}
	}
	public	Dictionary< int, int >			dicHavePotion
	{
		get	{ return m_dicHavePotion ;				}
	}
	public	List<string>					lstPurchaseInfo
	{
		get	{ return m_lstPurchaseInfo ;			}
	}
	public	List<int>					lstPurchaseSkinIndex
	{
		get	{ return m_lstPurchaseSkinIndex ;			}
	}
	public	List<string>					lstInstallAppReward
	{
		get	{ return m_lstInstallAppReward ;			}
	}
	/// <summary>
	/// Duplicates are skipped, so each receipt string is recorded at most once.
	/// </summary>
	public void AddPurchaseInfo( string strValue )
	{
		if( m_lstPurchaseInfo.Exists(value => strValue == value) == false )
		{
			m_lstPurchaseInfo.Add(strValue) ;
		}
	}
	public bool ExistPurchaseInfo( string strValue )
	{
		for( int i=0; i<m_lstPurchaseInfo.Count; i++ )
		{
			if( m_lstPurchaseInfo[ i ] == strValue )
			{
				return true ;
			}
		}
		return false ;
	}
	public void AddPurchaseSkinIndex( int iPurchaseSkinIndex )
	{
		if( m_lstPurchaseSkinIndex.Exists(value => iPurchaseSkinIndex == value) == false )
		{
			m_lstPurchaseSkinIndex.Add(iPurchaseSkinIndex) ;
		}
	}
	public bool ExistPurchaseSkinIndex( int iIndex )
	{
		for( int i=0; i<m_lstPurchaseSkinIndex.Count; i++ )
		{
			if( m_lstPurchaseSkinIndex[ i ] == iIndex )
			{
				return true ;
			}
		}
		return false ;
	}
	public void AddInstallAppReward( string strInstallAppReward )
	{
		if( m_lstInstallAppReward.Exists(value => strInstallAppReward == value) == false )
		{
			m_lstInstallAppReward.Add(strInstallAppReward) ;
		}
	}
	public bool ExistAddInstallAppReward( string strInstallAppReward )
	{
		for( int i=0; i<m_lstInstallAppReward.Count; i++ )
		{
			if( m_lstInstallAppReward[ i ] == strInstallAppReward )
			{
				return true ;
			}
		}
		return false ;
	}
	public	List<string>					lstiOSPurchaseInfo
	{
		get	{ return m_lstiOSPurchaseInfo ;			}
	}
	public void AddiOSPurchaseInfo( string strValue )
	{
		if( m_lstiOSPurchaseInfo.Exists(value => strValue == value) == false )
		{
			m_lstiOSPurchaseInfo.Add(strValue) ;
		}
	}
	public bool ExistiOSPurchaseInfo( string strValue )
	{
		for( int i=0; i<m_lstiOSPurchaseInfo.Count; i++ )
		{
			if( m_lstiOSPurchaseInfo[ i ] == strValue )
			{
				return true ;
			}
		}
		return false ;
	}
	public	List<string>					lstNoneConsumePurchaseInfo
	{
		get	{ return m_lstNoneConsumePurchaseInfo ;			}
	}
	public void AddNoneConsumePurchaseInfo( string strValue )
	{
		if( m_lstNoneConsumePurchaseInfo.Exists(value => strValue == value) == false )
		{
			m_lstNoneConsumePurchaseInfo.Add(strValue) ;
		}
	}
	public bool ExistNoneConsumePurchaseInfo( string strValue )
	{
		for( int i=0; i<m_lstNoneConsumePurchaseInfo.Count; i++ )
		{
			if( m_lstNoneConsumePurchaseInfo[ i ] == strValue )
			{
				return true ;
			}
		}
		return false ;
	}
	/// <summary>
	/// Milliseconds until 3 hours after dtReceivedGoldTime. The result turns negative once that
	/// time has passed. Example: received 1 hour ago gives 7,200,000.
	/// </summary>
	public long GetRemineReceivedGoldTime()
	{
		DateTime dt = dtReceivedGoldTime.AddSeconds( 10800 ) ;

		return (long)( dt - DateTime.Now ).TotalMilliseconds ;
	}
	/// <summary>
	/// Milliseconds until 420 s after dtAdPossibleOnTime. Negative once elapsed.
	/// </summary>
	public long GetRemineAdPossibleOnTime()
	{
		DateTime dt = dtAdPossibleOnTime.AddSeconds( 420 ) ;
		
		return (long)( dt - DateTime.Now ).TotalMilliseconds ;
	}
	/// <summary>
	/// Same rule as AD1, timed from dtAd2PossibleOnTime.
	/// </summary>
	public long GetRemineAd2PossibleOnTime()
	{
		DateTime dt = dtAd2PossibleOnTime.AddSeconds( 420 ) ;
		
		return (long)( dt - DateTime.Now ).TotalMilliseconds ;
	}
	/// <summary>
	/// 12-hour window. Example: started 2 hours ago leaves 36,000,000 ms.
	/// </summary>
	public long GetRemineAd3PossibleOnTime()
	{
		DateTime dt = dtAd3PossibleOnTime.AddSeconds( 43200 ) ;
		
		return (long)( dt - DateTime.Now ).TotalMilliseconds ;
	}
	public struct stLastClearMap
	{
		public int		iMapIndex ;
		public DateTime	dtDate ;
	}
}
