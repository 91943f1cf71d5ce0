/*
 * Holds the game's global state: a top-level GAME_STATE, a small event-state machine for the play
 * sequence, and flags for a device-check sequence. Event changes are staged rather than applied.
 * ChangeEventState writes the next state and records the current one as previous, and
 * ChangeEventStateDelay stores a pending state with an absolute due time. Timers are absolute
 * Time.time stamps that the Add methods push forward, and the public properties let other code
 * read or replace every one of these fields. The device-check arrays hold one tried flag and one
 * received flag per e_deviceCheck step, and their setters also open or close a waiting popup on
 * the given UI.
 */
using UnityEngine;

public class CState
{
	/// <summary>
	/// Phases of one play session; ESTATE_INIT is the value every event-state field starts at and
	/// is reset to.
	/// </summary>
	public enum E_EVENT_STATES
	{
		ESTATE_NONE,
		ESTATE_INIT,
		ESTATE_INTRO,
		ESTATE_BOSS_APPEAR,
		ESTATE_PLAYING,
		ESTATE_RESULT,
		ESTATE_END_GAME,
		ESTATE_CONTINUE,
		ESTATE_TOOL_MODE
	};

	public enum GAME_STATE // 게임 전체 상태 
	{
		GAME_STATE_NONE,
		GAME_STATE_PATCH,					// 패치
		GAME_STATE_INIT,					// 초기화
		GAME_STATE_SERVER_SELECT, 			// 서버 선택.
		GAME_STATE_LOGIN,					// 로그인
		GAME_STATE_LOGIN_RETRY,				// 로그인
		GAME_STATE_LOGIN_WAIT,				// 로그인대기
		GAME_STATS_TITLE,					// 타이틀
		GAME_STATE_CREATE_PLAYER,			// 플레이어 생성
		GAME_STATE_CONTINUE,				// 게임 준비
		GAME_STATE_PRACTICE,				// 게임 준비
		GAME_STATE_LOADING,					// 로딩
		GAME_STATE_MAIN,					// 메인메뉴
		GAME_STATE_OPTION,					// 옵션
		GAME_STATE_PLAY,					// 플래이
		GAME_STATE_RESULT,					// 스코어 결과 
		GAME_STATE_EXIT,					// 나가기 (정리)
		/// <summary>
		/// GAME_STATS_TEST is declared after GAME_STATE_MAX, so a loop bounded by GAME_STATE_MAX
		/// does not reach it.
		/// </summary>
		GAME_STATE_MAX,
		GAME_STATS_TEST,					// 스테이터스 테스트
	};

	public enum E_PATCH_STATE	// 패치 상태
	{
		kakaoLogo,	// 로고 체크
		companyLogo,// 타사 로고 체크
		termsCheck,	// 약관 체크
		deviceCheck,// 장비 체크
		versionCheck,// 버전 체크
		fileCheck,	// 파일 체크
		kakao,		// 플랫폼 로그인 체크
		complete,	// 완료 체크
		max
	};

	/// <summary>
	/// max is the step count and sizes both device-check flag arrays, so a step added before max
	/// grows them with it.
	/// </summary>
	public enum e_deviceCheck
	{
		defaultLanguage,			// 기본 타사 로고 출력
		checkNetworkState,			// 네트워크 체크
		checkVersion,				// 버젼 체크
		initPaymentSystem, 			// 플랫폼 결제 시스템
		checkSign,					// 서명 체크
		checkLVL,					// 라이센스 인증 체크

		max,
	};


	public float m_fPatchStateDelayTime;
	/// <summary>
	/// Starts in GAME_STATE_PLAY, the same value InitGamePlayState restores.
	/// </summary>
	private GAME_STATE m_eGameState = GAME_STATE.GAME_STATE_PLAY;

	private E_EVENT_STATES m_eEventState = E_EVENT_STATES.ESTATE_INIT;
	/// <summary>
	/// Next, previous and delayed states are staged values; nothing in this class copies them into
	/// m_eEventState.
	/// </summary>
	private E_EVENT_STATES m_eNextEventState = E_EVENT_STATES.ESTATE_INIT;
	private E_EVENT_STATES m_ePrevEventState = E_EVENT_STATES.ESTATE_INIT;
	private E_EVENT_STATES m_eDelayEventState = E_EVENT_STATES.ESTATE_INIT;
	/// <summary>
	/// These hold absolute Time.time stamps, not durations, so a timer has passed once Time.time
	/// exceeds it.
	/// </summary>
	private float m_fEventStateChangeTime = Time.time;
	private float m_fEventStateDramaTime = Time.time;
	private float m_fEventStateDelayTime = Time.time;
	private float m_fEventStateEnterTime = Time.time;
	public E_PATCH_STATE m_ePatchState = E_PATCH_STATE.deviceCheck;
	public E_PATCH_STATE m_eNextPatchState = E_PATCH_STATE.deviceCheck;

