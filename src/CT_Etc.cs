using UnityEngine;//	import
using System;//	import
using System.Collections;//	import
using System.Collections.Generic;//	import
/// <summary>
/// Reward quantity is kept with the same offset scheme as the user's gold. Use iRewardQuantity,
/// never the raw field.
/// </summary>
public class cAdpopcornInfo
{
	//	Member
	public	bool	bIsSuccess ;
	public	bool	bReceived ;				//	서버에서 미리 처리해두었는 경우 판명하기 추가 (2015.06.15)
	public	string	strMessage = string.Empty ;
	public	string	strItemKey = string.Empty ;
	public	string	strItemName = string.Empty ;
	/// <summary>
	/// Starting at the offset makes iRewardQuantity read 0 until it is assigned.
	/// </summary>
	private	int		m_iRewardQuantity = CDefine.ANTI_CHEAT_I ;	
	public	string	strCampaignTitle = string.Empty ;
	public	string	strCampaignKey = string.Empty ;
	public	string	strCV = string.Empty;
	public	string	strRTID = string.Empty;
	public	int		iRewardQuantity
	{
		get { return m_iRewardQuantity - CDefine.ANTI_CHEAT_I ;		}
		set { m_iRewardQuantity = CDefine.ANTI_CHEAT_I + value ;	}
	}
}

/// <summary>
/// As a struct, this is copied on assignment, but dicTexturePart is a reference type, so copies
/// share one dictionary.
/// </summary>
public struct stCardInfo
{
	public	enum	e_Type		{ monster = 0, mercenary, Object } ;
	public	enum	e_AttackType{ none = 0, melee, range, mage } ;
	public	enum	e_GetType	{ none = 0, price, gold, priceNgold, priceNcash } ;
	public	enum	e_Grade		{ normal = 0, boss } ;
	public	enum	e_ObType	{ none = 0, monster, player, Object, all } ;
	public	enum	e_Obstacle	{ byPass = 0, attack, jump, pass } ;
	public	enum	e_AttackAI	{ normal = 0, move, range } ;
	/// <summary>
	/// upCastleAttackPlayer is an explicit 1001 rather than the next ordinal.
	/// </summary>
	public	enum	e_QTE		{ none = 0, upCastleAttackPlayer = 1001 } ;

	public	int				iIndex ;						//	01	인덱스
	public	int				iMonster ;						//	02	몬스터 인덱스
	public	e_Type			eType ;							//	03	타입
	public	e_AttackType	eAttackType ;					//	04	공격 타입
	public	e_Grade			eGrade ;						//	05	등급
	public	e_ObType		eObType ;						//	06	공격 타입 몬스터 or 플레이어
	public	e_ObType		eObAttackType ;					//	07	타켓 설정 타입 몬스터 or 플레이어
	public	string			strName ;						//	08	이름
	public	short			sLevel ;						//	09	레벨
	public	int				iExperience ;					//	10	경험치
	public	int				iPoint ;						//	11	포인트(강화비용)
	public	string			strModelFile ;					//	12	모델 파일 이름
	/// <summary>
	/// Only 0, 1 and 2 are meaningful here.
	/// </summary>
	public	byte			btDirectionCheck ;				//	13	방향 체크( 0 = z, 1 = x, 2 = scale) ( z와 x의 방향이 뒤집어진것들 처리, scale은 이펙트 발사체에만 사용)
	public	float			fModelSize ;					//	14	모델 스케일 크기
	public	float			fShadowScale ;					//	15	그림자 크기
	public	int				iAniNo ;						//	16	사용할 캐릭터 번호
	public	Dictionary<	string, List<string> >	dicTexturePart ;//	17	텍스쳐에 따른 파츠 리스트들 - 다른 파츠에 관련된 텍스처 끼리는 넣지 않습니다. SkinnedMesh 데이터에는 전역 매터리얼이 없음으로 튀어져 나옵니다. 겉옷 모자 흉갑 갑옷
	public	float			fWeekUISize ;					//	18	월드 UI size
	public	string			strDieEffect ;					//	19	죽을 때 출력 되는 이펙트 이름
	public	byte			btRank ;						//	20	티어
	public	int				iCodeName ;						//	21	Code용 이름
	public	bool			bRegistDestruct ;				//	Object AI데이터
	public	float			fSpeedMS ;						//	23	기본 이속(미터 단위)
	public	float			fRunSpeedMS ;					//	24	달리기 속도(미터 단위)
	public	e_Obstacle		eObstacle ;						//	25	장애물 대응 타입(통과할 수 없음, 공격으로 파괴, 점프로 넘어감, 통과)
	public	float			fDefence ;						//	28	방어력
	public	float			fHP ;							//	29	HP
	public	float			fHPCoefficient ;				//	40	스탯이 적용(강화)된 HP
	public	float			fAttack ;						//	30	공격력
	public	float			fAttackSpeed ;					//	31	공격 속도
	public	float			fAICheckTime ;					//	36	AI이전 유지 확인 시간
	public	e_AttackAI		eAttackAI ;						//	24	공격 AI타입
	public	int				iMissileIndex ;					//	33	발사될 미사일 인덱스
	public	e_QTE			eQTE ;							//	34	몬스터가 가지는 Key값
	public	float			fAttackRange;					//	35	공격영역 좌우
	public	float			fSearchRange;					//	41	인식 영역 좌우
	public	float			fHittedMotionSpeed;				//	39	피격모션 속도
	/// <summary>
	/// Bit flags that can be combined, for example attack plus attack effect is 2|4 = 6. Test them
	/// with a mask rather than with equality.
	/// </summary>
	public	ushort			usLink ;						//	링크타입	(0 = NONE, 1 = 다른 터치 무시 - type.exit는 무조건 부착, 2 = 공격, 4 = 공격이펙트, 8 = 다음씬, 16 = 다음 목표 타겟 등록(드랍으로 인한), 32 = 끄고 키기)
	
