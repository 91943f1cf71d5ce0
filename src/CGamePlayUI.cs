/*
 * Runs the in-game HUD: Awake sets the game state, initializes the client and shows a loading
 * panel at full progress, and Start wires the base buttons and builds a joystick layout chosen by
 * the input's joypad type. Each Update ticks the client, polls held attack and skill buttons,
 * refreshes the continue countdown and shows any queued character comment. The pause and give-up
 * popups set Time.timeScale to 0 unless joypad input mode is on, and their close handlers set it
 * back to 1. PopupContinue offers a continue paid with cash or a rewarded video, with a coroutine
 * that gives up after 11 seconds; ContinueSuccess revives the user unit and puts the event state
 * back to playing. Auto-fire mode lives in CInput and cycles among none, autoTarget and autoFire,
 * while UpdateAutoFire keeps the chosen target between calls. Most input handlers do nothing
 * unless the event state is playing and the next state is not result.
 */
using UnityEngine;
using System.Collections;
using System;

// 인게임 UI
public class CGamePlayUI : CUI
{
	/// <summary>
	/// Unit index picked by UpdateAutoFire. The next call reuses it while that unit is still
	/// attackable. ResetAutoFire sets it back to 0.
	/// </summary>
	private int						m_iAutoFireMonsterIndex = 0;
	/// <summary>
	/// World position of the auto-fire target, read through GetAutoTarget. It is Vector3.zero after
	/// ResetAutoFire.
	/// </summary>
	private Vector3					m_v3AutoTarget = Vector3.zero;
	/// <summary>
	/// Used in deerHunter_Press mode: the first attack press sets it true, so later presses in the
	/// same hold skip Attack or AttackReady. EH_btn_OnRelease_Attack0 clears it.
	/// </summary>
	private bool					m_bDeerPress_Button = false;
	/// <summary>
	/// Set when a video ad is started. MovieSuccess measures the time elapsed from it.
	/// </summary>
	private DateTime				m_dtStartMovieAd = DateTime.Now;

	/// <summary>
	/// This class assigns only none and ad. GoMovie_Ad sets ad so that the next OnApplicationPause
	/// closes the empty wait popup instead of opening the pause panel.
	/// </summary>
	public enum e_Review
	{
		none,
		review,
		cancel,
		ad,
	}
	private e_Review				m_eReview;

	/// <summary>
	/// Exposed through bSendGameCompleteLoading at the end of the class. Nothing else here reads or
	/// writes it.
	/// </summary>
	private bool					m_bSendGameCompleteLoading = false;

	/// <summary>
	/// Absolute Time.time at which the continue countdown runs out. 0 means no countdown is
	/// running, and UpdateContinueTimeUI treats it as its off switch.
	/// </summary>
	private float					m_fContinueTime = 0f;

	// 마을 대사
	struct stCharacterCommentInfo
	{
		/// <summary>
		/// Comment index passed to AddSelectComment. Start fills it from the ingame comment type,
		/// and OnPressSkill replaces it with a skill's comment code.
		/// </summary>
		public int					iCommentIndex;
		/// <summary>
		/// The comment may show only after this time. Start sets it 3.8 seconds ahead, and skills
		/// leave it unchanged, so a skill comment can show on the next frame once that first delay
		/// has passed.
		/// </summary>
		public float				fCommentTime;
		/// <summary>
		/// Becomes true once the comment is shown. OnPressSkill sets it false to queue a new
		/// comment.
		/// </summary>
		public bool					bCommentView;
		/// <summary>
		/// Speaker passed to AddSelectComment. It keeps the struct default for the start comment
		/// and becomes the user unit for skill comments.
		/// </summary>
		public CUnit				pUnit;
	}
	stCharacterCommentInfo			m_sCharacterCommentInfo = new stCharacterCommentInfo();

	/// <summary>
	/// Hides the first banner when an AdMob instance exists, then runs the base cleanup.
	/// </summary>
	void	OnDestroy()
	{
		if(AdMobManager.Instance != null)
			AdMobManager.Instance.HideBanner1();
		baseOnDestroy();
	}

	void	Awake()
	{
		// The order matters: the scene name and game state are set and the client is initialized
		// before the UI is built from them.
		m_strThisScene = CDefine.strSceneGamePlay;

		CSingleton<CState>.Instance.GameState = CState.GAME_STATE.GAME_STATE_PLAY;

		CSingleton<CClient>.Instance.Init();
		
		InitUI();
		
		Init3DUI();
		
		// The loading panel is added already at 100% progress, with the background texture and tip
		// text taken from CGlobalUI.
		GameObject obj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/Loading_Panel"));
		AddDynamicUI(obj.transform, "Anchor", string.Empty);
		UISlider progressBar = GetUI("Loading_set_Progress_Bar") as UISlider;
		progressBar.sliderValue	= 1f;
		EditUILabelText("Loading_set_txt_loading", "Loading...100");
		Texture2D loadingBGTexture = ResourceSwitcher.Load(CSingleton<CGlobalUI>.Instance.strLoadingBG, typeof(Texture2D)) as Texture2D;
		EditUITexture("Loading_set_bg", loadingBGTexture);
		EditUILabelText("Loading_set_txt_hint", "[Tip] "+CSingleton<CGlobalUI>.Instance.strLoadingText);

		// This is a plain assignment, so it replaces any handler registered earlier.
		AndroidManager.Instance.onTelephoneStateEvent = onTelephoneState;
	}

	/// <summary>
	/// Any state string that contains "ring" requests the pause popup. EH_btn_Stop itself ignores
	/// the request unless the game is playing.
	/// </summary>
	public void onTelephoneState(string strApp)
	{
		if(strApp.Contains("ring") == true)
		{
			EH_btn_Stop();
		}
	}