	/// <summary>
	/// Indexed by (byte)e_deviceCheck; the getters return false, and the setters do nothing, for
	/// any index at or past Length.
	/// </summary>
	private bool[] m_bTryDeviceCheck = new bool[(byte)e_deviceCheck.max];
	private bool[] m_bReceiveDeviceCheck = new bool[(byte)e_deviceCheck.max];
	e_deviceCheck m_eDeviceCheck;

	void	Start() 
	{
		
	}
			
	/// <summary>
	/// Dispatches on m_eGameState, but each listed case only breaks, so a call has no effect.
	/// </summary>
	void	Update() 
	{
		switch(m_eGameState)
		{
		case GAME_STATE.GAME_STATE_NONE:
			break;
			
		case GAME_STATE.GAME_STATE_INIT:
			break;
							
		case GAME_STATE.GAME_STATE_SERVER_SELECT:
			break;
			
		case GAME_STATE.GAME_STATE_LOGIN:
			break;
			
		case GAME_STATE.GAME_STATE_LOGIN_RETRY:
			break;
			
		case GAME_STATE.GAME_STATE_LOGIN_WAIT:
			break;
			
		case GAME_STATE.GAME_STATE_CREATE_PLAYER:
			break;
			
		case GAME_STATE.GAME_STATE_CONTINUE:
			break;

		case GAME_STATE.GAME_STATE_PRACTICE:
			break;
			
		case GAME_STATE.GAME_STATE_LOADING:
			break;
			
		case GAME_STATE.GAME_STATE_MAIN:
			break;
			
		case GAME_STATE.GAME_STATE_OPTION:
			break;
			
		case GAME_STATE.GAME_STATE_RESULT:
			break;
			
		case GAME_STATE.GAME_STATE_EXIT:
			break;

		case GAME_STATE.GAME_STATE_MAX:
			break;
			
		}
	}

	/// <summary>
	/// Resets play to its starting point: game state PLAY, all four event fields to ESTATE_INIT and
	/// all four timers to the current time, which discards earlier delays and drama time.
	/// </summary>
	public void InitGamePlayState( )
	{
		m_eGameState = GAME_STATE.GAME_STATE_PLAY;
		m_eEventState = E_EVENT_STATES.ESTATE_INIT;
		m_eNextEventState = E_EVENT_STATES.ESTATE_INIT;
		m_ePrevEventState = E_EVENT_STATES.ESTATE_INIT;
		m_eDelayEventState = E_EVENT_STATES.ESTATE_INIT;

		m_fEventStateChangeTime = Time.time;
		m_fEventStateDramaTime = Time.time;
		m_fEventStateDelayTime = Time.time;
		m_fEventStateEnterTime = Time.time;
	}
	
	/// <summary>
	/// Stages eEventStates as the delayed state, due fDelayTime seconds from now. For example, at
	/// Time.time 12.0 with fDelayTime 1.5 the stored due time is 13.5. A second call overwrites the
	/// first, so only one delayed change is pending at a time.
	/// </summary>
	public void ChangeEventStateDelay( E_EVENT_STATES eEventStates , float fDelayTime )
	{
		m_eDelayEventState = eEventStates;
		m_fEventStateDelayTime = fDelayTime + Time.time;
	}

	/// <summary>
	/// Requests a change without applying it: EventState keeps its value while NextEventState takes
	/// the new one.
	/// </summary>
	public void ChangeEventState( E_EVENT_STATES eEventStates )
	{
		CDefine.DebugLog(" ============================= ChangeEventState : " + eEventStates.ToString());
			
		m_eNextEventState = eEventStates;
		// The previous state is read through the singleton instance, not this object, so a
		// separate CState instance records the singleton's current state here.
		m_ePrevEventState = CSingleton<CState>.Instance.EventState;
	}
	
	public void AddEventStateChangeTime( float fDelay )
	{
		AddEventStateChangeTime( fDelay , false );
	}
	
	/// <summary>
	/// With bReset the timer restarts from now before adding; without it, fDelay stacks on the old
	/// stamp. For example, with stamp 10, Time.time 20 and fDelay 2, a reset gives 22 and no reset
	/// gives 12.
	/// </summary>
	public void AddEventStateChangeTime( float fDelay , bool bReset)
	{
		if(bReset == true)
		{
			m_fEventStateChangeTime = Time.time;
		}

		m_fEventStateChangeTime += fDelay;
	}
	
	public void AddEventStateDramaTime( float fDelay )
	{
		AddEventStateDramaTime( fDelay , false );
	}

