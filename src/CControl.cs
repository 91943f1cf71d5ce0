using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Common base of the game's control modules; it counts each control's load attempt and load
/// completion with the client once.
/// </summary>
public abstract class CControl : CPeriodUpdate
{
    //UI 포인터
    private CUI m_pUI = null;

    //콤포넌트 타입
    private CControl.EControlID m_eControlID = CControl.EControlID.CI_START_INIT;

    //컨트롤 액션
    private Dictionary<CControl.EControlID, CControl> m_dicControl = null;

    //자원 파일을 시도 했는지 구분하는 부울 변수
    protected bool m_bTryLoadFromFile = false;
    //자원 파일을 불러왔는지 구분하는 부울 변수
    protected bool m_bLoadFromFile = false;

    //파괴자
    public abstract void OnDestroy();
    //초기화
    public abstract void Init();
    //업데이트
    public abstract void Update();
    //자원 파일에서 읽기
    public abstract IEnumerator LoadFromFile();

    //생성자
    public CControl(EControlID eControlID, float fUpdatePeriod) : base(fUpdatePeriod)
    {
        m_eControlID = eControlID;
    }

    //UI 얻기
    public CUI pUI
    {
        get
        {
            return m_pUI;
        }
        set
        {
            m_pUI = value;
        }
    }

    //콤포넌트 딕셔녀리 얻기
    public Dictionary<CControl.EControlID, CControl> dicControl
    {
        get
        {
            return m_dicControl;
        }
        set
        {
            m_dicControl = value;
        }
    }

    //컨트롤 ID 얻기
    public CControl.EControlID ControlID
    {
        get
        {
            return m_eControlID;
        }
        set
        {
            m_eControlID = value;
        }
    }

    //각 컨트롤 얻기
    public CControl Control(CControl.EControlID eControlID)
    {
        // Throws if dicControl was never set, since the dictionary starts as null.
        if (m_dicControl.ContainsKey(eControlID) == true)
        {
            return m_dicControl[eControlID];
        }

        return null;
    }

    //자원 파일의 읽기를 얻기
    public bool GetTryLoadFromFile()
    {
        return m_bTryLoadFromFile;
    }

    //자원 파일을 읽었는지에 대한 여부를 얻기
    public bool GetLoadFromFileComplete()
    {
        return m_bLoadFromFile;
    }

    //자원 파일 읽기 시도 표시
    protected void TryLoadFromFile()
    {
        // The guard makes each control report its attempt to the client only once, however many
        // times load is started.
        if (m_bTryLoadFromFile == true)
        {
            return;
        }

        m_bTryLoadFromFile = true;

        CSingleton<CClient>.Instance.AddTryControlLoad();
    }

    //자원 파일 읽기 완료 표시
    protected void LoadFromFileComplete()
    {
        // Completion is likewise reported once, so the client's completed count can be compared
        // with its attempt count.
        if (m_bLoadFromFile == true)
        {
            return;
        }

        m_bLoadFromFile = true;

        CSingleton<CClient>.Instance.AddControlLoadComplete();
    }

    /*
     * 컨트롤 전체 기능
     * 핵심 1
     * 각 컨트롤의 핵심 툴
     */
    public enum EControlID : int
    {
        /// <summary>
        /// CI_START_INIT and CI_MAP_CONTROL share the value 0, so a new control starts with the map
        /// ID until it is set.
        /// </summary>
        CI_START_INIT          = 0,		//시작 처리

        CI_MAP_CONTROL         = 0,		//맵
        CI_UNIT_CONTROL        = 1,		//유닛 ( 공격 유닛, 공통 유닛 )
        CI_SHOP_CONTROL        = 2,		//상점
        CI_VISUAL_CONTROL      = 3,		//스토리
        CI_SOUND_CONTROL       = 4,		//사운드
        CI_LANG_CONTROL        = 5,		//언어
        CI_EVENT_CONTROL       = 6,		//이벤트
        CI_OPTION_CONTROL      = 7,		//옵션

        CI_SKILL_CONTROL       = 8,		//스킬
        CI_CARD_CONTROL        = 9,		//카드
        CI_USER_CONTROL        = 10,	//유저
        CI_SYSTEM_MESSAGE_CONTROL = 11,	//시스템 메시지

        CI_LOADING_CONTROL        = 12,	//로딩

        CI_NOTICE_CONTROL         = 13,	//공지

        CI_CHARACTER_CONTROL      = 14,	//캐릭터 컨트롤
        CI_ACHIEVE_CONTROL        = 15,	//업적 컨트롤

        CI_ITEM_CONTROL           = 16,	//아이템 컨트롤

        CI_TUTORIAL_CONTROL       = 17,	//튜토리얼

        /// <summary>
        /// CI_MAX is one past the last ID, the number of control slots; a new control goes before
        /// it and CI_MAX goes up by one.
        /// </summary>
        CI_MAX                    = 18	//크기
    }
};