	/// <summary>
	/// When a video ad is flagged, the flag is cleared and the empty popup is closed. Otherwise
	/// EH_btn_Stop runs on both pause and resume, and OpenStop refuses to add a second stop panel
	/// if one is already open.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		base.OnApplicationPause(pauseStatus);
		if(m_eReview == e_Review.ad)
		{
			m_eReview = e_Review.none;
			EH_btn_popup_empty();
		}
		else if (pauseStatus == true)
		{
			EH_btn_Stop();
		}
		else
		{
			EH_btn_Stop();
		}
	}

	void	Start()
	{
		// 알림 추가 (WaitView를 끝내기 위해 가장 먼저 초기화한다)
		CNoticeControl pNoticeControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_NOTICE_CONTROL) as CNoticeControl;
		// Notice control is initialized before any UI setup.
		pNoticeControl.init();

		// SetJoystick already calls SetJoystickAtStage, so the stage-based hiding runs twice here.
		// The calls below then hide the base set, aim, search button and stick set.
		SetUIBaseSet();
		SetJoystick();
		SetJoystickAtStage();

		// 기본 조합 버튼 처리
		ActiveUI("play_base_set(Clone)", false);

		// 조준점 오픈
		ActiveUI("aim_set", false, true);

		ActiveUI("Btt_search", false, true);

		ActiveUI("play_stick_set(Clone)", false);

		// 인게임 시작 대사 추가
		CEventControl pEventControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL) as CEventControl;
		// The start comment is chosen from the ingame comment type and shown by UpdateComment
		// about 3.8 seconds after Start.
		m_sCharacterCommentInfo.iCommentIndex = pEventControl.CommentTypeToIndex(stCommentInfo.e_Type.ingame);
		m_sCharacterCommentInfo.fCommentTime = Time.time + 3.8f;
	}
	
	void	OnEnable() 
	{
		// Vungle callbacks are added here and removed in OnDisable, so a disabled HUD receives no
		// ad events.
		Vungle.onAdStartedEvent += onAdStartedEvent;
		Vungle.onAdEndedEvent += onAdEndedEvent;
		Vungle.onAdViewedEvent += onAdViewedEvent;
		Vungle.onCachedAdAvailableEvent += onCachedAdAvailableEvent;
    }
  
    void	OnDisable() 
	{
		Vungle.onAdStartedEvent -= onAdStartedEvent;
		Vungle.onAdEndedEvent -= onAdEndedEvent;
		Vungle.onAdViewedEvent -= onAdViewedEvent;
		Vungle.onCachedAdAvailableEvent -= onCachedAdAvailableEvent;
    }
	
	void	onAdStartedEvent()
	{
		// When a Vungle ad starts, the empty wait popup opened by GoMovie_Ad is closed.
		EH_btn_popup_empty();
	}
	
	void	onAdEndedEvent()
	{
		// Any Vungle ad end counts as a successful continue of type 1, however much of the ad was
		// watched.
		MovieSuccess(1);
	}

	void	onAdViewedEvent(double watched, double length)
	{
	}

	void	onCachedAdAvailableEvent()
	{

	}
	
	void	Update()
	{
		// The client updates first so that state and unit data are current before the UI reads
		// them this frame.
		CSingleton<CClient>.Instance.Update();

		UpdateUI();
		UpdateContinueTimeUI();

		// 인게임 Esc 처리
		if(Input.GetKeyDown(KeyCode.Escape) == true)
		{
			// Escape goes through GamePlayEscProcess, which closes the topmost known popup or
			// opens the pause panel.
			GamePlayEscProcess();
		}

		// 공격버튼 처리
		UpdateAttackButton();

		// 대사
		UpdateComment();

		if (CSingleton<CInput>.Instance.Touch == true)
		{
			// Every frame that CInput reports a touch advances the tutorial by one event.
			tutorial_touch();
		}
	}

	public Vector3 GetAutoTarget()
	{
		// Vector3.zero when no target has been chosen or after ResetAutoFire.
		return m_v3AutoTarget;
	}

	public void UpdateAutoFire()
	{
		// Does nothing when auto-fire mode is none, when the event state is not playing, or when a
		// boss appearance is next. Only range and mage characters are handled.
		if(CSingleton<CInput>.Instance.eAutoFire != CInput.e_AutoFire.none)
		{
			if(CSingleton<CState>.Instance.EventState != CState.E_EVENT_STATES.ESTATE_PLAYING
				|| CSingleton<CState>.Instance.NextEventState == CState.E_EVENT_STATES.ESTATE_BOSS_APPEAR)
			{
				return;
			}
			
			CUnitManager pUnitManager										= Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
			CUnit pAttackUnit												= pUnitManager.GetUserUnit();
			if(pAttackUnit == null)
				return;
			if((pAttackUnit.sCharacterInfo.eAttackType != stCardInfo.e_AttackType.range &&
				pAttackUnit.sCharacterInfo.eAttackType != stCardInfo.e_AttackType.mage))
			{
				return;
			}
			
			// The unit stored from the previous call is tried first; after a reset that index is
			// 0. If AttackAble rejects it, the nearest enemy is searched instead. A null result,
			// missing unit info or a dead unit resets the target and returns.
			CUnit pEnemyUnit												= pUnitManager.GetUnit(m_iAutoFireMonsterIndex);
			if(pUnitManager.AttackAble(pAttackUnit, pEnemyUnit, true, true) == false)
			{
				// 공격 가능한 적이 아니라면 가장 가까운 적을 선정
				pEnemyUnit													= pUnitManager.AutoFireSearchToNearestEnemy(pAttackUnit);
				if(pEnemyUnit == null)
				{
					ResetAutoFire();
					return;
				}
				if(pEnemyUnit.pUnitInfo == null)
				{
					ResetAutoFire();
					return;
				}
				if(pEnemyUnit.pUnitInfo.bDied == true)
				{
					ResetAutoFire();
					return;
				}
			}
			else
			{
				// 자폭 카운터 몬스터는 공격 타겟 방지
				if(pEnemyUnit != null &&
					pEnemyUnit.eUnitType == CUnit.e_UnitType.monster &&
					pEnemyUnit.pMonsterInfo != null &&
					pEnemyUnit.pMonsterInfo.bSelfDestructCount == true)
				{
					ResetAutoFire();
					return;
				}
			}
			
			// Stores the position and index so the next call starts from this unit. For example,
			// if monster 7 stays attackable, index 7 is reused every frame.
			m_v3AutoTarget													= pEnemyUnit.pMove.vPosition;
			m_iAutoFireMonsterIndex											= pEnemyUnit.iIndex;
		}
	}

	public void ResetAutoFire()
	{
		m_v3AutoTarget = Vector3.zero;
		m_iAutoFireMonsterIndex = 0;
	}
	
	// 유저 레벨업에 따른 추가 처리
	private void	UpdateCheckLevelUp()
	{
		// On level-up the main character's level-up flag is cleared, HP is refilled, a short
		// invulnerability window is granted, the resurrection effect plays on the unit, and the HP
		// label and level-up banner are updated.
		if(CSingleton<CClient>.Instance.pUser.pUserInfo.CheckLevelUp() == true)
		{
			CSingleton<CClient>.Instance.pUser.pUserInfo.pMainCharacter.bLevelUp = false;
			
			CPlayerInfo pPlayerInfo = CSingleton<CClient>.Instance.pUser.pUserInfo.GetMainPlayer();
			pPlayerInfo.fHP													= pPlayerInfo.fMaxHP;
			// The window is extended only when the current one has already ended. With
			// fUnBeatableTime 10 at time 12 it becomes 14; with 15 at time 12 it stays 15.
			if(pPlayerInfo.fUnBeatableTime < Time.time)
				pPlayerInfo.fUnBeatableTime									= Time.time + 2f;
			
			CUnitManager pUnitManager										= Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
			CUnit pUserUnit													= pUnitManager.GetUserUnit();

			// 부활 이펙트
			GameObject objEffect											= (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/FX/Resurrection"));
			objEffect.transform.parent 										= pUserUnit.pVisual.pTransform;
			objEffect.transform.localPosition								= Vector3.zero;
			// The effect is parented to the unit's transform and handed to DelayRemoveEffect with
			// a 2 second delay.
			StartCoroutine(DelayRemoveEffect(2f, objEffect));
			
			CUIManager pUIManager											= Manager(CManager.EManagerID.MI_UI_MANAGER) as CUIManager;
			pUIManager.UpdateHPBarLabel(pUserUnit);
			pUIManager.Add2DInGameUI("Prefabs/UI/play_levelup", UITweener.Style.Loop);
		}
	}

	#region 인게임 뒤로가기 제어
	public void	GamePlayEscProcess()
	{
		// Escape is handled only while bLoadingPanel is true, the state is playing and the next
		// state is not result.
		if(CSingletonMono<CGamePlay>.Instance.bLoadingPanel != true)
			return;
		if(CSingleton<CState>.Instance.EventState != CState.E_EVENT_STATES.ESTATE_PLAYING)
			return;
		if(CSingleton<CState>.Instance.NextEventState == CState.E_EVENT_STATES.ESTATE_RESULT)
			return;

		// 팝업이 있을 경우 
		// 공지
		if(IsExistPopUIName("popup_notice(Clone)") == true)
		{
			EH_btn_Notice_close();
			return;
		}
		// 포기
		else if(IsExistPopUIName("popup_giveup_Panel(Clone)") == true)
		{
			EH_btn_Close_GiveUpPanel();
			return;
		}
		// 일시정지
		else if(IsExistPopUIName("popup_stop_Panel(Clone)") == true)
		{
			EH_btn_Close_StopPanel();
			return;
		}
		// 스크린샷
		else if(IsExistPopUIName("popup_ScreenShot(Clone)") == true)
		{
			EH_btn_Close_ScreenShotPanel();
			return;
		}
		else
		{
			// With no popup open, EH_btn_Stop opens the pause panel unless ExistProcessEscape
			// returns true.
			if(ExistProcessEscape() == false)
			{
				EH_btn_Stop();
			}
		}
	}
	#endregion

	#region 포기하기 버튼 처리
	private void	EH_btn_Close_GiveUpPanel()
	{
		// The time scale is restored before the popup is removed, and the banner is hidden if
		// AdMob exists.
		Time.timeScale = 1f;
		RemovePopupUI("popup_giveup_Panel");

		if(AdMobManager.Instance != null)
			AdMobManager.Instance.HideBanner1();
	}
	
	// 포기하기처리
	public void	EH_btn_Pause()
	{
		// Linked to Btt_option. While the game is playing and neither won nor lost, it opens the
		// give-up confirmation.
		if(CSingleton<CState>.Instance.EventState != CState.E_EVENT_STATES.ESTATE_PLAYING)
			return;
		if(CSingleton<CState>.Instance.NextEventState == CState.E_EVENT_STATES.ESTATE_RESULT)
			return;
		
		if(CSingleton<CClient>.Instance.pGameMode.bWin == false &&
			CSingleton<CClient>.Instance.pGameMode.bLose == false)
		{
			OpenGiveUp();
		}
	}
	
	private void	OpenGiveUp()
	{
		// Opens only when none of the give-up, stop, screenshot or continue popups exist. The
		// give-up and stop names carry the suffix passed to AddDynamicUI, so these lookups use the
		// same suffixed names.
		if(GetUI("popup_giveup_Panel(Clone)OpenGiveUp") == null
			&& GetUI("popup_stop_Panel(Clone)stop") == null
			&& GetUI("popup_ScreenShot(Clone)") == null
			&& GetUI("popup_set_reload02(Clone)") == null)
		{
			GameObject obj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_giveup_Panel"));
			string uiName = "OpenGiveUp";
			AddDynamicUI(obj.transform, "Anchor", uiName);
			// The popup is registered under its suffixed name, and RemovePopupUI later closes it.
			AddPopupUI("popup_giveup_Panel(Clone)"+uiName);


			// Button names are also looked up with the "OpenGiveUp" suffix appended, matching the
			// name given to AddDynamicUI.
			EditButtonLinkScript("Btt_giveup_ok"+uiName, this, UIButtonMessage.Trigger.OnClick);
			EditButtonLinkFunction("Btt_giveup_ok"+uiName, "EH_btn_GiveUp_OK", 
				UIButtonMessage.Trigger.OnClick);
			EditButtonLinkScript("Btt_giveup_cancel"+uiName, this, UIButtonMessage.Trigger.OnClick);
			EditButtonLinkFunction("Btt_giveup_cancel"+uiName, "EH_btn_Close_GiveUpPanel", 
				UIButtonMessage.Trigger.OnClick);

			// The banner is shown only when the user's bFlagAdmob is false.
			if(CSingleton<CClient>.Instance.pUser.pUserInfo.bFlagAdmob == false)
			{
				AdMobManager.newInstance.ShowBanner1();
			}

			if(CSingletonMono<JoypadManager>.newInstance.GetUseInputJoypadMode() == false)
			{
				// At time scale 0, scaled timers such as WaitForSeconds stall until a close
				// handler sets the scale back to 1. In joypad input mode the game keeps running.
				Time.timeScale = 0f;
			}
		}
	}
	
	private void	EH_btn_GiveUp_OK()
	{
		// Experience is reset and the hunted-monster record cleared, and the time scale is
		// restored to 1 before leaving for the main scene.
		CSingleton<CClient>.Instance.pUser.pUserInfo.ResetExperience();
		CSingleton<CGlobalUI>.Instance.dicHuntMonster.Clear();
		Time.timeScale = 1f;

		EH_btn_GoMain();
	}
	#endregion

	#region 일시정지 버튼 처리
	public void EH_btn_Stop()
	{
		// Reached from Btt_chat, Escape, app pause and phone ring. It opens the stop panel only
		// while the game is playing and neither won nor lost.
		if (CSingleton<CState>.Instance.EventState != CState.E_EVENT_STATES.ESTATE_PLAYING)
			return;
		if (CSingleton<CState>.Instance.NextEventState == CState.E_EVENT_STATES.ESTATE_RESULT)
			return;

		if (CSingleton<CClient>.Instance.pGameMode.bWin == false && CSingleton<CClient>.Instance.pGameMode.bLose == false)
		{
			OpenStop();
		}
	}

	private void OpenStop()
	{
		// Uses the same four-popup check as OpenGiveUp, so the give-up and stop panels never
		// stack.
		if(GetUI("popup_giveup_Panel(Clone)OpenGiveUp") == null
			&& GetUI("popup_stop_Panel(Clone)stop") == null
			&& GetUI("popup_ScreenShot(Clone)") == null
			&& GetUI("popup_set_reload02(Clone)") == null)
		{
			GameObject obj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_stop_Panel"));
			string uiName = "stop";
			AddDynamicUI(obj.transform, "Anchor", uiName);
			AddPopupUI("popup_stop_Panel(Clone)" + uiName);

			// Both the ok and close buttons resume the game, and the community button opens the
			// notice.
			EditButtonLinkScript("Btt_stop_ok" + uiName, this, UIButtonMessage.Trigger.OnClick);
			EditButtonLinkFunction("Btt_stop_ok" + uiName, "EH_btn_Close_StopPanel",
				UIButtonMessage.Trigger.OnClick);
			EditButtonLinkScript("Btt_stop_close" + uiName, this, UIButtonMessage.Trigger.OnClick);
			EditButtonLinkFunction("Btt_stop_close" + uiName, "EH_btn_Close_StopPanel",
				UIButtonMessage.Trigger.OnClick);

			EditButtonLinkScript("Btt_stop_Community" + uiName, this, UIButtonMessage.Trigger.OnClick);
			EditButtonLinkFunction("Btt_stop_Community" + uiName, "EH_btn_Notice_Open",
				UIButtonMessage.Trigger.OnClick);

			if(CSingleton<CClient>.Instance.pUser.pUserInfo.bFlagAdmob == false)
			{
				AdMobManager.newInstance.ShowBanner1();
			}

			if(CSingletonMono<JoypadManager>.newInstance.GetUseInputJoypadMode() == false)
			{
				Time.timeScale = 0f;
			}
		}
	}

	private void	EH_btn_Close_StopPanel()
	{
		// Mirrors EH_btn_Close_GiveUpPanel: the time scale returns to 1 and the banner is hidden.
		Time.timeScale = 1f;
		RemovePopupUI("popup_stop_Panel");

		if(AdMobManager.Instance != null)
			AdMobManager.Instance.HideBanner1();
	}
	#endregion

	// 연사, 버튼 누르고 있음, 차징에 대한 처리
	private void	UpdateAttackButton()
	{
		// Runs every frame from Update. It returns early when there is no unit manager or no user
		// unit.
		CUnitManager pUnitManager										= Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
		if(pUnitManager == null) return;
		if(pUnitManager.GetUserUnit() == null) return;

		// Reserved combos are cleared whenever the attack is not held on screen or on joystick
		// button 0 and auto-fire is not autoFire, so combos stay queued only while the attack is
		// held.
		if(GetUIButtonPressed("Joystick_attack0") == false && 
			CSingleton<CInput>.Instance.eAutoFire != CInput.e_AutoFire.autoFire &&
			!Input.GetKey("joystick button 0"))
		{
			pUnitManager.GetUserUnit().pPlayerInfo.bReserveCombo1				= false;
			pUnitManager.GetUserUnit().pPlayerInfo.bReserveCombo2				= false;
			pUnitManager.GetUserUnit().pPlayerInfo.bReserveCombo3				= false;
			pUnitManager.GetUserUnit().pPlayerInfo.bReserveCombo4				= false;
		}

		// Range characters call AttackShoot every frame and mage characters call AttackMagic every
		// frame, whether or not a button is held; the unit decides whether anything fires.
		if(pUnitManager.GetUserUnit().sCharacterInfo.eAttackType == stCardInfo.e_AttackType.range)
		{
			// 연사 처리
			pUnitManager.GetUserUnit().AttackShoot();
		}
		else if(pUnitManager.GetUserUnit().sCharacterInfo.eAttackType == stCardInfo.e_AttackType.mage)
		{
			pUnitManager.GetUserUnit().AttackMagic();
		}
		
		// 버튼이 연사가 가능한 상태일 경우
		if(GetUIButtonPressed("Joystick_attack0") ||
			Input.GetKey("joystick button 0"))
		{
			// A held attack calls the press handler again each frame. In deerHunter_Press mode
			// m_bDeerPress_Button limits this to one attack per hold.
			EH_btn_OnPress_Attack0();
		}

		// For these joypad types, held skill buttons or joystick buttons 2, 3 and 1 trigger slots
		// 0, 1 and 2. They pass null data, so OnPressSkill tints the slot cyan.
		if(CSingleton<CInput>.Instance.eJoypadType == CInput.e_JoypadType.deerHunter ||
			CSingleton<CInput>.Instance.eJoypadType == CInput.e_JoypadType.deerHunter_Press ||
			CSingleton<CInput>.Instance.eJoypadType == CInput.e_JoypadType.movingShot ||
			CSingleton<CInput>.Instance.eJoypadType == CInput.e_JoypadType.warmingUp ||
			CSingleton<CInput>.Instance.eJoypadType == CInput.e_JoypadType.normal)
		{
			if(GetUIButtonPressed("btt_skill_set0") ||
				Input.GetKey("joystick button 2"))
			{
				EH_btn_OnPressSkill0(null);
			}
			if(GetUIButtonPressed("btt_skill_set1") ||
				Input.GetKey("joystick button 3"))
			{
				EH_btn_OnPressSkill1(null);
			}
			if(GetUIButtonPressed("btt_skill_set2") ||
				Input.GetKey("joystick button 1"))
			{
				EH_btn_OnPressSkill2(null);
			}
		}

		// In normal mode, a melee character with any combo reserved calls Attack again. Other
		// attack types react only to combo 1, with AttackReady.
		if(CSingleton<CInput>.Instance.eJoypadType == CInput.e_JoypadType.normal)
		{
			// 콤보 입력 여부 체크
			CUnitManager pUnitManager2 = Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
			if(pUnitManager2 != null && pUnitManager2.GetUserUnit() != null)
			{
				if(pUnitManager2.GetUserUnit().sCharacterInfo.eAttackType == stCardInfo.e_AttackType.melee)
				{
					if(pUnitManager2.GetUserUnit().pPlayerInfo.bReserveCombo1 == true ||
						 pUnitManager2.GetUserUnit().pPlayerInfo.bReserveCombo2 == true ||
						 pUnitManager2.GetUserUnit().pPlayerInfo.bReserveCombo3 == true ||
						 pUnitManager2.GetUserUnit().pPlayerInfo.bReserveCombo4 == true)
					{
						pUnitManager2.GetUserUnit().Attack();
					}
				}
				else
				{
					if(pUnitManager2.GetUserUnit().pPlayerInfo.bReserveCombo1 == true)
					{
						pUnitManager2.GetUserUnit().AttackReady(false, CAnimatorController.e_State.Max);
					}
				}
			}
		}
	}

	private void	SetUIBaseSet()
	{
		// The base set is added under the Anchor. Btt_chat is linked to the pause panel and
		// Btt_option to the give-up panel.
		GameObject baseSetObj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/play_base_set"));
		baseSetObj.SetActive(true);
		AddDynamicUI(baseSetObj.transform, "Anchor", string.Empty);
		
		// 버튼 처리
		EditButtonLinkScript("Btt_chat", this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_chat", "EH_btn_Stop", 
			UIButtonMessage.Trigger.OnClick);
		
		EditButtonLinkScript("Btt_option", this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_option", "EH_btn_Pause", 
			UIButtonMessage.Trigger.OnClick);

		EditButtonLinkScript("Btt_search", this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_search", "EH_btn_Search", 
			UIButtonMessage.Trigger.OnClick);

		EditButtonLinkScript("Btt_screenshot", this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_screenshot", "EH_btn_ScreenShot", 
			UIButtonMessage.Trigger.OnClick);
	}
	
	// 조이스틱 세트 처리
	private void	SetJoystick()
	{
		// 조이스틱 타입별에 따른 조이스틱 IMAGE 처리
		CUnitManager pUnitManager										= Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
		// Sets up the joystick for the current joypad type, then sets auto-fire defaults, skill
		// slots, potion and charge bars from the main character's data.
		if(pUnitManager.GetUserUnit() != null)
			pUnitManager.GetUserUnit().GetAnimatorUser().SetJoypadType(CSingleton<CInput>.Instance.eJoypadType);

		ActiveUI("hp_bar", true, true);

		RevertOriginalPosition("aim_set", true);
		RevertOriginalPosition("Hit_wind_001_set", true);
		
		// Both branches first remove any existing stick set, so calling this again does not
		// duplicate the layout. The deerHunter types use play_stick_set2, and every other type
		// uses play_stick_set.
		switch(CSingleton<CInput>.Instance.eJoypadType)
		{
		case CInput.e_JoypadType.deerHunter:
		case CInput.e_JoypadType.deerHunter_Press:
			RemoveDynamicUI("play_stick_set(Clone)");
			RemoveDynamicUI("play_stick_set2(Clone)");
			
			GameObject stickObj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/play_stick_set2"));
			stickObj.SetActive(true);
			AddDynamicUI(stickObj.transform, "Anchor", string.Empty);

			// 버튼 공격 처리(누른다 -> 공격)
			EditButtonLinkScript("Joystick_attack0", this, UIButtonMessage.Trigger.OnPress);
			EditButtonLinkFunction("Joystick_attack0", "EH_btn_OnPress_Attack0", 
				UIButtonMessage.Trigger.OnPress);

			// 버튼 공격 처리(누른뒤 떼면 -> 공격이나 차징)
			EditButtonLinkScript("Joystick_attack0", this, UIButtonMessage.Trigger.OnRelease);
			EditButtonLinkFunction("Joystick_attack0", "EH_btn_OnRelease_Attack0", 
				UIButtonMessage.Trigger.OnRelease);

			// 스킬 1,2,3슬롯
			EditButtonLinkScript("btt_skill_set0", this, UIButtonMessage.Trigger.OnPress);
			EditButtonLinkFunction("btt_skill_set0", "EH_btn_OnPressSkill0", 
				UIButtonMessage.Trigger.OnPress);
			EditButtonLinkScript("btt_skill_set1", this, UIButtonMessage.Trigger.OnPress);
			EditButtonLinkFunction("btt_skill_set1", "EH_btn_OnPressSkill1", 
				UIButtonMessage.Trigger.OnPress);
			EditButtonLinkScript("btt_skill_set2", this, UIButtonMessage.Trigger.OnPress);
			EditButtonLinkFunction("btt_skill_set2", "EH_btn_OnPressSkill2", 
				UIButtonMessage.Trigger.OnPress);
			
			// 버튼 공격 처리(누른뒤 떼면 -> 공격이나 차징)
			EditButtonLinkScript("btt_skill_set0", this, UIButtonMessage.Trigger.OnRelease);
			// In this layout, releasing a skill button runs the attack release handler as well.
			EditButtonLinkFunction("btt_skill_set0", "EH_btn_OnRelease_Attack0", 
				UIButtonMessage.Trigger.OnRelease);
			EditButtonLinkScript("btt_skill_set1", this, UIButtonMessage.Trigger.OnRelease);
			EditButtonLinkFunction("btt_skill_set1", "EH_btn_OnRelease_Attack0", 
				UIButtonMessage.Trigger.OnRelease);
			EditButtonLinkScript("btt_skill_set2", this, UIButtonMessage.Trigger.OnRelease);
			EditButtonLinkFunction("btt_skill_set2", "EH_btn_OnRelease_Attack0", 
				UIButtonMessage.Trigger.OnRelease);
			
			// 왼쪽 이동
			EditButtonLinkScript("Joystick_move", this, UIButtonMessage.Trigger.OnPress);
			// The move buttons trigger a roll to the left or right rather than continuous
			// movement.
			EditButtonLinkFunction("Joystick_move",	"EH_btn_OnPressMoveLeft", 
				UIButtonMessage.Trigger.OnPress);
			
			// 오른쪽 이동
			EditButtonLinkScript("Joystick_move2", this, UIButtonMessage.Trigger.OnPress);
			EditButtonLinkFunction("Joystick_move2", "EH_btn_OnPressMoveRight", 
				UIButtonMessage.Trigger.OnPress);
			
			// 오토 파이어 (1 to 2)
			EditButtonLinkScript("btt_auto_fire0_set", this, UIButtonMessage.Trigger.OnClick);
			EditButtonLinkFunction("btt_auto_fire0_set", "EH_btn_ClickAutoFire0", 
				UIButtonMessage.Trigger.OnClick);
			EditButtonLinkScript("btt_auto_fire1_set", this, UIButtonMessage.Trigger.OnClick);
			EditButtonLinkFunction("btt_auto_fire1_set", "EH_btn_ClickAutoFire1", 
				UIButtonMessage.Trigger.OnClick);
			
			// 물약 사용
			EditButtonLinkScript("btt_potion", this, UIButtonMessage.Trigger.OnPress);
			EditButtonLinkFunction("btt_potion", "EH_btn_OnPressPotion", 
				UIButtonMessage.Trigger.OnPress);
			break;
		default:
			RemoveDynamicUI("play_stick_set(Clone)");
			RemoveDynamicUI("play_stick_set2(Clone)");
			GameObject obj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/play_stick_set"));
			obj.SetActive(true);
			AddDynamicUI(obj.transform, "Anchor", string.Empty);


			// 버튼 공격 처리(누른다 -> 공격)
			EditButtonLinkScript("Joystick_attack0", this, UIButtonMessage.Trigger.OnPress);
			EditButtonLinkFunction("Joystick_attack0", "EH_btn_OnPress_Attack0", 
				UIButtonMessage.Trigger.OnPress);

			// 버튼 공격 처리(누른뒤 떼면 -> 공격이나 차징)
			EditButtonLinkScript("Joystick_attack0", this, UIButtonMessage.Trigger.OnRelease);
			EditButtonLinkFunction("Joystick_attack0", "EH_btn_OnRelease_Attack0", 
				UIButtonMessage.Trigger.OnRelease);

			// 공격 2(회피)
			EditButtonLinkScript("btt_attack1_set", this, UIButtonMessage.Trigger.OnPress);
			// Only this layout links btt_attack1_set, which makes the unit roll.
			EditButtonLinkFunction("btt_attack1_set", "EH_btn_OnPressAttack1", 
				UIButtonMessage.Trigger.OnPress);

			// 스킬 1,2,3슬롯
			EditButtonLinkScript("btt_skill_set0", this, UIButtonMessage.Trigger.OnPress);
			EditButtonLinkFunction("btt_skill_set0", "EH_btn_OnPressSkill0", 
				UIButtonMessage.Trigger.OnPress);
			EditButtonLinkScript("btt_skill_set1", this, UIButtonMessage.Trigger.OnPress);
			EditButtonLinkFunction("btt_skill_set1", "EH_btn_OnPressSkill1", 
				UIButtonMessage.Trigger.OnPress);
			EditButtonLinkScript("btt_skill_set2", this, UIButtonMessage.Trigger.OnPress);
			EditButtonLinkFunction("btt_skill_set2", "EH_btn_OnPressSkill2", 
				UIButtonMessage.Trigger.OnPress);

			// 오토 파이어 (1 to 2)
			EditButtonLinkScript("btt_auto_fire0_set", this, UIButtonMessage.Trigger.OnClick);
			EditButtonLinkFunction("btt_auto_fire0_set", "EH_btn_ClickAutoFire0", 
				UIButtonMessage.Trigger.OnClick);
			EditButtonLinkScript("btt_auto_fire1_set", this, UIButtonMessage.Trigger.OnClick);
			EditButtonLinkFunction("btt_auto_fire1_set", "EH_btn_ClickAutoFire1", 
				UIButtonMessage.Trigger.OnClick);
			
			// 물약 사용
			EditButtonLinkScript("btt_potion", this, UIButtonMessage.Trigger.OnPress);
			EditButtonLinkFunction("btt_potion", "EH_btn_OnPressPotion", 
				UIButtonMessage.Trigger.OnPress);
			
			// 키보드 사용 설정일 경우
			UIJoystick control = GetUIJoystick("Joystick_move") as UIJoystick;
			if(control != null)
			{
				// 자유 조작일 경우는 뗐을 때 원위치가 되고, 고정 조작이면 그 자리에 머물게 된다.
				COptionControl optionControl = CSingleton<CClient>.Instance.Control(
					CControl.EControlID.CI_OPTION_CONTROL) as COptionControl;
				// centerOnPress is true only for CONTROL_FREE. Every other control option leaves
				// it false.
				control.centerOnPress = (COptionControl.E_CONTROL.CONTROL_FREE == optionControl.eControl);
				
				// In keyboard mode the ring drops to alpha 0.2 and the stick fades out after 1
				// second. Other modes use no fade delay.
				if(optionControl.eControl == COptionControl.E_CONTROL.CONTROL_KEY)
				{
					// 페이드 아웃 script 추가
					SetAlpha("joystickRing", 0.2f);
					control.fadeOutAlpha	= 0.2f;
					control.fadeOutDelay	= 1f;
				}
				else
				{
					control.fadeOutDelay	= 0f;
				}
			}
			break;
		}

		// combo button UI애니 끝
		CUIManager pUIManager = Manager(CManager.EManagerID.MI_UI_MANAGER) as CUIManager;
		pUIManager.UpdateComboUI(true);

		// Controls are hidden by map index. The skill slots are then hidden and shown again below
		// only for configured active skills.
		SetJoystickAtStage();

		// 스킬 슬롯 on/off
		ActiveUI("btt_skill_set0", false, true);
		ActiveUI("btt_skill_set1", false, true);
		ActiveUI("btt_skill_set2", false, true);

		// 오토파이어 기본 값
		CSingleton<CClient>.Instance.pGameMode.bAutoFire		= false;

		// Clear results are looked up by the selected map index. A map with no clear record leaves
		// bAutoFire false unless auto-fire was bought.
		CMapControl pMapControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT) as CMapControl;
		if(pMapControl.dicClearMapInfo.ContainsKey(CSingleton<CClient>.Instance.pGameMode.iSelectMap) == true)
		{
			CUserInfo.e_MapResult eResult										= pMapControl.dicClearMapInfo[CSingleton<CClient>.Instance.pGameMode.iSelectMap].eMapResult;
			// A stage cleared with at least an S result unlocks the auto-fire button. A
			// purchased auto-fire, force or skill, also turns it on.
			if(CUserInfo.e_MapResult.S <= eResult)
			{
				CSingleton<CClient>.Instance.pGameMode.bAutoFire					= true;
			}
		}
		// 오토파이어 구입 확인
		if(CSingleton<CClient>.Instance.pUser.pUserInfo.GetMainPlayer().bAutoFireForce == true
			|| CSingleton<CClient>.Instance.pUser.pUserInfo.GetMainPlayer().bAutoFireSkill == true)
		{
			// A bought auto-fire force or skill also starts the player in autoFire mode.
			CSingleton<CClient>.Instance.pGameMode.bAutoFire					= true;
			CSingleton<CInput>.Instance.eAutoFire								= CInput.e_AutoFire.autoFire;
		}
		
		// 0, 1 버튼 처리
		if(CSingleton<CClient>.Instance.pGameMode.bAutoFire == false)
		{
			// The autoFire button is hidden without an S-or-better clear or a purchase.
			ActiveUI("btt_auto_fire0_set", false, true);
		}
		// 유저일 경우
		if(CSingleton<CClient>.Instance.pUser.pUserInfo.GetMainPlayer().bAutoFireForce == false
			&& CSingleton<CClient>.Instance.pUser.pUserInfo.GetMainPlayer().bAutoFireSkill == false)
		{
			// Without a purchase the autoTarget button is shown and the mode is set to autoTarget,
			// so a player without a purchase starts in autoTarget and one with a purchase starts
			// in autoFire.
			ActiveUI("btt_auto_fire1_set", true, true);
			CSingleton<CInput>.Instance.eAutoFire = CInput.e_AutoFire.autoTarget;
		}




		SetAutoFireButtonColor();

		// 스킬 버튼 처리
		CSkillControl pSkillControl					= CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL) as CSkillControl;
		// The skill atlas is loaded once and shared by every slot's icon and color sprites.
		GameObject btnSkillSetImageObj				= ResourceSwitcher.Load("Atlas/skill_set", typeof(GameObject)) as GameObject;
		UIAtlas btnSkillSetImageAtlas				= btnSkillSetImageObj.GetComponent(typeof(UIAtlas)) as UIAtlas;
		
		CCharacterControl pCharacterControl			= CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL) as CCharacterControl;
		stCharacterInfo pCharacterInfo				= pCharacterControl.GetCharacterInfo(CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex);
		CCharacter pCharacter						= CSingleton<CClient>.Instance.pUser.pUserInfo.GetCharacter(pCharacterInfo.iIndex);
		// Slot i drives the UI names that end in i. Entries whose skill info has iIndex 0 are
		// skipped, and their buttons stay hidden.
		for(byte i=0; i<pCharacterInfo.lstSkillActive.Count; i++)
		{
			stSkillInfo sSkillInfo					= pSkillControl.GetSkillInfo(pCharacterInfo.lstSkillActive[i]);
			if(sSkillInfo.iIndex != 0)
			{
				byte btLevel						= pCharacter.GetSkillLevel(sSkillInfo.iIndex);
				// A stored level past the end of the level list falls back to 0. For example, with
				// three levels a stored level 3 uses level 0.
				if(sSkillInfo.lstLevel.Count <= btLevel)
				{
					btLevel							= 0;
				}

				// 보이기
				ActiveUI("btt_skill_set" + i, true, true);
				ActiveUI("select_toggle_set" + i, false, true);

				EditUISpriteFillAmount("skill_bar_fill"+i, 0f);
			
				// 스킬 아이콘 처리
				EditUISpriteAtlas("ui_btt_skill_icon"+i, btnSkillSetImageAtlas);
				ActiveUI("ui_btt_skill_icon"+i, !string.IsNullOrEmpty(sSkillInfo.strIcon));
				EditUISprite("ui_btt_skill_icon"+i, sSkillInfo.strIcon);
			
				EditUISpriteAtlas("ui_btt_skill_color"+i, btnSkillSetImageAtlas);
				// The color sprite number is the slot plus one: slot 0 uses rune_color_01 and slot
				// 2 uses rune_color_03.
				EditUISprite("ui_btt_skill_color"+i, "rune_color_0"+(i+1));

				// 차징 횟수
				if(0 < sSkillInfo.lstLevel[btLevel].btChargeMax)
				{
					// Up to four charge backgrounds exist. With btChargeMax 2, back1 and back2
					// show while back3 and back4 are hidden, and every point starts hidden.
					for(byte j=0; j<4; j++)
					{
						// 차징 횟수
						ActiveUI("ui_btt_skill"+i+"_point"+(j+1), false, true);

						// 차징 배경
						ActiveUI("ui_btt_skill"+i+"_back"+(j+1), j < sSkillInfo.lstLevel[btLevel].btChargeMax, true);
					}
				}
				else
				{
					// 비활성
					ActiveUI("skill_set_charge" + i, false, true);
				}
			}
		}

		// With a skin the potion button shows but disabled. EH_btn_OnPressPotion needs it enabled,
		// so it stays unusable until something enables it.
		if(0 < pCharacter.btSkin)
		{
			// 스킨일 경우는 표시한다.
			ActiveUI("btt_potion", true, true);
			SetUIButtonEnabled("btt_potion", false, true);
		}
		else
		{
			ActiveUI("btt_potion", false, true);
		}

		// 일반 공격
		if(0 < pCharacterInfo.btChargeMax && 0 < pCharacterInfo.fChargeCoolTime)
		{
			// The normal-attack charge bar appears only when both the charge count and the charge
			// cooldown are positive.
			ActiveUI("attack0_bar", true, true);
			ActiveUI("attack0_toggle_set", false, true);

			EditUISpriteFillAmount("attack0_bar_fill", 0f);
		}

		if(pUnitManager.GetUserUnit() != null)
		{
			pUIManager.UpdateSkillGageUI(pUnitManager.GetUserUnit());
		}

		// 콤보 제한 걸기
		ActiveUI("aim_bar_set", false, true);
	}
	
	public IEnumerator GoResult(float fDelay)
	{
		// Uses scaled time, so the delay stalls while the time scale is 0. The last BGM is stopped
		// after the result handler runs.
		yield return new WaitForSeconds(fDelay);
		EH_btn_GoResult();

		// 배경음 정지
		CSoundControl pSoundControl				= CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL) as CSoundControl;
		pSoundControl.StopLastBGM();
	}

	// 매니져 받기
	public CManager Manager(CManager.EManagerID eManagerID)
	{
		// Returns null when no CGamePlay instance exists. UpdateAttackButton is the caller here
		// that checks for a null manager.
		if(CSingletonMono<CGamePlay>.Instance == null)
			return null;
		return CSingletonMono<CGamePlay>.Instance.Manager(eManagerID);
	}
	
	// 일반 공격 시작 처리
	public void EH_btn_OnPress_Attack0()
	{
		// Ignored unless the game is playing and not heading to result.
		if(CSingleton<CState>.Instance.EventState != CState.E_EVENT_STATES.ESTATE_PLAYING)
			return;
		if(CSingleton<CState>.Instance.NextEventState == CState.E_EVENT_STATES.ESTATE_RESULT)
			return;

		CUnitManager pUnitManager												= Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
		// A melee character in deerHunter_Press mode attacks once per hold. In other modes a dash
		// is tried first, and it attacks only when DashStart returns false.
		if(pUnitManager.GetUserUnit().sCharacterInfo.eAttackType == stCardInfo.e_AttackType.melee)
		{
			// 근접일 경우 대쉬 처리
			if(CSingleton<CInput>.Instance.eJoypadType == CInput.e_JoypadType.deerHunter_Press)
			{
				// 공격 키 떄기 전까지는 대쉬 안됨.
				if(m_bDeerPress_Button == false)
				{
					pUnitManager.GetUserUnit().Attack();

					m_bDeerPress_Button												= true;
				}
			}
			else if(pUnitManager.GetUserUnit().DashStart() == false)
			{
				pUnitManager.GetUserUnit().Attack();
			}
		}
		else if(pUnitManager.GetUserUnit().sCharacterInfo.eAttackType == stCardInfo.e_AttackType.range)
		{
			// A range character in deerHunter_Press mode gets one AttackReady per hold. In other
			// modes it gets one on every press and on every polled frame.
			if(CSingleton<CInput>.Instance.eJoypadType == CInput.e_JoypadType.deerHunter_Press)
			{
				// 공격 키 떄기 전까지는 바로 버튼 누르면 UP 됨.
				if(m_bDeerPress_Button == false)
				{
					pUnitManager.GetUserUnit().AttackReady(false, CAnimatorController.e_State.Max);

					m_bDeerPress_Button												= true;
				}
			}
			else
			{
				pUnitManager.GetUserUnit().AttackReady(false, CAnimatorController.e_State.Max);
			}
		}
		else if(pUnitManager.GetUserUnit().sCharacterInfo.eAttackType == stCardInfo.e_AttackType.mage)
		{
			pUnitManager.GetUserUnit().AttackReady(false, CAnimatorController.e_State.Max);
		}
	}
	
	// 일반 공격 종료 처리
	public void EH_btn_OnRelease_Attack0()
	{
		// Ignored unless the game is playing and not heading to result.
		if(CSingleton<CState>.Instance.EventState != CState.E_EVENT_STATES.ESTATE_PLAYING)
			return;
		if(CSingleton<CState>.Instance.NextEventState == CState.E_EVENT_STATES.ESTATE_RESULT)
			return;

		CUnitManager pUnitManager												= Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;

		// In normal mode a release only clears the reserved combos and returns, so nothing fires
		// on release.
		if(CSingleton<CInput>.Instance.eJoypadType == CInput.e_JoypadType.normal &&
			pUnitManager.GetUserUnit() != null)
		{
			// 예약했던 공격 초기화
			pUnitManager.GetUserUnit().pPlayerInfo.bReserveCombo1				= false;
			pUnitManager.GetUserUnit().pPlayerInfo.bReserveCombo2				= false;
			pUnitManager.GetUserUnit().pPlayerInfo.bReserveCombo3				= false;
			pUnitManager.GetUserUnit().pPlayerInfo.bReserveCombo4				= false;
			return;
		}

		if(CSingleton<CInput>.Instance.eJoypadType == CInput.e_JoypadType.deerHunter_Press)
		{
			m_bDeerPress_Button												= false;
		}
		
		// In fast mode with no skill slot in use, an aim below 1 resets the animation state
		// instead of shooting. For example, aim 0.6 resets the state, while aim 1.0 shoots.
		if(CSingleton<CInput>.Instance.eJoypadType == CInput.e_JoypadType.fast &&
			pUnitManager.GetUserUnit().pPlayerInfo.btUseSkillSlot == 0 &&
			pUnitManager.GetUserUnit().GetAnimatorUser().GetAimPercent() < 1f)
		{
			// 재장전, fast
			pUnitManager.GetUserUnit().GetAnimatorUser().SetAnimState(0, false);
		}
		else
		{
			pUnitManager.GetUserUnit().AttackShoot();
		}
	}
	
	// 회피 등 공격하기 2 처리
	public void EH_btn_OnPressAttack1()
	{
		if(CSingleton<CState>.Instance.EventState != CState.E_EVENT_STATES.ESTATE_PLAYING)
			return;
		if(CSingleton<CState>.Instance.NextEventState == CState.E_EVENT_STATES.ESTATE_RESULT)
			return;
		CUnitManager pUnitManager				= Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
		// Rolls the user unit without a null check on the unit.
		pUnitManager.GetUserUnit().Roll();
	}

	// 포션 사용
	public void EH_btn_OnPressPotion()
	{
		if(CSingleton<CState>.Instance.EventState != CState.E_EVENT_STATES.ESTATE_PLAYING)
			return;
		if(CSingleton<CState>.Instance.NextEventState == CState.E_EVENT_STATES.ESTATE_RESULT)
			return;

		// The potion works only while its button is both visible and enabled. Hiding it afterwards
		// allows one use.
		if(GetActiveUI("btt_potion") == true
			&& GetUIButtonEnabled("btt_potion") == true)
		{
			CItemManager pItemManager			= Manager(CManager.EManagerID.MI_ITEM_MANAGER) as CItemManager;
			pItemManager.UsePotion();

			// 1회성
			ActiveUI("btt_potion", false, true);
		}
	}
	
	// 스킬 1, 2, 3 슬롯 처리
	public void EH_btn_OnPressSkill0(object data)
	{
		// Button messages pass their own data object, while polling in UpdateAttackButton passes
		// null. OnPressSkill colors the slot from that difference.
		OnPressSkill(data, 0);
	}
	
	public void EH_btn_OnPressSkill1(object data)
	{
		OnPressSkill(data, 1);
	}
	
	public void EH_btn_OnPressSkill2(object data)
	{
		OnPressSkill(data, 2);
	}

	// 스킬 사용
	private void	OnPressSkill(object data, byte btSlot)
	{
		// Ignored unless the game is playing and not heading to result.
		if(CSingleton<CState>.Instance.EventState != CState.E_EVENT_STATES.ESTATE_PLAYING)
			return;
		if(CSingleton<CState>.Instance.NextEventState == CState.E_EVENT_STATES.ESTATE_RESULT)
			return;
		
		CUnitManager pUnitManager						= Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
		CUnit pUserUnit									= pUnitManager.GetUserUnit();

		bool bAnimAttack								= true;
		// 사슴몰이
		if(CSingleton<CInput>.Instance.eJoypadType == CInput.e_JoypadType.deerHunter ||
			CSingleton<CInput>.Instance.eJoypadType == CInput.e_JoypadType.deerHunter_Press ||
			CSingleton<CInput>.Instance.eJoypadType == CInput.e_JoypadType.movingShot ||
			CSingleton<CInput>.Instance.eJoypadType == CInput.e_JoypadType.warmingUp ||
			CSingleton<CInput>.Instance.eJoypadType == CInput.e_JoypadType.normal)
		{
			// The animation state is 41 plus the slot: slot 0 gives 41 and slot 2 gives 43. Other
			// joypad types keep bAnimAttack true and skip this readiness check.
			bAnimAttack													= pUserUnit.AttackReady(true, 
																			(CAnimatorController.e_State)(41+btSlot));
		}

		if(bAnimAttack == true)
		{
			CAIManager pAIManager										= Manager(CManager.EManagerID.MI_AI_MANAGER) as CAIManager;
			// The follow-up steps run only when the AI manager creates the skill.
			if(pAIManager.CreatePlayerSkill(pUserUnit, btSlot) == true)
			{
				// 즉시 발사가 아닐 시 무조건 에니메이션 처리
				if(btSlot < pUserUnit.sCharacterInfo.lstSkillActive.Count)
				{
					// Runs only when the slot indexes an active skill of the character.
					CSkillControl pSkillControl									= CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL) as CSkillControl;
					stSkillInfo sSkillInfo										= pSkillControl.GetSkillInfo(pUserUnit.sCharacterInfo.lstSkillActive[btSlot]);
					// A skill that is not fired immediately also plays its readiness animation
					// with the same state.
					if(sSkillInfo.bImmediateFire == false)
					{
						pUserUnit.AttackReady(false, (CAnimatorController.e_State)(41+btSlot));
					}

					bool bFlag												= false;
					// 차징 폭발
					CPlayerSkill pPlayerSkill								= pUserUnit.pPlayerInfo.GetHavePlayerSkill(btSlot);
					// A skill with burst damage suppresses the character comment.
					if(pPlayerSkill != null && 0 < pPlayerSkill.fBustDamage)
					{
						bFlag												= true;
					}

					// 캐릭터 대사 처리
					if(bFlag == false && 0 < sSkillInfo.iCommentCode)
					{
						// Queues the skill's comment. UpdateComment shows it once fCommentTime has
						// passed and no boss is appearing.
						m_sCharacterCommentInfo.iCommentIndex = sSkillInfo.iCommentCode;
						m_sCharacterCommentInfo.bCommentView = false;
						m_sCharacterCommentInfo.pUnit = pUserUnit;
					}
				}

				// Red marks a press from a button message and cyan a polled press.
				Color setColor = Color.red;
				if(data == null)
				{
					setColor = Color.cyan;
				}

				SetColor("round_ring" + btSlot + "_0", setColor, false);
				SetColor("round_ring" + btSlot + "_1", setColor, false);
				SetColor("skill_bar_fill" + btSlot, setColor, false);
			}
		}
	}


	// 이동 좌 처리
	public void EH_btn_OnPressMoveLeft()
	{
		if(CSingleton<CState>.Instance.EventState != CState.E_EVENT_STATES.ESTATE_PLAYING)
			return;
		if(CSingleton<CState>.Instance.NextEventState == CState.E_EVENT_STATES.ESTATE_RESULT)
			return;

		CUnitManager pUnitManager				= Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
		// The roll direction is set to -1 only when Roll returns true.
		if(pUnitManager.GetUserUnit().Roll() == true)
		{
			pUnitManager.GetUserUnit().GetAnimatorUser().SetRollMoveX(-1f);
		}
	}
	
	// 이동 우 처리
	public void EH_btn_OnPressMoveRight()
	{
		if(CSingleton<CState>.Instance.EventState != CState.E_EVENT_STATES.ESTATE_PLAYING)
			return;
		if(CSingleton<CState>.Instance.NextEventState == CState.E_EVENT_STATES.ESTATE_RESULT)
			return;

		CUnitManager pUnitManager				= Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
		// Same as the left handler, with the roll direction set to +1.
		if(pUnitManager.GetUserUnit().Roll() == true)
		{
			pUnitManager.GetUserUnit().GetAnimatorUser().SetRollMoveX(1f);
		}
	}
	
	// 오토 파이어 클릭 0
	public void EH_btn_ClickAutoFire0()
	{
		// Switches between autoFire and autoTarget. Starting from none, it goes to autoFire.
		if(CSingleton<CInput>.Instance.eAutoFire != CInput.e_AutoFire.autoFire)
			CSingleton<CInput>.Instance.eAutoFire						= CInput.e_AutoFire.autoFire;
		else
			CSingleton<CInput>.Instance.eAutoFire						= CInput.e_AutoFire.autoTarget;
		
		SetAutoFireButtonColor();
	}
	
	// 오토 파이어 클릭 1
	public void EH_btn_ClickAutoFire1()
	{
		// Switches between autoTarget and none. Starting from autoFire, it goes to autoTarget.
		if(CSingleton<CInput>.Instance.eAutoFire != CInput.e_AutoFire.autoTarget)
			CSingleton<CInput>.Instance.eAutoFire						= CInput.e_AutoFire.autoTarget;
		else
			CSingleton<CInput>.Instance.eAutoFire						= CInput.e_AutoFire.none;
		
		SetAutoFireButtonColor();
	}
	
	// 오토파이어 설정에 따른 색상 변경
	private void	SetAutoFireButtonColor()
	{
		// 1번 컬러 변경
		switch(CSingleton<CInput>.Instance.eAutoFire)
		{
		// Resets both buttons to white and turns off both selection toggles.
		case CInput.e_AutoFire.none:
			SetColor("ui_btt_auto_fire_bg0", Color.white, false);
			SetColor("ui_auto_fire_label0", Color.white, false);

			// 대상 선택 off
			ActiveUI("select_toggle_auto_fire0_set", false, true);

			SetColor("ui_btt_auto_fire_bg1", Color.white, false);
			SetColor("ui_auto_fire_label1", Color.white, false);

			// 자동 선택 off
			ActiveUI("select_toggle_auto_fire1_set", false, true);
			break;
		case CInput.e_AutoFire.autoFire:
			// Green for autoFire from a clear or a force purchase, cyan when the auto-fire skill
			// was bought.
			Color setColor = Color.green;
			if(CSingleton<CClient>.Instance.pUser.pUserInfo.GetMainPlayer().bAutoFireSkill == true)
			{
				setColor = Color.cyan;
			}
			SetColor("ui_btt_auto_fire_bg0", setColor, false);
			SetColor("ui_auto_fire_label0", setColor, false);

			// 대상 선택 on
			ActiveUI("select_toggle_auto_fire0_set", true, true);
			break;
		case CInput.e_AutoFire.autoTarget:
			// Only button 0 is reset here; button 1 keeps whatever colors it had.
			SetColor("ui_btt_auto_fire_bg0", Color.white, false);
			SetColor("ui_auto_fire_label0", Color.white, false);

			// 대상 선택 off
			ActiveUI("select_toggle_auto_fire0_set", false, true);
			break;
		}
	}
	#region 게임 계속 또는 포기하기 창
	public void	PopupContinue()
	{
		// Returns early when the continue popup is already open. Otherwise the other three popups
		// are closed, which restores the time scale to 1.
		if(GetActiveUI("popup_set_reload02(Clone)") == true)
			return;

		EH_btn_Close_StopPanel();
		EH_btn_Close_GiveUpPanel();
		EH_btn_Close_ScreenShotPanel();

		GameObject obj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_reload02"));
		AddDynamicUI(obj.transform, "Anchor", string.Empty);

		EditButtonLinkScript("Btt_popup_set_giveup_reload", this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_popup_set_giveup_reload", "EH_btn_Giveup",
			UIButtonMessage.Trigger.OnClick);
		EditButtonLinkScript("Btt_popup_set_continue_reload", this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_popup_set_continue_reload", "EH_btn_Continue",
			UIButtonMessage.Trigger.OnClick);
		EditButtonLinkScript("Btt_popup_set_ads_reload", this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_popup_set_ads_reload", "EH_btn_ContinueAD",
			UIButtonMessage.Trigger.OnClick);

		COptionControl pOptionControl											= CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL) as COptionControl;
		// The ad button is enabled only when the option control reports that video ads can be
		// chosen.
		SetUIButtonEnabled("Btt_popup_set_ads_reload", pOptionControl.CanSelectVideoAds(), true);

		// 붙임표 처리
		EditUILabelText("txt_ruby_pay_num", "(" + InsertComma(CSingleton<CClient>.Instance.pUser.pUserInfo.iCash.ToString()) + ")");
		// Started by name so that StopCoroutine("Second_10_Giveup") can cancel it. The 11 second
		// delay goes through the object parameter.
		StartCoroutine("Second_10_Giveup", 11f);
	}

	public void	PopupDontContinue()
	{
		// Shows the ok-only popup, whose text ID depends on whether btContinue is zero. Its button
		// gives up.
		if(GetActiveUI("popup_set_reload02(Clone)") == true)
			return;

		GameObject obj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_ok"));
		AddDynamicUI(obj.transform, "Anchor", string.Empty);
		
		EditButtonLinkScript("Btt_popup_set_ok", this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_popup_set_ok", "EH_btn_Giveup",
				UIButtonMessage.Trigger.OnClick);
		if(CSingleton<CClient>.Instance.pGameMode.btContinue == 0)
		{
			EditUILabelText("txt_popup_set_ok_contents", 10008576);
		}
		else
		{
			EditUILabelText("txt_popup_set_ok_contents", 10008577);
		}
	}

	private IEnumerator	Second_10_Giveup(object fDelay)
	{
		// The deadline is stored first so that UpdateContinueTimeUI can count down to it while the
		// scaled wait runs.
		m_fContinueTime		= Time.time + (float)fDelay;
		yield return new WaitForSeconds((float)fDelay);
		EH_btn_Giveup();
	}

	private void	UpdateContinueTimeUI()
	{
		// Skipped when no countdown is running.
		if(m_fContinueTime == 0f)
			return;

		CLanguageControl pLangControl			= CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL) as CLanguageControl;
		float fDiffTime							= m_fContinueTime - Time.time;
		string strSecond						= string.Empty;
		// Remaining seconds are truncated and taken mod 60. With a deadline at 111 and a time of
		// 104.3, 6.7 gives 6 in yellow; at 105.2 it gives 5 in red. Just past the deadline, -0.5
		// truncates to 0 and shows 0; at -1 and below the update stops.
		int iSecond								= ((int)fDiffTime) % 60;
		if(iSecond < 0)
			return;
		strSecond								= strSecond + iSecond + pLangControl.GetText(10008570);
		// The label, impact effect and color change only when the text changes, so they run once
		// per second.
		if(GetUILabelText("txt_time_second") != strSecond)
		{
			EditUILabelText("txt_time_second", strSecond);
			AddImpactUI("txt_time_second", 0f, 0.2f, true);

			// 색상 변경
			Color setColor					= Color.yellow;
			if(iSecond < 6)
				setColor					= Color.red;
			SetUISpriteColor("txt_time_second", setColor);
		}
	}


	private void	EH_btn_Giveup()
	{
		// Cancels the countdown and removes both continue popups. btContinue drops by one only
		// when positive, then the state moves to result.
		StopCoroutine("Second_10_Giveup");
		m_fContinueTime						= 0f;
		RemoveDynamicUI("popup_set_reload02(Clone)");
		RemoveDynamicUI("popup_set_ok(Clone)");

		if (0 < CSingleton<CClient>.Instance.pGameMode.btContinue)
		{
			CSingleton<CClient>.Instance.pGameMode.btContinue--;
		}

		// 계속하기를 누르지 않았을 경우 그냥 캐릭터를 포기.
		CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_RESULT);
	}

	// 페이드 인 아웃 되며 꺼짐
	private void	EH_btn_Continue()
	{
		// Stops the countdown and removes the popup first. A positive cash balance is reduced by
		// one and the unit revives; at zero cash no revive or state change follows.
		StopCoroutine("Second_10_Giveup");
		m_fContinueTime						= 0f;
		RemoveDynamicUI("popup_set_reload02(Clone)");

		if(CSingleton<CClient>.Instance.pUser.pUserInfo.iCash > 0)
		{
			CSingleton<CClient>.Instance.pUser.pUserInfo.iCash-= 1;

			ContinueSuccess();
		}
	}

	public void	EH_btn_ContinueAD()
	{
		// Only requests the movie permission from AndroidManager. This method does not start an
		// ad.
		AndroidManager.Instance.requestCheckPermissionMovie();
	}

	public void	GoMovie_Ad()
	{
		// The ad provider comes from the option control. Each provider branch opens an empty wait
		// popup and flags the ad.
		COptionControl pOption	= CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL) as COptionControl;
		COptionControl.e_SelectVideoAds eSelectAd		= pOption.GetSelectVideoAds();

		switch(eSelectAd)
		{
		case COptionControl.e_SelectVideoAds.none:
			// With no provider selected, a 5 second system message is shown instead of an ad.
			CSystemMessageControl pSysMsgControl					= CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL) as CSystemMessageControl;
			CLanguageControl pLangControl1							= CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL) as CLanguageControl;
			pSysMsgControl.Add(E_SYS_MESSAGE.getItem, 5f, pLangControl1.GetText(10000255));
			break;
		case COptionControl.e_SelectVideoAds.unityAds:
			m_dtStartMovieAd													= DateTime.Now;
			CLanguageControl pLangControl										= CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL) as CLanguageControl;
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(pLangControl.GetText(10006045), this);

			m_eReview															= e_Review.ad;

			// A Failed result closes the wait popup and shows a message. Skipped and Finished both
			// count as success of type 0.
			UnityEngine.Advertisements.Advertisement.Show("rewardedVideoZone",
				new UnityEngine.Advertisements.ShowOptions
				{pause = false,
					resultCallback = (result) =>
					{
						// result can be Failed, Skipped, Finished
						if(result == UnityEngine.Advertisements.ShowResult.Failed)
						{
							EH_btn_popup_empty();
							CSystemMessageControl pSystemMessageControl					= CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL) as CSystemMessageControl;
							pSystemMessageControl.Add(E_SYS_MESSAGE.getItem, 5f, pLangControl.GetText(10000255));
						}
						else
						{
							MovieSuccess(0);
						}
					}
				});
			break;
		case COptionControl.e_SelectVideoAds.vungle:
			m_dtStartMovieAd													= DateTime.Now;
			CLanguageControl pLangControl2										= CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL) as CLanguageControl;
			// For Vungle, success arrives through onAdEndedEvent, which calls MovieSuccess(1).
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(pLangControl2.GetText(10006045), this);

			m_eReview															= e_Review.ad;

			// hideClose = false
			// alertText = empty
			// AdOrientation.AUTO_ROTATE = 6
			Vungle.playAd(false, string.Empty, 6);
			break;
		}
	}

	/// <summary>
	/// iType	: 0 - Unity Ads, 1 - Vungle
	/// </summary>
	private void	MovieSuccess(int iType)
	{
		// Cancels the countdown, removes the popups and closes the wait popup before reviving.
		StopCoroutine("Second_10_Giveup");
		m_fContinueTime							= 0f;
		RemoveDynamicUI("popup_set_reload02(Clone)");

		EH_btn_popup_empty();

		TimeSpan sTimeSpan						= DateTime.Now - m_dtStartMovieAd;
		// Events are tagged with the provider type, for example gameReload_1 for Vungle, and sent
		// through both the Android and iOS plugins.
		IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("gameReload_" + iType);
		IgaworksUnityPluginAOS.Adbrix.retention("gameReload_" + iType);
		IgaworksADPluginIOS.newInstance.AdbrixFirstTimeExperience("gameReload_" + iType);
		IgaworksADPluginIOS.newInstance.AdbrixRetention("gameReload_" + iType);

		ContinueSuccess();
	}


	private void	ContinueSuccess()
	{
		CGameMain pGameMain						= Manager(CManager.EManagerID.MI_GAME_MAIN) as CGameMain;
		// Revives the user unit: the stop time is reset, HP is refilled, 3.5 seconds of
		// invulnerability are granted, and the animation state is cleared.
		pGameMain.ResetStopTime();
		
		CUnitManager pUnitManager				= Manager(CManager.EManagerID.MI_UNIT_MANAGER) as CUnitManager;
		CUnit pUserUnit							= pUnitManager.GetUserUnit();
		pUserUnit.pPlayerInfo.bDied				= false;
		pUserUnit.pPlayerInfo.fHP				= pUserUnit.pPlayerInfo.fMaxHP;
		pUserUnit.pPlayerInfo.fUnBeatableTime	= Time.time + 3.5f;

		// 초기화
		pUserUnit.SetAnimState(0, false);

		// 부활 이펙트
		GameObject obj							= (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/FX/Resurrection"));
		// The resurrection effect follows the unit and is handed to DelayRemoveEffect with a 2
		// second delay. The resurrection sound plays once.
		obj.transform.parent					= pUserUnit.pVisual.pTransform;
		obj.transform.localPosition				= Vector3.zero;
		StartCoroutine(DelayRemoveEffect(2f, obj));
		
		// 부활 사운드 스타트
		CSoundManager pSoundManager				= Manager(CManager.EManagerID.MI_SOUND_MANAGER) as CSoundManager;
		pSoundManager.Play("Fx_Resurrection", false);
		
		// retry 처리
		CUIManager pUIManager					= Manager(CManager.EManagerID.MI_UI_MANAGER) as CUIManager;
		pUIManager.UpdateHPBarLabel(pUserUnit);
		pUIManager.UpdateFXBlood(pUserUnit);
		
		// The decrement is guarded, so the continue count stops at 0 instead of wrapping. The lose
		// flag is then cleared and the state switched back to playing.
		if (0 < CSingleton<CClient>.Instance.pGameMode.btContinue)
		{
			CSingleton<CClient>.Instance.pGameMode.btContinue--;
		}
		CSingleton<CClient>.Instance.pGameMode.bLose	= false;
		CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_PLAYING);
		CSingleton<CState>.Instance.AddEventStateChangeTime(0f);

		// 유닛들 모션 처리
		pUnitManager.AllMonsterMostionStart();
	}
	#endregion

	private void	SetJoystickAtStage()
	{
		// Controls are only hidden here, never shown, and map indices not listed leave the layout
		// unchanged.
		CMapManager pMapManager			= Manager(CManager.EManagerID.MI_MAP_MANAGER) as CMapManager;
		switch(pMapManager.sMapInfo.iIndex)
		{
		case 10001:
		case 20001:
		case 30001:
			ActiveUI("btt_move_set", false, true);
			ActiveUI("btt_move2_set", false, true);

			ActiveUI("btt_skill_set0", false, true);
			ActiveUI("btt_skill_set1", false, true);
			ActiveUI("btt_skill_set2", false, true);
			ActiveUI("btt_attack1_set", false, true);
			ActiveUI("btt_attack2_set", false, true);
			break;
		case 10002:
		case 30002:
			ActiveUI("btt_skill_set0", false, true);
			ActiveUI("btt_skill_set1", false, true);
			ActiveUI("btt_skill_set2", false, true);
			ActiveUI("btt_attack1_set", false, true);
			ActiveUI("btt_attack2_set", false, true);
			break;
		case 20002:
			ActiveUI("btt_skill_set0", false, true);
			ActiveUI("btt_skill_set1", false, true);
			ActiveUI("btt_skill_set2", false, true);
			ActiveUI("btt_attack2_set", false, true);
			break;
		case 10003:
		case 20003:
		case 30003:
			ActiveUI("btt_skill_set0", false, true);
			ActiveUI("btt_skill_set1", false, true);
			ActiveUI("btt_skill_set2", false, true);
			ActiveUI("btt_attack0_set", false, true);
			ActiveUI("btt_attack2_set", false, true);

			ActiveUI("btt_auto_fire0_set", false, true);
			ActiveUI("btt_auto_fire1_set", false, true);
			break;
		}
	}

	// 캐릭터 대사 처리
	private void	UpdateComment()
	{
		// Each queued comment is shown at most once.
		if(m_sCharacterCommentInfo.bCommentView == true)
			return;

		// A comment waits until its time has passed and is held while a boss is appearing.
		if(m_sCharacterCommentInfo.fCommentTime < Time.time &&
			CSingleton<CState>.Instance.EventState != CState.E_EVENT_STATES.ESTATE_BOSS_APPEAR)
		{
			m_sCharacterCommentInfo.bCommentView = true;
			CEventControl pEventControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL) as CEventControl;

			pEventControl.AddSelectComment(m_sCharacterCommentInfo.iCommentIndex, 0, m_sCharacterCommentInfo.pUnit);
		}
	}


	#region
	// 화면 터치 처리
	private void	tutorial_touch()
	{
		// Moves the tutorial to its next event.
		CTutorialControl pTutoControl = CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_TUTORIAL_CONTROL) as CTutorialControl;
		pTutoControl.NextTutorialEvent();
	}
	#endregion

	/// <summary>
	/// Plain access to m_bSendGameCompleteLoading.
	/// </summary>
	public bool	bSendGameCompleteLoading
	{
		get{return m_bSendGameCompleteLoading;}
		set{m_bSendGameCompleteLoading = value;}
	}
}
