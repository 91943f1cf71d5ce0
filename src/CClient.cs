using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Client 객체
/// ClientApp의 설정정보, 사용자 정보, 상태정보 등을 보유하는 최상위 객체 (외부)
/// </summary>
public class CClient
{
    // initialize.
    private bool m_bInitialize;                     // 초기화 여부
    private int m_iTryControlLoadCount;             // 컨트롤 로드 시도 수
    private int m_iControlLoadCount;                // 로드된 컨트롤 수
    private bool m_bFileLoadComplete;               // 파일 로드 완료 여부
    // storage.
    private bool m_bLoadUI;                         // 로드 완료 후 UI 표시 여부
    private Dictionary<CControl.EControlID, CControl> m_dicControl;
    private CUser m_pUser;                          // 사용자 정보
    private CGameMode m_pGameMode;
    // request info
    private int requestID = 1;

    public CClient()
    {
        // 컨트롤 객체 생성, 우선 순위에 의한 호출 순서(지정 인터벌) 결정
        m_dicControl = new Dictionary<CControl.EControlID, CControl>();
        m_dicControl.Add(CControl.EControlID.CI_START_INIT, new CMapControl(CControl.EControlID.CI_START_INIT, float.MaxValue));
        m_dicControl.Add(CControl.EControlID.CI_UNIT_CONTROL, new CUnitControl(CControl.EControlID.CI_UNIT_CONTROL, float.MaxValue));
        m_dicControl.Add(CControl.EControlID.CI_SHOP_CONTROL, new CShopControl(CControl.EControlID.CI_SHOP_CONTROL, float.MaxValue));
        m_dicControl.Add(CControl.EControlID.CI_VISUAL_CONTROL, new CVisualControl(CControl.EControlID.CI_VISUAL_CONTROL, 0));
        m_dicControl.Add(CControl.EControlID.CI_SOUND_CONTROL, new CSoundControl(CControl.EControlID.CI_SOUND_CONTROL, 0));
        m_dicControl.Add(CControl.EControlID.CI_LANG_CONTROL, new CLanguageControl(CControl.EControlID.CI_LANG_CONTROL, float.MaxValue));
        m_dicControl.Add(CControl.EControlID.CI_EVENT_CONTROL, new CEventControl(CControl.EControlID.CI_EVENT_CONTROL, 0));
        m_dicControl.Add(CControl.EControlID.CI_OPTION_CONTROL, new COptionControl(CControl.EControlID.CI_OPTION_CONTROL, float.MaxValue));
        m_dicControl.Add(CControl.EControlID.CI_SKILL_CONTROL, new CSkillControl(CControl.EControlID.CI_SKILL_CONTROL, float.MaxValue));
        m_dicControl.Add(CControl.EControlID.CI_CARD_CONTROL, new CCardControl(CControl.EControlID.CI_CARD_CONTROL, float.MaxValue));
        m_dicControl.Add(CControl.EControlID.CI_USER_CONTROL, new CUserControl(CControl.EControlID.CI_USER_CONTROL, float.MaxValue));
        m_dicControl.Add(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL, new CSystemMessageControl(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL, 0));
        m_dicControl.Add(CControl.EControlID.CI_LOADING_CONTROL, new CLoadingControl(CControl.EControlID.CI_LOADING_CONTROL, float.MaxValue));
        m_dicControl.Add(CControl.EControlID.CI_NOTICE_CONTROL, new CNoticeControl(CControl.EControlID.CI_NOTICE_CONTROL, float.MaxValue));
        m_dicControl.Add(CControl.EControlID.CI_CHARACTER_CONTROL, new CCharacterControl(CControl.EControlID.CI_CHARACTER_CONTROL, float.MaxValue));
        m_dicControl.Add(CControl.EControlID.CI_ACHIEVE_CONTROL, new CAchieveControl(CControl.EControlID.CI_ACHIEVE_CONTROL, 0));
        m_dicControl.Add(CControl.EControlID.CI_ITEM_CONTROL, new CItemControl(CControl.EControlID.CI_ITEM_CONTROL, float.MaxValue));
        m_dicControl.Add(CControl.EControlID.CI_TUTORIAL_CONTROL, new CTutorialControl(CControl.EControlID.CI_TUTORIAL_CONTROL, 0));

    }

    /// <summary>
    /// 파괴자
    /// </summary>
    public void OnDestroy()
    {
        // This walks every enum value from CI_START_INIT up to CI_MAX, so each value in that range
        // must have been added in the constructor, or the indexer throws KeyNotFoundException.
        for (CControl.EControlID eControlID = CControl.EControlID.CI_START_INIT; eControlID < CControl.EControlID.CI_MAX;
            eControlID++)
        {
            // 컨트롤 해제
            m_dicControl[eControlID].OnDestroy();
            m_dicControl[eControlID] = null;
        }

        m_dicControl.Clear();
        m_dicControl = null;

        // The game mode exists only after the first Init, so an OnDestroy before that finds it
        // null.
        if (m_pGameMode != null) {
            m_pGameMode.OnDestroy();
        }
        m_pGameMode = null;

        // 전체적 가비지를 해소
        System.GC.Collect();
    }
    