	/// <summary>
	/// Applies the same reset-or-stack rule as AddEventStateChangeTime to the drama timer.
	/// </summary>
	public void AddEventStateDramaTime( float fDelay , bool bReset)
	{
		if(bReset == true)
		{
			m_fEventStateDramaTime = Time.time;
		}

		m_fEventStateDramaTime += fDelay;
	}



	// ----------- ACCESSER
	public GAME_STATE	GameState
	{
		get { return m_eGameState; }
		set 
		{ 
			m_eGameState = value;
		}
	}

	public E_EVENT_STATES EventState
	{
		get { return m_eEventState; }
		set { m_eEventState = value; }	
	}

	public E_EVENT_STATES NextEventState
	{
		get { return m_eNextEventState; }
		set { m_eNextEventState = value; }	
	}

	public E_EVENT_STATES PrevEventState
	{
		get { return m_ePrevEventState; }
		set { m_ePrevEventState = value; }	
	}

	public E_EVENT_STATES DelayEventState
	{
		get { return m_eDelayEventState; }
		set { m_eDelayEventState = value; }	
	}

	public float fEventStateChangeTime
	{
		get { return m_fEventStateChangeTime; }
		set { m_fEventStateChangeTime = value; }	
	}
	
	public float fEventStateDramaTime
	{
		get { return m_fEventStateDramaTime; }
		set { m_fEventStateDramaTime = value; }	
	}
	
	public float fEventStateDelayTime
	{
		get { return m_fEventStateDelayTime; }
		set { m_fEventStateDelayTime = value; }	
	}
	
	public float fEventStateEnterTime
	{
		get { return m_fEventStateEnterTime; }
		set { m_fEventStateEnterTime = value; }	
	}


	#region OldSystemTest 스마트 폰 검증
	/// <summary>
	/// Marks a device-check step as attempted; an out-of-range step returns before any UI work.
	/// With a UI, it shows a popup text looked up by a fixed id in the language control and starts
	/// the UI's device-check delay.
	/// </summary>
	public void SetTryDeviceCheck(e_deviceCheck eDeviceCheck, bool bValue, CUI pUI)
	{
		if(m_bTryDeviceCheck.Length <= (byte)eDeviceCheck)
			return;

		m_bTryDeviceCheck[(byte)eDeviceCheck] = bValue;

		if(pUI != null)
		{
			CLanguageControl pLanguageControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL) as CLanguageControl;

			CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(pLanguageControl.GetText(10006045), pUI);

			pUI.PopupDelayDeviceCheck();
		}
	}

	public bool GetTryDeviceCheck(e_deviceCheck eDeviceCheck)
	{
		if(m_bTryDeviceCheck.Length <= (byte)eDeviceCheck)
			return false;

		return m_bTryDeviceCheck[(byte)eDeviceCheck];
	}
	
	/// <summary>
	/// Marks a step's reply as received and, with a UI, closes the popup and stops the delay that
	/// SetTryDeviceCheck started.
	/// </summary>
	public void SetReceiveDeviceCheck(e_deviceCheck eDeviceCheck, bool bValue, CUI pUI)
	{
		if(m_bReceiveDeviceCheck.Length <= (byte)eDeviceCheck)
			return;

		m_bReceiveDeviceCheck[(byte)eDeviceCheck] = bValue;

		if(pUI != null)
		{
			pUI.EH_btn_popup_empty();

			pUI.PopupDelayDeviceCheckStop();
		}
	}

	public bool GetReceiveDeviceCheck(e_deviceCheck eDeviceCheck)
	{
		if(m_bReceiveDeviceCheck.Length <= (byte)eDeviceCheck)
			return false;

		return m_bReceiveDeviceCheck[(byte)eDeviceCheck];
	}

	public void SetDeviceCheck(e_deviceCheck eDeviceCheck)
	{
		m_eDeviceCheck = eDeviceCheck;
	}
		
	public e_deviceCheck GetDeviceCheck()
	{
		return m_eDeviceCheck;
	}
	
	/// <summary>
	/// Clears both flag arrays and returns the current step to defaultLanguage, then shows the same
	/// popup text as SetTryDeviceCheck. Unlike the setters, it shows the popup on every call and
	/// passes pUI through as given.
	/// </summary>
	public void ClearDeviceCheck(CUI pUI)
	{
		// A byte counter suffices because each array holds only e_deviceCheck.max entries.
		for(System.Byte i = 0; i < m_bTryDeviceCheck.Length; i++)
			m_bTryDeviceCheck[i] = false;

		for(System.Byte i = 0; i < m_bReceiveDeviceCheck.Length; i++)
			m_bReceiveDeviceCheck[i] = false;

		m_eDeviceCheck = e_deviceCheck.defaultLanguage;

		CLanguageControl pLanguageControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL) as CLanguageControl;

		CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(pLanguageControl.GetText(10006045), pUI);
	}
	#endregion
}