	//	본
	public	float			fAttackStartDecisionTime ;	//	공격시작영역판정시간
	public	float			fAttackEndDecisionTime ;	//	공격종료영역판정시간
	public	byte			btGoldPer ;					//	Gold Per			
	public	short			sGoldMin ;					//	Gold Min			
	public	short			sGoldMax ;					//	Gold Max			
	public	void OnDestroy() {}
	//	Init
	public void Init()
	{
	}
}

//	맵 정보
public class stMapInfo
{
	public	enum	e_Type	{ normal = 0, infinity } ;	//	타입

	//	Member
	public	int						iIndex ;						//	인덱스
	public	string					strName ;						//	이름
	public	ushort					usZoneNo ;						//	지역(연합번호)
	public	ushort					usMapNo ;						//	맵 번호
	public	ushort					usSubNo ;						//	서브 번호
	public	int						iCondition ;					//	진행 조건 (choice 인덱스일 경우 검증 필요)
	public	int						iOpenMap ;						//	오픈될 국가번호 (홈화면 지도식으로 활성화 될 다음 스테이지)
	public	string					strMapFile ;					//	맵 파일 명 (맵만)
	public	string					strUISprite ;					//	맵 파일 명 (UI Sprite)
	public	string					strScene ;						//	씬파일 명
	public	e_Type					eType ;							//	타입
	/// <summary>
	/// Reward bounds use the offset scheme. Read and write them only through the properties below,
	/// which return 0 until set.
	/// </summary>
	private	int						m_iRewardExpMin = CDefine.ANTI_CHEAT_I ;	//	획득 경험치 Min
	private	int						m_iRewardExpMax = CDefine.ANTI_CHEAT_I ;	//	획득 경험치 Max
	private	int						m_iRewardGoldMin = CDefine.ANTI_CHEAT_I ;	//	획득 골드 Min
	private	int						m_iRewardGoldMax = CDefine.ANTI_CHEAT_I ;	//	획득 골드 Max
	private	int						m_iRewardGoldFirstClear = CDefine.ANTI_CHEAT_I ;	//	첫 클리어 골드
	/// <summary>
	/// Example: zone 2, map 3, sub 4 gives 20304. This ordering holds only while map and sub stay
	/// below 100.
	/// </summary>
	public	int						iCalcOrderZoneMapSubNo ;		//	(Zone * 10000) + (Map * 100) + Sub
	public	short					sLimitLevel ;					//	제한 레벨
	public	byte					btLife ;						//	부활 횟수
	public	short					sPVEPointWin ;					//	스코어 획득값(승리)
	public	short					sPVEPointLose ;					//	스코어 획득값(패배)
	public	short					sPVEPointNeed ;					//	스코어 필요값(패스)
	public	int						iRewardIndex ;					//	최초 보상 인덱스
	public	string					strTarget ;						//	공략 설명
	public	Vector3					v3StartPosition ;				//	시작 지점
	public	Vector3					v3StartPosition2 ;				//	시작 지점(2번)
	public	Vector2					v2MoveLimit ;					//	이동 제한 구역 (최초 설정은 이벤트로만)
	public	string					strCaption ;					//	맵 설명
	public	string					strDetailCaption ;				//	맵 상세 설명
	public	List<string>			lstMonsterSprite ;				//	맵에 출연하는 몬스터 썸네일명 리스트
	public	List<string>			lstBGM ;						//	BGM 리스트
	public	byte 					btPVPMaxUser;					//	PVP / 원정대 맥스 유저 수
	public	byte 					btPVPTeamUser;					//	PVP, 원정대 
	public	CGlobalUI.E_DIFFICULT	eDifficult;						//	난이도
	public	List<int>				lstMonsterIdx;					//	출현 몬스터
	public	int						iCodeName;						//	code 용 이름
	public	bool					bHunterRank;					//	헌터랭킹 적용 (0=미적용, 1=적용)
	public	bool					bEventMonster;					//	이벤트 몬스터 (0=미적용, 1=적용)
	public	bool					bRelic;							//	유물 (0=미적용, 1=적용)
	public	ushort					usStatue;						//	동상 = 동상 주사위 바뀔 때마다 1씩 증가
	public	ushort					usCash;							//	이벤트 소요 캐쉬