    /// <summary>
    /// 초기화
    /// </summary>
    public void Init()
    {
        // UI
        CUI cUI = (CUI)Object.FindObjectOfType(typeof(CUI));

        // 초기화
        if (m_bInitialize == false)
        {
            ResourceSwitcher.Init();
            // 컨트롤 초기화
            foreach (CControl.EControlID eControlID in m_dicControl.Keys)
            {
                // The shared dictionary is assigned before Init, so it is already in place while
                // each control initializes.
                m_dicControl[eControlID].dicControl = m_dicControl;
                m_dicControl[eControlID].Init();
            }
            // 파일 로드
            cUI.LoadFromFileControl();
            
            // 유저 생성
            CreateMyUser();
            // 게임모드 생성
            CreateGameMode();
            // 초기화 완료
            m_bInitialize = true;
            CDefine.DebugLog("InitClient()");
        }

        // 언어의 UI 이미 찾아진 UI를 로드하기 위한 처리
        foreach (CControl.EControlID eControlID in m_dicControl.Keys)
        {
            // This is set on every Init, not just the first, and Update starts load coroutines on
            // pUI, so Init must run before the first Update and a CUI must exist in the scene.
            m_dicControl[eControlID].pUI = cUI;
        }

        // 시스템 이벤트 리셋
        {
            // The lookup goes through the singleton, so this assumes the client being initialized
            // is CSingleton<CClient>.Instance.
            CSystemMessageControl cSystemMessageControl = (CSystemMessageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL);
            cSystemMessageControl.Clear();
        }

        // 설정
        {
            COptionControl cOptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
            cOptionControl.InitVolume();
        }

        // 유저 캐릭터 있다면 삭제
        if (CSingleton<CClient>.Instance.pUser != null)
        {
            GameObject objCharacter = null;
            CCharacterControl cCharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
            for (int i = 0; i < cCharacterControl.GetCharacterCount(); ++i)
            {
                // The name is built from the user sequence, "c" and the index i, and must match
                // the names the character objects were given.
                objCharacter = GameObject.Find(cUI.SbString(new object[] { CSingleton<CClient>.Instance.pUser.lUserSeq, "c", i }));

                if (objCharacter != null)
                {
                    cUI.RendererEnableUI(string.Empty, false, objCharacter);
                    // 사라질 떈 바로 삭제
                    if (cUI.strThisScene == CDefine.strSceneGamePlay)
                    {
                        MonoBehaviour.Destroy(objCharacter);
                    }
                    else
                    {
                        // 그 외에는 페이드 이펙트 후 삭제
                        CAnimatorUser cAnimatorUser = (CAnimatorUser)objCharacter.GetComponent(typeof(CAnimatorUser));
                        // Without a CAnimatorUser the object stays hidden but is not destroyed.
                        if (cAnimatorUser != null)
                        {
                            cAnimatorUser.SetAnimState(34, false);
                        }
                    }

                }
            }
        }

        // Clearing this lets Update show the main UI again once the load conditions hold after
        // this Init.
        m_bLoadUI = false;
    }

    /// <summary>
    /// 로드
    /// </summary>
    public void LoadFromFile()
    {
        // 컨트롤 로드
        foreach (CControl.EControlID eControlID in m_dicControl.Keys)
        {
            m_dicControl[eControlID].pUI.StartCoroutine(m_dicControl[eControlID].LoadFromFile()); // 로드
        }
    }

    /// <summary>
    /// 업데이트
    /// </summary>
    public void Update()
    {
        // Global UI
        CSingleton<CGlobalUI>.Instance.dPlayTime += Time.deltaTime;

        // FPS
        CSingleton<CFPS>.Instance.Update();

        // Input
        CSingleton<CInput>.Instance.Update();

        // 컨트롤 업데이트
        foreach (CControl.EControlID eControlID in m_dicControl.Keys)
        {
            // 돌면서 전부 로드된 상태거나 이미 파일 로드를 시도한 상태라면 코루틴 시작하지 않음
            if (m_iTryControlLoadCount == m_iControlLoadCount && m_dicControl[eControlID].GetTryLoadFromFile() == false)
            {
                // 컨트롤 로드 시도
                m_dicControl[eControlID].pUI.StartCoroutine(m_dicControl[eControlID].LoadFromFile());
                
				// This return ends the whole Update for the frame, so later controls are not
				// updated and the sound and main-UI checks below wait until no control is left to
				// start.
				return;
            }
            
            // This is reached only for controls whose load has been tried, or while an earlier
            // load is still counted as unfinished.
            if (m_dicControl[eControlID].IsNowUpdateTime(Time.time) == true)
            {
                m_dicControl[eControlID].Update();
            }
        }

        // Sound 컨트롤, 파일로드 끝나면 사운드 볼륨 셋팅(최초 한번)
        if (IsLoadDefaultSettingComplete() && IsControlLoadComplete() && m_bFileLoadComplete == false)
        {
            COptionControl cOptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
            {
                // 볼륨 사운드 적용
                cOptionControl.SetSound();
            }
            {
                // 볼륨 효과음 적용
                cOptionControl.SetFX();
            }

            // 파일 검사 처리
            CSingleton<CFileControl>.Instance.LoadFile(false, null, null);

            // Nothing shown resets this, so the volume setup and file check above run once per
            // client.
            m_bFileLoadComplete = true;
        }

        // 파일 로드 완료 후 (기본값, 파일 로드, 컨트롤 로드 완료)
        if (IsLoadDefaultSettingComplete() && IsControlLoadComplete() && CSingleton<CFileControl>.Instance.bExistSaveData && m_bFileLoadComplete == true && m_bLoadUI == false)
        {
            CSoundControl cSoundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
            // UI 로드
            CSingleton<CGlobalUI>.Instance.SetMainUI(cSoundControl.pUI);
            m_bLoadUI = true;
        }
    }

    /// <summary>
    /// 유저 생성
    /// </summary>
    public void CreateMyUser()
    {
        CUserControl cUserControl = (CUserControl)Control(CControl.EControlID.CI_USER_CONTROL);
        // If any user is already registered, no user is created and m_pUser keeps its current
        // value, which may be null.
        if (cUserControl.dicUser.Count > 0)
        {
            return;
        }

        // 사용자 유저정보 생성
        m_pUser = new CUser();

        // 유저 시퀀스 생성
        m_pUser.lUserSeq = cUserControl.CreateUserSeq();
        cUserControl.AddUser(m_pUser);
        if (m_pUser.pUserInfo.strName == string.Empty)
        {
            m_pUser.pUserInfo.strName = "이름 없음";
        }
    }

    public void CreateGameMode()
    {
        m_pGameMode = new CGameMode();
        m_pGameMode.Init();
    }

    /// <summary>
    /// 사용자 정보 얻기 & 설정
    /// 현재 사용자 정보를 리턴함
    /// </summary>
    public CUser pUser
    {
        get { return m_pUser; } set { m_pUser = value; }
    }

    /// <summary>
    /// 게임모드
    /// </summary>
    public CGameMode pGameMode
    {
        get { return m_pGameMode; } set { m_pGameMode = value; }
    }

    /// <summary>
    /// map인 dicControl 가져오기
    /// </summary>
    public Dictionary<CControl.EControlID, CControl> dicControl
    {
        get { return m_dicControl; }
        set { m_dicControl = value; }
    }

    /// <summary>
    /// 특정 컨트롤 객체 리턴 함수
    /// </summary>
    /// <param name="eControlID">리턴할 컨트롤 아이디</param>
    /// <returns>컨트롤 리턴</returns>
    public CControl Control(CControl.EControlID eControlID)
    {
        // This returns null for an unknown id and after OnDestroy has cleared the dictionary, so
        // callers that cast the result get null.
        if (m_dicControl != null && m_dicControl.ContainsKey(eControlID) == true)
        {
            return m_dicControl[eControlID];
        }
        return null;
    }

    /// <summary>
    /// 기본 설정값 로드 완료 여부
    /// </summary>
    public bool IsLoadDefaultSettingComplete()
    {
        bool bComplete = true;
        return ResourceSwitcher.m_bLoadDefaultSetting == bComplete;
    }

    /// <summary>
    /// 컨트롤 로드 완료 (최초 생성값으로 확인 한다...)
    /// </summary>
    /// <returns>로드 완료 여부</returns>
    public bool IsControlLoadComplete()
    {
        // The match is exact, so counting a completion twice for one control would keep this
        // false.
        return m_dicControl.Count == m_iControlLoadCount;
    }

    /// <summary>
    /// 읽을 파일 수 체크용
    /// </summary>
    public void AddTryControlLoad()
    {
        m_iTryControlLoadCount += 1;
    }

    /// <summary>
    /// 읽은 파일 수 체크용
    /// </summary>
    public void AddControlLoadComplete()
    {
        m_iControlLoadCount += 1;
    }

    /// <summary>
    /// 파일 로드 완료 여부
    /// </summary>
    public bool IsFileLoadComplete()
    {
        return m_bFileLoadComplete;
    }

    /// <summary>
    /// social local user 확인
    /// </summary>
    public bool IsSociallocalUserauthenticated()
    {
        return Social.localUser.authenticated;
    }

    /// <summary>
    /// social 달성도
    /// </summary>
    public void SocialReportProgress(
        string achievementID,
        double progress)
    {
        // The result is discarded, so a failed report is neither retried nor logged.
        Social.ReportProgress(achievementID, progress, success =>
        {
        });
    }

    /// <summary>
    /// social 스코어
    /// </summary>
    public void ReportScore(
        long         score,
        string       board)
    {
        // As with progress, a failed score report is silently dropped.
        Social.ReportScore(score, board, success => {
        });
    }
}