	public	int	iRewardExpMin
	{
		get { return m_iRewardExpMin - CDefine.ANTI_CHEAT_I ;		}
		set { m_iRewardExpMin = CDefine.ANTI_CHEAT_I + value ;	}
	}
	public	int	iRewardExpMax
	{
		get { return m_iRewardExpMax - CDefine.ANTI_CHEAT_I ;		}
		set { m_iRewardExpMax = CDefine.ANTI_CHEAT_I + value ;	}
	}
	public	int	iRewardGoldMin
	{
		get { return m_iRewardGoldMin - CDefine.ANTI_CHEAT_I ;		}
		set { m_iRewardGoldMin = CDefine.ANTI_CHEAT_I + value ;	}
	}
	public	int	iRewardGoldMax
	{
		get { return m_iRewardGoldMax - CDefine.ANTI_CHEAT_I ;		}
		set { m_iRewardGoldMax = CDefine.ANTI_CHEAT_I + value ;	}
	}
	public	int	iRewardGoldFirstClear
	{
		get { return m_iRewardGoldFirstClear - CDefine.ANTI_CHEAT_I ;		}
		set { m_iRewardGoldFirstClear = CDefine.ANTI_CHEAT_I + value ;	}
	}
	public void OnDestroy() {}
	//	Init
	public void Init(){}
	/// <summary>
	/// Only zone 1, map 0 counts as the tutorial, whatever the sub number.
	/// </summary>
	public bool IsTutorial()
	{
		return ( usZoneNo == 1 && usMapNo == 0 ) ;
	}
}

/// <summary>
/// Struct whose lstPercent is a reference type, so copies share one list.
/// </summary>
public struct stMapPageInfo
{
	public	int		iIndex ;
	/// <summary>
	/// The cap includes event results.
	/// </summary>
	public	byte	btMaxSearch ;			//	이벤트 포함 최대 검색 개수
	public	float	fEventPercent ;			//	랜덤 이벤트 출현률
	public	float	fFailUpPercent ;		//	실패시 이벤트 출현률 증가
	public	List<stPercent>	lstPercent ;
	public void OnDestroy()
	{}
	//	Init
	public void Init()
	{}
	public	struct	stPercent
	{
		public	string	strName ;
		public	float	fPercent ;
	}
}
