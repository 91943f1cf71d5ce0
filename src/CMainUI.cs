/*
 * Runs the main lobby scene. Awake registers native and ad-plugin callbacks. Start fills labels,
 * places statues and restores the difficulty. Update waits until client loading finishes, then
 * builds the player and three wandering NPC units and runs, every frame, the camera orbit, lobby
 * animation, speech comments, the sliding status panel and the timed reward items. Rewards from
 * tapped items, video ads, offerwall callbacks, coupons and app-install checks add to pUserInfo
 * currency and then call SaveFile. Many actions take two steps: a request shows a waiting popup,
 * and a later callback clears it with EH_btn_popup_empty and finishes the work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames;
using UnityEngine.Advertisements;

/// <summary>
/// Lobby controller built on CUI. Most UI access goes through base helpers such as GetUI, ActiveUI,
/// EditUILabelText and EditButtonLinkFunction, which are keyed by object or method name, so each
/// string here must match a prefab object or a method of this class.
/// </summary>
public class CMainUI : CUI
{
    /// <summary>
    /// Set when a video ad starts. MovieSuccess only pays while this is true and then clears it, so
    /// one started ad yields at most one reward.
    /// </summary>
    bool m_bStartMovieAd = false;
    /// <summary>
    /// Start time of the current video ad. MovieSuccess requires more than 7000 ms to have passed
    /// since this moment.
    /// </summary>
    DateTime m_dtStartMovieAd = System.DateTime.Now;

    /// <summary>
    /// Cached result of the tutorial check made in SetMainEnter. While it is true, the automatic
    /// jump to mission select in Update's one-time setup is skipped.
    /// </summary>
    private bool m_bCheckTutorialEvent = false;
    /// <summary>
    /// Set by SetMainEnter during Start. Update creates no characters until this flag and all three
    /// client load checks are true.
    /// </summary>
    private bool m_bPacketEnter = false;
    /// <summary>
    /// Records whether the current drag began on an object whose name contains Btt_comment. Only
    /// then does horizontal mouse movement feed x while a popup is up.
    /// </summary>
    private bool m_bDragCharacter = false;
    //Character
    private List<CUnit> m_lstMonster = new List<CUnit>();
    /// <summary>
    /// Holds the player's unit. Only index 0 is ever read, and every rebuild clears the list before
    /// MakeUserCharacter adds the new unit, so the player stays at index 0.
    /// </summary>
    private List<CUnit> m_lstUnit = new List<CUnit>();
    /// <summary>
    /// Walk target for each NPC, index-aligned with m_lstMonster. Vector3.zero means the unit has
    /// no target, and ArrivalDestination then leaves it alone until ResetMovePoint assigns a new
    /// target.
    /// </summary>
    private List<Vector3> m_lstMemPos = new List<Vector3>();
    /// <summary>
    /// Multiplier applied to raw mouse and axis input before it is added to x and xBack.
    /// </summary>
    private Vector2 speed = new Vector2(1f, 1f);
    private Vector2 m_v2DragCharacter = Vector2.zero;
    /// <summary>
    /// Drag accumulator used while a popup is up. It is damped by dividing by 1.2 each frame, the
    /// same as xBack.
    /// </summary>
    private float x = 0;
    /// <summary>
    /// Camera orbit amount in degrees per frame, fed by mouse X and the 3rd axis. Dividing it by
    /// 1.2 each frame makes the orbit ease out: 6 becomes 5, then about 4.17, then about 3.47.
    /// </summary>
    private float xBack = 0;
    private float y = 0;
    //
    private float fAccel = 0.0f;
    /// <summary>
    /// Set in Update once all loading is complete. It gates the per-frame lobby character logic.
    /// </summary>
    private bool m_bLoadUI = false;
    /// <summary>
    /// Reset to false by each MakeUserCharacter. The next loaded frame then runs one-time setup
    /// (hides ArrowSocket, turns off animation states 120 and 34, disables root motion) and sets it
    /// back to true.
    /// </summary>
    private bool m_bLayerUpdate = false;
    /// <summary>
    /// Set when MakeUserCharacter got no game object in mission-select mode. Update then retries
    /// SetSelectMapPosition once the selectMission child exists.
    /// </summary>
    private bool m_bReloadCharacter = false;

    //stage
    private int m_iMaxRound = 0;
    /// <summary>
    /// Map, zone and sub-stage of the last reached stage. Start fills these through
    /// GetLastZoneRound and DisplayState shows them.
    /// </summary>
    private UInt16 m_usMapNo = 0;
    private UInt16 m_usZoneNo = 0;
    private UInt16 m_usSubNo = 0;

    //item
    private GameObject m_goItemGold = null;
    /// <summary>
    /// Item child objects taken from the NPCs made in MakeNpcCharacer: gold from the first created
    /// unit, ruby from the second, TV from the third. Each is shown when its timer runs out and
    /// hidden when claimed.
    /// </summary>
    private GameObject m_goItemRuby = null;
    private GameObject m_goItemTV = null;

    //pos
    private Vector3 v3MainPosition = Vector3.zero;

    //lobby motion
    private CAnimatorController.e_State m_ePrevState;

    //state view
    private bool bDisplayState = false;
    /// <summary>
    /// Time.time at which the open status panel closes itself. DisplayState sets it 15 s ahead, and
    /// so does the end of the open animation.
    /// </summary>
    private float fStateTime = 0f;

    /// <summary>
    /// Lobby camera. Update orbits it around v3MainPosition, and the screen raycasts and
    /// Convert3Dto2D use its Camera component.
    /// </summary>
    public GameObject m_pMainCamera = null;

    //enum
    private enum eStateView
    {
        /// <summary>
        /// Panel states. view and hide are at rest. view_work and hide_work animate the Guideline
        /// scale in Update and switch to view or hide when the animation finishes.
        /// </summary>
        view,
        view_work,
        hide,
        hide_work,
    };

    private enum eStateCamera
    {
        /// <summary>
        /// Camera states. The orbit in Update runs only in zoomout. EventTouchScreen moves the two
        /// at-rest states into their work states.
        /// </summary>
        zoomout,
        zoomoutwork,
        zoomin,
        zoominwork,
    };

    private eStateCamera eState = eStateCamera.zoomout;
    private eStateView eView = eStateView.view;

    /// <summary>
    /// Guideline object whose localScale.y is animated between 105 and 290 to open and close the
    /// status panel. EH_btn_ViewStatus looks it up on first use.
    /// </summary>
    private GameObject objGuideline = null;
    /// <summary>
    /// Found by the name Mapset in Start. The lobby player, the NPCs and the statues are parented
    /// under it, and every use checks it for null.
    /// </summary>
    private GameObject m_pMapObject = null;//for animation select fix
    //googlePlay login
    private enum e_GoogleMenu
    {
        /// <summary>
        /// Which Google Play screen onCheckNetworkStateMain opens once the network check answers.
        /// </summary>
        achieve,
        leaderboard,
    };
    private e_GoogleMenu m_eGoogleMenu;
    public enum e_Review
    {
        none,
        review,
        cancel,
        ad,
    };
    /// <summary>
    /// Set to ad while a video ad runs. OnApplicationPause uses it to clear the waiting popup on a
    /// pause or resume, then resets it to none.
    /// </summary>
    private e_Review m_eReview = e_Review.none;

    /// <summary>
    /// Hides the banner and resets the player's animation before the scene goes away. The player
    /// object can outlive this scene, since Start looks it up by name instead of always creating
    /// it.
    /// </summary>
    void OnDestroy()
    {
        if (AdMobManager.Instance != null)
            AdMobManager.Instance.HideBanner1();
        base.baseOnDestroy();

        if (m_lstUnit.Count != 0)
        {
            // Turns off animation state 34 and zeroes the sub state, the same state Update's
            // one-time setup switches off.
            m_lstUnit[0].SetAnimState(34, false);
            m_lstUnit[0].SetAnimSubState(0f);
        }
    }

    /// <summary>
    /// Runs before Start. It marks the game state as main, initialises the client and the UI, and
    /// hooks native callbacks. The handlers are assigned with =, so each one replaces whatever
    /// handler was set before.
    /// </summary>
    void Awake()
    {
        m_strThisScene = CDefine.strSceneMain;
        CSingleton<CState>.Instance.GameState = CState.GAME_STATE.GAME_STATE_MAIN;
        CSingleton<CClient>.Instance.Init();
        InitUI();
        Init3DUI();

        // The network check, app-launch check and screenshot results come back asynchronously
        // through these three handlers.
        AndroidManager.Instance.onCheckNetworkStateMainEvent = new Action<string>(onCheckNetworkStateMain);
        AndroidManager.Instance.onLaunchForPackageEvent = new Action<string>(onLaunchForPackage);
        AndroidManager.Instance.onRequestScreenShotEvent = new Action<string>(onRequestScreenShot);

        // Offerwall flow: reward info arrives in mOnGetRewardInfo and its delivery confirmation in
        // mOnDidGiveRewardItemRequestResult. Closing the offerwall asks for pending rewards, and a
        // coupon success starts CouponSuccessProcess.
        IgaworksUnityPluginAOS.OnGetRewardInfo = new IgaworksUnityPluginAOS.onGetRewardInfo(mOnGetRewardInfo);
        IgaworksUnityPluginAOS.OnDidGiveRewardItemRequestResult = new IgaworksUnityPluginAOS.onDidGiveRewardItemRequestResult(mOnDidGiveRewardItemRequestResult);
        IgaworksUnityPluginAOS.OnClosedOfferwallPage = new IgaworksUnityPluginAOS.onClosedOfferwallPage(mOnClosedOfferwallPage);
        IgaworksUnityPluginAOS.OnSendCouponSucceed = new IgaworksUnityPluginAOS.onSendCouponSucceed(mOnSendCouponSucceed);
    }

    /// <summary>
    /// Unity calls this when the app loses or regains focus, as happens when an ad or another app
    /// takes over the screen.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        base.OnApplicationPause(pauseStatus);

        // A pause or resume while an ad runs removes the waiting popup. The reward itself still
        // comes only through MovieSuccess.
        if (m_eReview == e_Review.ad)
        {
            m_eReview = e_Review.none;
            EH_btn_popup_empty();
        }

        // On a pause or resume while the free-gold popup is open and a package has been stored,
        // the package is checked again with kind Reward. onLaunchForPackage then grants the reward
        // if the app is now valid.
        if (GetUI("demong_K_freegold_set(Clone)") != null && !string.IsNullOrEmpty(m_strLaunchForPackage))
        {
            CLanguageControl pLanguage = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(pLanguage.GetText(10006045), pLanguage.pUI);
            AndroidManager.Instance.requestLaunchForPackage(m_strLaunchForPackage, "Reward");
        }
    }

    /// <summary>
    /// Initial lobby setup: controls, labels, new-stage announcements, statues and the remembered
    /// difficulty. The SetMainEnter call here sets m_bPacketEnter, which Update waits for before it
    /// builds characters.
    /// </summary>
    void Start()
    {
        AddFadeUI("BGM_pop", 10.0f, 1.0f, false);
        ActiveUI("Btt_event_gold_set", false);

        CNoticeControl pNoticeControl = (CNoticeControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_NOTICE_CONTROL);
        pNoticeControl.init();

        CVisualControl pVisualControl = (CVisualControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);
        pVisualControl.ResetLobbyMotion();

        CSingleton<CClient>.Instance.pGameMode.SetMapType(stMapInfo.e_Type.normal, false);

        // Must run before Update's character creation, which waits on the flag this sets.
        SetMainEnter();

        // player make part
        GameObject goFindPlayer = GameObject.Find(string.Format("{0}c{1}",
            CSingleton<CClient>.Instance.pUser.lUserSeq, CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex));
        // The player object is named user sequence + 'c' + character index, so user 42 with
        // character 3 gives 42c3. With no such object Update builds a new one; otherwise it reuses
        // the object through the position path. Exactly one of the two flags is true.
        CSingleton<CGlobalUI>.Instance.bReDrawCharacter = goFindPlayer == null;
        CSingleton<CGlobalUI>.Instance.bReDrawCharacterPosition = !CSingleton<CGlobalUI>.Instance.bReDrawCharacter;

        CMapControl pMapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        // Fills the zone, map, sub and max-round fields by reference.
        pMapControl.GetLastZoneRound(ref m_usZoneNo, ref m_usMapNo, ref m_usSubNo, ref m_iMaxRound);

        // Announces a newly opened stage when CheckOpenStage reports one. The popup's OK button
        // removes it through RemovePopupUI.
        bool bPopupOpen = pMapControl.CheckOpenStage();
        if (bPopupOpen)
        {
            CLanguageControl pLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(pLanguageControl.GetText(10000130), null, "RemovePopupUI", this);
        }

        if (CSingleton<CGlobalUI>.Instance.eDifficult == CGlobalUI.E_DIFFICULT.hard)
        {
            // On hard difficulty, if neither of the two map keys is in dicClearMapInfo, a notice
            // is shown and key 18110 is recorded with SaveOpenStage.
            if (!pMapControl.dicClearMapInfo.ContainsKey(18110) && !pMapControl.dicClearMapInfo.ContainsKey(20110))
            {
                CLanguageControl pLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
                CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(pLanguageControl.GetText(10000131), null, "RemovePopupUI", this);
                pMapControl.SaveOpenStage(18110);
            }
        }

        // Wires the Google Play button's click to EH_btn_ShowGoogleMenu on this component.
        EditButtonLinkScript("Btt_show_googleplay_menu", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_show_googleplay_menu", "EH_btn_ShowGoogleMenu", UIButtonMessage.Trigger.OnClick);

        //googleplay
        ActiveUI("googleplay_set", true);
        ActiveUI("bg_googleplay", true);
        ActiveUI("bg_gamecenter", false);
        ActiveUI("bg_gamecircle", false);

        ActiveUI("image_none_cloud", false);
        ActiveUI("image_google_cloud", true);

        // The Google new-mark is only set for a Google login; for other logins it keeps its prefab
        // state.
        if(CSingleton<CFileControl>.Instance.eLoginType == CFileControl.e_LoginType.goole)
            ActiveUI("new_mark_google", CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmGoogle);

        ActiveUI("new_mark_mission", CSingleton<CClient>.Instance.pUser.pUserInfo.pMainCharacter.bOnAlarmMissionMark);
        //defalut attention panel
        ShowAttentionPanel();

        m_pMapObject = GameObject.Find("Mapset");
        CCharacterControl pCharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
        // Places a statue for each character whose info allows statues and whose statue level is
        // above zero, parented under Mapset.
        for (int i = 0; i < pCharacterControl.GetCharacterCount(); i++)
        {
            stCharacterInfo pCharacterInfo = pCharacterControl.GetCharacterInfo(i);
            if (pCharacterInfo.bStatue == false)
                continue;

            ushort iStatueLevel = CSingleton<CClient>.Instance.pUser.pUserInfo.GetStatue(i);
            if (iStatueLevel > 0)
            {
                if (m_pMapObject != null)
                {
                    GameObject goStatue = (GameObject)GameObject.Instantiate(ResourceSwitcher.Load(string.Format("Prefabs/Object/obj_statue_{0}", pCharacterInfo.iIndex), typeof(GameObject)));
                    if (goStatue.GetComponent<Renderer>() != null)
                    {
                        if (goStatue.GetComponent<Renderer>().materials != null && goStatue.GetComponent<Renderer>().materials.Length > 0)
                        {
                            for (int k = 0; k < goStatue.GetComponent<Renderer>().materials.Length; k++)
                            {
                                // Material k gets the texture path lstStatueTexture[k] with the
                                // level appended, so base path P at level 2 loads P2. Materials
                                // beyond the end of the list keep their own textures.
                                if (pCharacterInfo.lstStatueTexture.Count > k)
                                    goStatue.GetComponent<Renderer>().materials[k].mainTexture = Resources.Load(string.Format("{0}{1}", pCharacterInfo.lstStatueTexture[k], iStatueLevel)) as Texture;
                            }
                        }
                    }
                    goStatue.transform.parent = m_pMapObject.transform;
                }
            }
        }
        //zone position save
        bool bFindState = false;
        // Restores the difficulty. The zone number is the difficulty's enum value + 1. A
        // remembered battle map for that zone keeps the current difficulty. Without one, the last
        // compared map's zone minus one becomes the difficulty. With neither, and no map select
        // started, the difficulty falls back to normal.
        if (CSingleton<CGlobalUI>.Instance.bStartedMapSelect == true)
        {
            UInt16 usZoneInt = (UInt16)(((UInt16)CSingleton<CGlobalUI>.Instance.eDifficult) + 1);
            int iBattleMapInfo = CSingleton<CClient>.Instance.pUser.pUserInfo.GetLastSelectMap(usZoneInt);
            if (iBattleMapInfo > 0)
            {
                bFindState = true;
            }
        }

        if (bFindState == false)
        {
            int iCompareMapInfo = CSingleton<CClient>.Instance.pUser.pUserInfo.GetLastSelectCompare();
            if (iCompareMapInfo != 0)
            {
                stMapInfo mapInfoCompare = pMapControl.GetMapInfo(iCompareMapInfo);
                // Inverse of the zone mapping above: zone 3 gives the difficulty whose enum value
                // is 2.
                CSingleton<CGlobalUI>.Instance.eDifficult = (CGlobalUI.E_DIFFICULT)(mapInfoCompare.usZoneNo - 1);
            }
            else if (CSingleton<CGlobalUI>.Instance.bStartedMapSelect == false)
                CSingleton<CGlobalUI>.Instance.eDifficult = CGlobalUI.E_DIFFICULT.normal;
        }
    }
    /// <summary>
    /// The Vungle events are subscribed while this component is enabled and removed in OnDisable,
    /// so a disabled or destroyed lobby gets no ad callbacks.
    /// </summary>
    void OnEnable()
    {
        //@vungle
        Vungle.onAdStartedEvent += onAdStartedEvent;
        Vungle.onAdEndedEvent += onAdEndedEvent;
        Vungle.onAdViewedEvent += onAdViewedEvent;
        Vungle.onCachedAdAvailableEvent += onCachedAdAvailableEvent;
    }
    void OnDisable()
    {
        //@vungle
        Vungle.onAdStartedEvent -= onAdStartedEvent;
        Vungle.onAdEndedEvent -= onAdEndedEvent;
        Vungle.onAdViewedEvent -= onAdViewedEvent;
        Vungle.onCachedAdAvailableEvent -= onCachedAdAvailableEvent;
    }

#region Vungle Ad-support
    void onAdStartedEvent()
    {
        // The ad has started, so the waiting popup opened by GoMovie_Ad is no longer needed.
        EH_btn_popup_empty();
    }

    void onAdEndedEvent()
    {
        // Vungle reward path, tagged 1 for analytics. MovieSuccess still checks that the ad ran
        // for more than 7 s.
        MovieSuccess(1);
    }

    void onAdViewedEvent(double watched, double length)
    {        
    }

    void onCachedAdAvailableEvent()
    {
    }
#endregion Vungle Ad-support

    /// <summary>
    /// Back-key handler. Only the first matching case runs per press, in this order: notice, title
    /// confirmation, an OK popup above the screenshot panel, the screenshot panel, then any child
    /// UI that consumes the escape. Open gacha popups block the key. Otherwise, if
    /// ExistProcessEscape finds nothing to handle, the exit-to-title prompt opens.
    /// </summary>
    public void EscProcess()
    {
        if (IsExistPopUIName("popup_notice(Clone)"))
        {
            EH_btn_Notice_close();
            return;
        }
        else
        {
            if (IsExistPopUIName("popup_set_go_title(Clone)"))
            {
                ThisCloseEH_btn_GoTitle();
                return;
            }
            else if (IsExistPopUIName("popup_ScreenShot(Clone)") &&
                GetLastPopupUIName().Contains("popup_set_ok"))
            {
                EH_btn_popup_set_ok_OK();
                return;
            }
            else if (IsExistPopUIName("popup_ScreenShot(Clone)"))
            {
                EH_btn_Close_ScreenShotPanel();
                return;
            }
            else
            {
                bool bFindProcessEscape = false;

                // Each child UI may consume the escape, and the first one that returns true stops
                // the loop. The order of the dictionary's values decides which child is asked
                // first.
                foreach (CChildUI pChildUI in m_dicChildUI.Values)
                {
                    bFindProcessEscape = pChildUI.Escape();
                    if (bFindProcessEscape == true)
                        break;
                }

                if (bFindProcessEscape == true)
                    return;
                else
                {
                    if (IsExistPopUIName("popup_cash_gacha_open(Clone)") ||
                        IsExistPopUIName("popup_gacha_open(Clone)") ||
                        IsExistPopUIName("popup_gacha_open_multi(Clone)"))
                        return;

                    if (!ExistProcessEscape())
                        EH_btn_GoBackMain();
                }
            }
        }
    }

    /// <summary>
    /// Per-frame loop. Character creation waits for all client loads and m_bPacketEnter, while the
    /// client update, UI update and escape check run every frame. The guards in the m_bLoadUI block
    /// return from Update itself, so until the player's animator is ready the reload, reward-item,
    /// cloud, tutorial and panel code below is skipped too.
    /// </summary>
    void Update()
    {
        bool bLoadComplete = CSingleton<CClient>.Instance.IsLoadDefaultSettingComplete();
        bool bControlLoadComplete = CSingleton<CClient>.Instance.IsControlLoadComplete();
        bool bFileLoadComplete = CSingleton<CClient>.Instance.IsFileLoadComplete();

        if (bLoadComplete == true && bControlLoadComplete == true && bFileLoadComplete == true && m_bPacketEnter == true)
        {
            // Full rebuild: removes any existing player object, creates a new player unit with
            // bForce true, spawns the NPCs if none exist yet and refreshes the status panel.
            if (CSingleton<CGlobalUI>.Instance.bReDrawCharacter == true)
            {
                CSingleton<CGlobalUI>.Instance.bReDrawCharacter = false;

                m_lstUnit.Clear();
                GameObject goFindPlayer = GameObject.Find(string.Format("{0}c{1}", CSingleton<CClient>.Instance.pUser.lUserSeq, CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex));
                if (goFindPlayer != null)
                {
                    // Renderers are turned off first because Destroy only removes the object at
                    // the end of the frame.
                    RendererEnableUI("", false, goFindPlayer);
                    Destroy(goFindPlayer);
                }

                MakeUserCharacter(true);
                MakeNpcCharacer();
                DisplayState();
            }

            // Reuse path. If the unit has no object yet, it adopts the existing scene object found
            // by name. Once it has one, all children are reactivated and the flag is cleared. The
            // unit entry is rebuilt every frame until that happens.
            if (CSingleton<CGlobalUI>.Instance.bReDrawCharacterPosition == true)
            {
                if(0 < m_lstUnit.Count)
                {
                    if (m_lstUnit[0].pVisual.pGameObject == null)
                    {
                        GameObject goFindPlayer = GameObject.Find(string.Format("{0}c{1}", CSingleton<CClient>.Instance.pUser.lUserSeq, CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex));
                        if (goFindPlayer != null)
                        {
                            m_lstUnit[0].pVisual.pGameObject = goFindPlayer;
                            m_lstUnit[0].pVisual.pTransform = goFindPlayer.transform;
                        }
                    }
                    else
                    {
                        // Passing true includes inactive children, so every object under the
                        // player is switched on, hidden or not.
                        Component[] comps = m_lstUnit[0].pVisual.pGameObject.GetComponentsInChildren<Component>(true);
                        foreach (Component comp in comps)
                        {
                            comp.gameObject.SetActive(true);
                        }

                        CSingleton<CGlobalUI>.Instance.bReDrawCharacterPosition = false;
                    }
                }

                m_lstUnit.Clear();
                MakeUserCharacter();
            }

            // Set again on every frame where loading is complete, not only once.
            m_bLoadUI = true;
        }

        CSingleton<CClient>.Instance.Update();

        UpdateUI();

        if (Input.GetKeyDown(KeyCode.Escape))
            EscProcess();

        // lobby character action
        if (m_bLoadUI)
        {
            // These guards return from Update, so nothing below runs until the player unit and its
            // animator are ready.
            if (m_lstUnit == null)
                return;
            if (m_lstUnit.Count == 0)
                return;
            if (m_lstUnit[0] == null)
                return;
            if (m_lstUnit[0].bAnimatorLoaded == false)
                return;
            if (m_lstUnit[0].pAnimatorController == null)
                return;
            
            // With no blocking popup, input orbits the camera. With one, only a drag that starts
            // on a Btt_comment object moves x.
            if (!RestPopupUI())
            {
                if (CSingleton<CInput>.Instance.IsCanScreen())
                    xBack += Input.GetAxis("Mouse X") * speed.x;

                xBack += Input.GetAxis("3rd axis") * speed.x;
            }
            else
            {
                if (CSingleton<CInput>.Instance.IsCanScreen() && RestPopupUI() == true)
                {
                    Vector2 v2Drag = CSingleton<CInput>.Instance.GetStartPosition();

                    // Raycasts only when the touch start position changes, that is, on a new drag.
                    // Whether it hit a Btt_comment object is kept for the rest of that drag.
                    if (m_v2DragCharacter != v2Drag)
                    {                        
                        RaycastHit hitInfo;
                        Physics.Raycast(UICamera.currentCamera.ScreenPointToRay(new Vector3(v2Drag.x, v2Drag.y)), out hitInfo);
                        if (hitInfo.transform != null && hitInfo.transform.name.Contains("Btt_comment"))
                            m_bDragCharacter = true;
                        else
                            m_bDragCharacter = false;                            
                    }

                    if(m_bDragCharacter == true)
                        x += Input.GetAxis("Mouse X") * speed.x;

                    m_v2DragCharacter = v2Drag;
                }
            }

            // Damps both values toward zero so the orbit coasts to a stop after input ends.
            xBack /= 1.2f;
            x /= 1.2f;

            // back ground user sion camera moving effect
            if(eState == eStateCamera.zoomout)
            {
                // v3MainPosition stays zero until MakeUserCharacter places the player in Mapset,
                // so there is no orbit before that.
                if (v3MainPosition != Vector3.zero)
                    m_pMainCamera.transform.RotateAround(v3MainPosition, Vector3.up, xBack);
            }
                    
            // Outside mission select, the player is moved from layer 8 back to layer 0 and kept on
            // the nav mesh.
            if (GetChildUI(CChildUI.EChildID.selectMission) == null)
            {
                if (m_lstUnit[0].pVisual.pGameObject.layer == 8)
                    SetLayer(m_lstUnit[0].pVisual.pGameObject.name, 0, true, m_lstUnit[0].pVisual.pGameObject);

                NavMeshSamplePosition(m_lstUnit[0]);
            }

            // Keeps every NPC on the nav mesh and handles arrival at its walk target.
            foreach (CUnit pUnit in m_lstMonster)
            {
                NavMeshSamplePosition(pUnit);
                ArrivalDestination(pUnit);
            }

            if (m_bLayerUpdate == false)
            {
                // One-time setup for each newly built player unit.
                m_bLayerUpdate = true;

                RendererEnableUI("ArrowSocket", false, GameObject.Find("ArrowSocket"));

                m_lstUnit[0].SetAnimState(120, false);
                m_lstUnit[0].SetAnimState(34, false);
                m_lstUnit[0].pAnimatorController.GetAnimator().applyRootMotion = false;

                // A pending request to open mission select is consumed here. It is acted on only
                // when RestPopupUI() is false and no tutorial event is active.
                if (CSingleton<CGlobalUI>.Instance.bSelectMissionLoad == true)
                {
                    CSingleton<CGlobalUI>.Instance.bSelectMissionLoad = false;
                    if(RestPopupUI() == false && m_bCheckTutorialEvent == false)
                        EH_btn_GoSelectMission();
                }
            }

            //animator effect control
            UpdateLobbyMotion();

            UpdateComment();

            // Closes the status panel once fStateTime passes. bDisplayState keeps this from firing
            // again until the panel reopens.
            if(bDisplayState == false && fStateTime < Time.time)
            {
                bDisplayState = true;
                EH_btn_ViewStatus();
            }

            // m_bResetState is set elsewhere when stats change. DisplayState redraws the panel and
            // clears the flag while HP is above zero.
            if(CSingleton<CClient>.Instance.pUser.pUserInfo.pMainCharacter.m_bResetState == true)
            {
                DisplayState();
            }
        }

        // Deferred placement for a player created before the selectMission child existed.
        if (m_bReloadCharacter == true && GetChildUI(CChildUI.EChildID.selectMission) != null)
        {
            m_bReloadCharacter = false;
            SetSelectMapPosition();
        }

        // Reward items, the cloud prompt and tutorial taps are handled after the lobby logic each
        // frame.
        UpdateReceivedGoldTime();

        ShowCloudMigratePanel();

        if (CSingleton<CInput>.Instance.Touch == true)
            tutorial_touch();

        // Status panel animation. Each frame fAccel grows by 100 * deltaTime and is added to or
        // taken from scale y, so the motion speeds up. At 60 fps fAccel grows about 1.67 per
        // frame, so closing from 290 to below 106 (184 units) takes about 15 frames, since 1.67 *
        // 15 * 16 / 2 is about 200.
        switch (eView)
        {
            case eStateView.hide_work:
                {
                    Vector3 v3Guide = objGuideline.transform.localScale;
                    
                    fAccel += 100.0f * Time.deltaTime;
                    v3Guide.y -= fAccel;
                    if(v3Guide.y < 106)
                    {
                        // Snaps to the rest size and resets fAccel so the next animation starts
                        // slowly. Reaching hide also sets bDisplayState, which keeps the timer in
                        // Update from firing.
                        v3Guide.y = 105;
                        objGuideline.transform.localScale = v3Guide;
                        fAccel = 0.0f;

                        eView = eStateView.hide;
                        bDisplayState = true;
                    }
                    else
                    {
                        objGuideline.transform.localScale = v3Guide;
                    }
                }
                break;
            case eStateView.view_work:
                {
                    Vector3 v3Guide = objGuideline.transform.localScale;

                    fAccel += 100.0f * Time.deltaTime;
                    v3Guide.y += fAccel;
                    if (v3Guide.y > 289)
                    {
                        // Opened: snaps to 290, restarts the 15 s close timer and shows txt_group
                        // again.
                        v3Guide.y = 290;
                        objGuideline.transform.localScale = v3Guide;
                        fAccel = 0.0f;

                        eView = eStateView.view;
                        fStateTime = Time.time + 15.0f;
                        bDisplayState = false;
                        ActiveUI("txt_group", true, false);
                    }
                    else
                    {
                        objGuideline.transform.localScale = v3Guide;
                    }
                }
                break;
        }   
    }

    /// <summary>
    /// Puts the player on a mission button in the mission-select UI. The button name is Btt_mission
    /// + map + '_' + sub + zone, so map 3, sub 1, zone 2 gives Btt_mission3_12. Each later choice
    /// overrides the earlier one: the zone's start stage, then the last battle map if
    /// bStartedMapSelect, else the last compared map, then a pending forced position.
    /// </summary>
    void SetSelectMapPosition()
    {
        if (m_lstUnit[0].pVisual.pGameObject != null)
        {
            CMapControl pMapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
            bool bFindState = false;
            // compare flow
            UInt16 usZoneInt = (UInt16)(((UInt16)CSingleton<CGlobalUI>.Instance.eDifficult) + 1);
            stMapInfo zoneStartStage = pMapControl.GetZoneStartStage(usZoneInt);
            string strSelectBatt = string.Format("Btt_mission{0}_{1}{2}", zoneStartStage.usMapNo, zoneStartStage.usSubNo, zoneStartStage.usZoneNo);
            // battle save position
            stMapInfo mapInfoBattle = new stMapInfo();
            if (CSingleton<CGlobalUI>.Instance.bStartedMapSelect == true)
            {
                int iBattleMapInfo = CSingleton<CClient>.Instance.pUser.pUserInfo.GetLastSelectMap(usZoneInt);
                if (iBattleMapInfo > 0)
                {
                    mapInfoBattle = pMapControl.GetMapInfo(iBattleMapInfo);
                    strSelectBatt = string.Format("Btt_mission{0}_{1}{2}", mapInfoBattle.usMapNo, mapInfoBattle.usSubNo, mapInfoBattle.usZoneNo);
                    bFindState = true;
                }
                // bStartedMapSelect is consumed whether or not a battle map was found.
                CSingleton<CGlobalUI>.Instance.bStartedMapSelect = false;
            }
            // compare position save
            if (bFindState == false)
            {
                int iCompareMapInfo = CSingleton<CClient>.Instance.pUser.pUserInfo.GetLastSelectCompare();
                // Only a positive compare key counts here.
                if (iCompareMapInfo > 0)
                {
                    stMapInfo mapInfoCompare = pMapControl.GetMapInfo(iCompareMapInfo);
                    usZoneInt = mapInfoCompare.usZoneNo;
                    strSelectBatt = string.Format("Btt_mission{0}_{1}{2}", mapInfoCompare.usMapNo, mapInfoCompare.usSubNo, mapInfoCompare.usZoneNo);
                }
            }

            //character move with abnormity stage
            if (CSingleton<CGlobalUI>.Instance.iSelectMissionLoadNextCharacterPositionMapIndex != 0)
            {
                // The forced position is used once and then reset to 0.
                stMapInfo mapInfoCharacterMove = pMapControl.GetMapInfo(CSingleton<CGlobalUI>.Instance.iSelectMissionLoadNextCharacterPositionMapIndex);
                CSingleton<CGlobalUI>.Instance.iSelectMissionLoadNextCharacterPositionMapIndex = 0;
                strSelectBatt = string.Format("Btt_mission{0}_{1}{2}", mapInfoCharacterMove.usMapNo, mapInfoCharacterMove.usSubNo, mapInfoCharacterMove.usZoneNo);
            }

            // The chosen button must exist in the loaded mission UI. The player is parented under
            // it and placed at local z -100.
            m_lstUnit[0].pVisual.pTransform.parent = GetUI(strSelectBatt).transform;

            CDefine.v3Temp.x = 0.0f;
            CDefine.v3Temp.y = 0.0f;
            CDefine.v3Temp.z = -100.0f;
            m_lstUnit[0].pVisual.pTransform.localPosition = CDefine.v3Temp;

            // Moves joypad focus to the same button after 0.1 s.
            StartCoroutine(CSingletonMono<JoypadManager>.newInstance.InputJoyPadSelectForce(0.1f, strSelectBatt));
        }
    }

    /// <summary>
    /// Adds the player unit to m_lstUnit, and callers clear the list first so it lands at index 0.
    /// In mission select the unit is small (0.3), on layer 8 and placed on a button. In the lobby
    /// it is at scale 1.5 on layer 0 under Mapset, and its world position becomes the camera orbit
    /// centre. bForce is passed on to CGlobalUI.MakeUserUnit.
    /// </summary>
    void MakeUserCharacter(bool bForce = false)
    {
        // Reset so Update repeats the one-time animation setup for the new unit.
        m_bLayerUpdate = false;

        if (GetChildUI(CChildUI.EChildID.selectMission) != null)
        {
            m_lstUnit.Add(CGlobalUI.MakeUserUnit(this, CSingleton<CClient>.Instance.pUser, Vector3.zero, 0.3f, bForce));
            if (m_lstUnit[0].pVisual.pGameObject != null)
            {
                SetLayer(m_lstUnit[0].pVisual.pGameObject.name, 8, true, m_lstUnit[0].pVisual.pGameObject);
                SetSelectMapPosition();
            }
            else
                m_bReloadCharacter = true;
        }
        else
        {
            if (m_pMapObject != null)
            {
                m_lstUnit.Add(CGlobalUI.MakeUserUnit(this, CSingleton<CClient>.Instance.pUser, new Vector3(0, -0.15f, 0), 1.5f, bForce));
                SetLayer(m_lstUnit[0].pVisual.pGameObject.name, 0, true, m_lstUnit[0].pVisual.pGameObject);
                m_lstUnit[0].pVisual.pTransform.parent = m_pMapObject.transform;
                m_lstUnit[0].pVisual.pTransform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                m_lstUnit[0].pVisual.pTransform.localPosition = new Vector3(0, -0.15f, 0);

                // Recorded after scaling and positioning, so the orbit centre is the player's
                // final world position.
                v3MainPosition = m_lstUnit[0].pVisual.pTransform.position;
            }
        }
    }

    /// <summary>
    /// Spawns three wandering units once CheckStageClear(100) passes, and only when none exist.
    /// Card indexes cycle from a random start: Range(2, 5) gives 2, 3 or 4, so a start of 3 gives
    /// cards 3, 4, 2.
    /// </summary>
    public void MakeNpcCharacer()
    {
        CMapControl pMapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        bool bFindStage = pMapControl.CheckStageClear(100);
        if (bFindStage == false)
            return;

        // Prevents duplicates on later rebuilds. m_lstMemPos is only filled past this check, so it
        // stays index-aligned with m_lstMonster.
        if (0 < m_lstMonster.Count)
            return;

        m_lstMemPos.Add(new Vector3(5.0f, 0.0f, 0.0f));
        m_lstMemPos.Add(new Vector3(-5.0f, 0.0f, 0.0f));
        m_lstMemPos.Add(new Vector3(0.0f, 0.0f, 5.0f));

        CCardControl pCardControl = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);

        int iIndex = UnityEngine.Random.Range(2, 5);

        for (int i = 0; i < 3; i++)
        {
            stCardInfo pCardInfo = pCardControl.GetCardInfo(iIndex);
            if (pCardInfo.iIndex == 0)
            {
                // A missing card stops spawning; units already made stay.
                return;
            }

            CUnit pUnit = CGlobalUI.MakeNpcUnit(this, pCardInfo, m_lstMemPos[i], pCardInfo.fModelSize, true, false);
            if (pUnit != null)
            {
                // The NPC object is renamed demong_mem + iIndex. Taps in UpdateReceivedGoldTime
                // find an NPC by comparing this name with the hit object's parent name.
                pUnit.pVisual.pGameObject.name = string.Format("demong_mem{0}", pUnit.iIndex);
                // reset item
                GameObject goGold = pUnit.pVisual.pTransform.FindChild("item_goldcoin").gameObject;
                goGold.SetActive(false);
                GameObject goRuby = pUnit.pVisual.pTransform.FindChild("item_ruby").gameObject;
                goRuby.SetActive(false);
                GameObject goTV = pUnit.pVisual.pTransform.FindChild("item_tv").gameObject;
                goTV.SetActive(false);
                // Every unit's three item children start hidden, but only one per unit is kept:
                // the first unit's gold, the second's ruby, the third's TV.
                if (m_goItemGold == null)
                    m_goItemGold = goGold;
                else if (m_goItemRuby == null)
                    m_goItemRuby = goRuby;
                else if (m_goItemTV == null)
                    m_goItemTV = goTV;
            }

            m_lstMonster.Add(pUnit);

            if (m_pMapObject != null)
            {
                pUnit.pVisual.pTransform.parent = m_pMapObject.transform;
            }

            // Zero delay, so the unit starts walking at once.
            StartCoroutine(ResetMovePoint(pUnit, 0f));

            iIndex++;
            // Wraps the card index from 4 back to 2.
            if (iIndex > 4)
                iIndex = 2;
        }
    }

    /// <summary>
    /// After fDelay seconds, clears the unit's path state, picks a random target in its slot's
    /// area, faces it and starts walking. The slot is the unit's position in m_lstMonster.
    /// </summary>
    private IEnumerator ResetMovePoint(CUnit pUnit, float fDelay)
    {
        yield return new WaitForSeconds(fDelay);

        pUnit.pMonsterInfo.fDoPathActionTime = 0f;
        pUnit.pMonsterInfo.iDoPathNo = 0;
        pUnit.pMonsterInfo.eDoPathActionSkill = CMonsterInfo.e_DoPathActionSkill.idle;
        pUnit.pMonsterInfo.bPathMoveCompleate = false;

        int iListIndex = GetMemListIndex(pUnit);

        // Each of the three slots has its own x/z range. Any other slot index keeps its old
        // target.
        switch (iListIndex)
        {
            case 0:
                m_lstMemPos[iListIndex] = new Vector3(UnityEngine.Random.Range(2f, 6f), 0.0f, UnityEngine.Random.Range(-2f, 5f));
                break;
            case 1:
                m_lstMemPos[iListIndex] = new Vector3(UnityEngine.Random.Range(-2f, -7f), 0.0f, UnityEngine.Random.Range(-1f, 8f));
                break;
            case 2:
                m_lstMemPos[iListIndex] = new Vector3(UnityEngine.Random.Range(-4f, 5f), 0.0f, UnityEngine.Random.Range(3f, 6f));
                break;
        }

        pUnit.SetTargetRotation(pUnit.pVisual.pTransform.position, m_lstMemPos[iListIndex]);
        pUnit.SetDestination(m_lstMemPos[iListIndex]);
        pUnit.Walk(true);
    }

    /// <summary>
    /// While a target is set, keeps the unit facing it. Within a 2D distance of 1.0 it clears the
    /// target, switches to animation state 0 and schedules a new target after 2 to 5 s. Clearing to
    /// zero first stops this from firing again on the following frames.
    /// </summary>
    private void ArrivalDestination(CUnit pUnit)
    {
        int iListIndex = GetMemListIndex(pUnit);

        if (m_lstMemPos[iListIndex] != Vector3.zero)
        {
            pUnit.SetTargetRotation(pUnit.pVisual.pTransform.position, m_lstMemPos[iListIndex]);

            if (CDefine.GetDistance2D(pUnit.pVisual.pTransform.position, m_lstMemPos[iListIndex]) < 1.0f)
            {
                m_lstMemPos[iListIndex] = Vector3.zero;
                pUnit.SetAnimState(0, true);

                float fDelay = UnityEngine.Random.Range(2f, 5f);
                StartCoroutine(ResetMovePoint(pUnit, fDelay));
            }
        }
    }

    /// <summary>
    /// Returns the unit's position in m_lstMonster, matched by iIndex, or 0 when there is no match,
    /// so an unknown unit maps to slot 0.
    /// </summary>
    private int GetMemListIndex(CUnit pUnit)
    {
        int iListIndex = 0;
        for (int i = 0; i < m_lstMonster.Count; i++)
        {
            if (m_lstMonster[i].iIndex == pUnit.iIndex)
            {
                iListIndex = i;
                break;
            }
        }
        return iListIndex;
    }

    /// <summary>
    /// Overload that finds a unit by iIndex; returns null when none matches.
    /// </summary>
    private CUnit GetMemListIndex(int iIndex)
    {
        for (int i = 0; i < m_lstMonster.Count; i++)
        {
            if (m_lstMonster[i].iIndex == iIndex)
                return m_lstMonster[i];
        }
        return null;
    }
    
    /// <summary>
    /// Starts the open or close animation from a rest state. In either work state the call does
    /// nothing, so repeated taps during an animation are ignored.
    /// </summary>
    private void EH_btn_ViewStatus()
    {
        if (objGuideline == null)
            objGuideline = GetUI("Guideline").gameObject;

        switch (eView)
        {
            case eStateView.hide:
                eView = eStateView.view_work;
                break;
            case eStateView.view:
                ActiveUI("txt_group", false, false);
                eView = eStateView.hide_work;
                break;            
        }
    }

    /// <summary>
    /// Fills the name, rank, level and experience bar. ExpToLevel turns total experience into the
    /// level. The bar fraction is CalPercent of that level's needed experience and the gained
    /// amount, and the label shows FloorPoint of the fraction times 100 with one digit, so a
    /// fraction of 0.456 is passed in as 45.6.
    /// </summary>
    public void SetCharacterUI()
    {
        EditUILabelText("txt_player_name", CSingleton<CClient>.Instance.pUser.pUserInfo.strName);
        EditUILabelText("txt_hunter_rank_num", CSingleton<CClient>.Instance.pUser.pUserInfo.pMainCharacter.btHunterRank.ToString());

        //exp slider position correct
        CUnitControl pUnitControl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
        EditUILabelText("Lv_count", pUnitControl.ExpToLevel(CSingleton<CClient>.Instance.pUser.pUserInfo.pMainCharacter.iExperience).ToString());
        int iGainExp = pUnitControl.LevelToGainExp(CSingleton<CClient>.Instance.pUser.pUserInfo.pMainCharacter.iExperience);
        int iNeedExp = pUnitControl.LevelNeedExp(pUnitControl.ExpToLevel(CSingleton<CClient>.Instance.pUser.pUserInfo.pMainCharacter.iExperience));
        float fSilderVale = CDefine.CalPercent(iNeedExp, iGainExp);
        EditUILabelText("exp_count", string.Format("{0}{1}", CDefine.FloorPoint(fSilderVale * 100.0f, 1), "%"));
        EditUISliderValue("exp_Prog", fSilderVale);
    }

    /// <summary>
    /// Refreshes the stats panel and always opens it: setting eView to hide first makes
    /// EH_btn_ViewStatus start view_work. The labels are only updated while HP is above zero, and
    /// only then is m_bResetState cleared.
    /// </summary>
    private void DisplayState()
    {
        // Restarts the 15 s auto-close timer.
        fStateTime = Time.time + 15.0f;

        CUser pUser = CSingleton<CClient>.Instance.pUser;
        // dead status display
        if (pUser.pUserInfo.GetMainPlayer().fHP > 0.0f)
        {
            ActiveUI("txt_group", true);
            float aim = pUser.pUserInfo.GetMainPlayer().fAttackSpeed * 100.0f;
            // This local shadows the speed field.
            float speed = pUser.pUserInfo.GetMainPlayer().fMoveSpeed * 100.0f;

            // left top
            if(m_usZoneNo == 2)
                EditUILabelText("txt_playStage", 10000153);
            else if (m_usZoneNo == 3)
                EditUILabelText("txt_playStage", 10000212);

            CMapControl pMapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
            EditUILabelText("playStage02", pMapControl.GetInfinityRound().ToString());

            // Sub 0 shows just the map number, such as 5; any other sub shows map-sub, such as
            // 5-2.
            if (m_usSubNo == 0)
                EditUILabelText("playStage", m_usMapNo.ToString());
            else
                EditUILabelText("playStage", string.Format("{0}-{1}", m_usMapNo, m_usSubNo));

            EditUILabelText("playHP", InsertComma(Mathf.RoundToInt(pUser.pUserInfo.GetMainPlayer().fHP).ToString()));
            EditUILabelText("playAtt", InsertComma(Mathf.RoundToInt(pUser.pUserInfo.GetMainPlayer().fAttack).ToString()));
            EditUILabelText("playDef", InsertComma(Mathf.RoundToInt(pUser.pUserInfo.GetMainPlayer().fDeffence).ToString()));
            EditUILabelText("playAim", Mathf.RoundToInt(aim).ToString());
            EditUILabelText("playMove", Mathf.RoundToInt(speed).ToString());
            EditUILabelText("playCri", string.Format("{0}{1}", CDefine.ToHalfAdjust(pUser.pUserInfo.GetMainPlayer().fCritical, 2).ToString(), "%"));
            EditUILabelText("playRecover", InsertComma(Mathf.FloorToInt(pUser.pUserInfo.GetMainPlayer().fRecoverHP).ToString()));
            EditUILabelText("playCool", InsertComma(Mathf.FloorToInt(pUser.pUserInfo.GetMainPlayer().fSkillCoolTimeReduce).ToString()));

            pUser.pUserInfo.pMainCharacter.m_bResetState = false;
        }

        eView = eStateView.hide;
        EH_btn_ViewStatus();
    }

    /// <summary>
    /// Shows the go-to-title confirmation, creating the popup only once. OK is wired to
    /// ThisEH_btn_GoTitle and No to ThisCloseEH_btn_GoTitle. A banner is shown with it unless
    /// bFlagAdmob is set, and both handlers hide it again.
    /// </summary>
    private void EH_btn_GoBackMain()
    {
        CLanguageControl pLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

        if (GetUI("popup_set_go_title(Clone)") == null)
        {
            GameObject goPopUp = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_set_go_title"));
            AddDynamicUI(goPopUp.transform, "Anchor", "");
            AddPopupUI(goPopUp.name);
        }

        EditUILabelText("txt_popup_set_go_title_contents", pLanguageControl.GetText(10006044));

        EditButtonLinkScript("Btt_popup_set_go_title_ok", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_popup_set_go_title_ok", "ThisEH_btn_GoTitle", UIButtonMessage.Trigger.OnClick);

        EditButtonLinkScript("Btt_popup_set_go_title_no", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_popup_set_go_title_no", "ThisCloseEH_btn_GoTitle", UIButtonMessage.Trigger.OnClick);

        if (CSingleton<CClient>.Instance.pUser.pUserInfo.bFlagAdmob == false)
            AdMobManager.newInstance.ShowBanner1();
    }

    /// <summary>
    /// Hides the banner before loading the title scene.
    /// </summary>
    private void ThisEH_btn_GoTitle()
    {
        if (AdMobManager.Instance != null)
            AdMobManager.Instance.HideBanner1();

        StartCoroutine(LoadScene(CDefine.strSceneTitle));
    }

    private void ThisCloseEH_btn_GoTitle()
    {
        RemovePopupUI("popup_set_go_title");

        if (AdMobManager.Instance != null)
            AdMobManager.Instance.HideBanner1();
    }

    /// <summary>
    /// Drives the NPC speech comments. Any popup clears them. Otherwise the first frame shows the
    /// weekly login comment, a frame where the weekly flag is set but the login flag is not shows
    /// the login comment, and after that idle comments run and a rotation comment starts 20 s after
    /// the last one when none is in progress.
    /// </summary>
    private void UpdateComment()
    {        
        if (PopupUICount() != 0)
        {
            CEventControl pEventControl = (CEventControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL);
            pEventControl.ClearMessageComment(true);
        }
        else
        {
            if (CSingleton<CGlobalUI>.Instance.bLoginWeekComment == false)
            {
                CSingleton<CGlobalUI>.Instance.fRotationComment = Time.time;
                CSingleton<CGlobalUI>.Instance.bLoginWeekComment = true;

                CSingleton<CGlobalUI>.Instance.bLoginComment = true;
                CEventControl pEventControl = (CEventControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL);
                pEventControl.SetSelectComment(pEventControl.CommentTypeToIndex(stCommentInfo.e_Type.loginWeek), 0);
            }
            else if (CSingleton<CGlobalUI>.Instance.bLoginComment == false)
            {
                CSingleton<CGlobalUI>.Instance.fRotationComment = Time.time;
                // Both branches set both flags, so each login comment shows at most once until
                // something resets them.
                CSingleton<CGlobalUI>.Instance.bLoginWeekComment = true;

                CSingleton<CGlobalUI>.Instance.bLoginComment = true;
                CEventControl pEventControl = (CEventControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL);
                pEventControl.SetSelectComment(pEventControl.CommentTypeToIndex(stCommentInfo.e_Type.login), 0);
            }
            else
            {
                UpdateCommentSleep();

                CEventControl pEventControl = (CEventControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL);
                if (pEventControl.IsProgresComment() == false)
                {
                    // Example: the last comment at t=100 allows the next rotation at t=120 or
                    // later.
                    if (CSingleton<CGlobalUI>.Instance.fRotationComment + 20f <= Time.time)
                    {
                        CSingleton<CGlobalUI>.Instance.fRotationComment = Time.time;
                        pEventControl.SetSelectComment(pEventControl.CommentTypeToIndex(stCommentInfo.e_Type.rotation), 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks an idle comment from the time since the last touch: 180 to 300 s gives min3, 300 to
    /// 600 s gives min5, and over 600 s gives min10. A last touch at 100 with the time now 450 is
    /// 350 s, which is the min5 window. Each comment is chosen only if it is not already the latest
    /// one, and fRotationComment is reset so rotation waits another 20 s.
    /// </summary>
    private void UpdateCommentSleep()
    {
        CEventControl pEventControl = (CEventControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_EVENT_CONTROL);
        float fLastTouchTime = CSingleton<CInput>.Instance.GetLastTouchTime();

        if (fLastTouchTime + 180.0f <= Time.time && Time.time < fLastTouchTime + 300.0f)
        {
            if (pEventControl.GetCommentInfo(pEventControl.iLatelyComment).eType != stCommentInfo.e_Type.min3)
            {
                CSingleton<CGlobalUI>.Instance.fRotationComment = Time.time;
                pEventControl.SetSelectComment(pEventControl.CommentTypeToIndex(stCommentInfo.e_Type.min3), 0);
            }
        }

        if (fLastTouchTime + 300.0f <= Time.time && Time.time < fLastTouchTime + 600.0f)
        {
            if (pEventControl.GetCommentInfo(pEventControl.iLatelyComment).eType != stCommentInfo.e_Type.min5)
            {
                CSingleton<CGlobalUI>.Instance.fRotationComment = Time.time;
                pEventControl.SetSelectComment(pEventControl.CommentTypeToIndex(stCommentInfo.e_Type.min5), 0);
            }
        }

        if (fLastTouchTime + 600.0f < Time.time)
        {
            if (pEventControl.GetCommentInfo(pEventControl.iLatelyComment).eType != stCommentInfo.e_Type.min10)
            {
                CSingleton<CGlobalUI>.Instance.fRotationComment = Time.time;
                pEventControl.SetSelectComment(pEventControl.CommentTypeToIndex(stCommentInfo.e_Type.min10), 0);
            }
        }
    }

    /// <summary>
    /// Applies the next lobby animation from CVisualControl, where an iState of -1 means no change,
    /// and tracks state changes. For character index 2, an arrow object is shown on state 32 with
    /// sub state 1 and hidden when the state leaves Win.
    /// </summary>
    private void UpdateLobbyMotion()
    {
        if (m_lstUnit.Count == 0)
            return;

        //lobby animation
        CVisualControl pVisualControl = (CVisualControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);
        int iState = -1;
        float fSubState = 0f;
        pVisualControl.UpdateLobbyMotion(ref iState, ref fSubState);

        if (iState != -1)
        {
            m_lstUnit[0].SetAnimState(iState, false);
            m_lstUnit[0].SetAnimSubState(fSubState);

            if (m_lstUnit[0].pUser.pUserInfo.iCharacterIndex == 2 && iState == 32 && fSubState == 1f)
                RendererEnableUI("arrow", true, GameObject.Find("arrow"));
        }

        CAnimatorController.e_State eCurState = CAnimatorController.e_State.Select;
        eCurState = m_lstUnit[0].GetAnimState();
        // Any change into Select resets the sub state to 0.
        if (m_ePrevState != eCurState)
        {
            if(eCurState == CAnimatorController.e_State.Select)
                m_lstUnit[0].SetAnimSubState(0f);
            if (m_lstUnit[0].pUser.pUserInfo.iCharacterIndex == 2 && m_ePrevState == CAnimatorController.e_State.Win)
                RendererEnableUI("arrow", false, GameObject.Find("arrow"));
        }
        m_ePrevState = eCurState;
    }
    
    /// <summary>
    /// Fills the character labels, caches the tutorial check and sets m_bPacketEnter, which lets
    /// Update create characters.
    /// </summary>
    private void SetMainEnter()
    {
        SetCharacterUI();
        m_bCheckTutorialEvent = CheckTutorialEvent();
        m_bPacketEnter = true;
    }

    /// <summary>
    /// Tapping an object whose name contains shop toggles the camera state: zoomin goes to
    /// zoomoutwork and zoomout to zoominwork. Work states are left alone.
    /// </summary>
    private void EventTouchScreen()
    {
        if (CSingleton<CInput>.Instance.GetTouchClick(CInput.e_Touch.screen) == true && RestPopupUI() == false)
        {
            Vector3 v3Input = CSingleton<CInput>.Instance.GetTouchMovePosition(CInput.e_Touch.screen);

            RaycastHit hitInfo;
            Physics.Raycast(m_pMainCamera.GetComponent<Camera>().ScreenPointToRay(v3Input), out hitInfo);
            if (hitInfo.transform != null && hitInfo.transform.name.Contains("shop"))
            {
                switch (eState)
                {
                    case eStateCamera.zoomin: eState = eStateCamera.zoomoutwork; break;
                    case eStateCamera.zoomout: eState = eStateCamera.zoominwork; break;
                }
            }
        }
    }

    /// <summary>
    /// Adds v3pos to the named UI object's world position. Does nothing when the object is not
    /// found.
    /// </summary>
    void ObjectPostionSet(string strUI, Vector3 v3pos)
    {
        if (GetUI(strUI))
        {
            if (GetUI(strUI).gameObject == null)
                return;

            Vector3 pos = GetUI(strUI).gameObject.transform.position;
            pos.x += v3pos.x;
            pos.y += v3pos.y;
            pos.z += v3pos.z;

            GetUI(strUI).gameObject.transform.position = pos;
        }
    }

    /// <summary>
    /// Prepares a play session on map 10110 and loads the loading scene. If that map is not found
    /// (iIndex 0), nothing happens. Experience, the selected map, the map type and hunt records are
    /// reset before the scene change.
    /// </summary>
    private void EH_btn_GoPlayReady()
    {
        CMapControl pMapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        stMapInfo mapInfo = pMapControl.GetMapInfo(10110);
        if (mapInfo.iIndex == 0)
            return;

        CDefine.strSceneGamePlay = mapInfo.strScene;
        CSingleton<CClient>.Instance.pUser.pUserInfo.ResetExperience();
        CSingleton<CGlobalUI>.Instance.iSelectMap = CSingleton<CClient>.Instance.pGameMode.iSelectMap = 10110;
        CSingleton<CClient>.Instance.pGameMode.SetMapType(mapInfo.eType, false);
        CSingleton<CGlobalUI>.Instance.dicHuntMonster.Clear();
        CSingleton<CGlobalUI>.Instance.SetMainUI(this);

        StartCoroutine(LoadScene(CDefine.strSceneLoading));
    }

    /// <summary>
    /// Snaps the unit's height to the nearest nav mesh point within 100 units (all areas, mask ~0)
    /// when it differs by more than 0.1. Both the transform and pMove.vPosition are updated so they
    /// agree, and only y changes.
    /// </summary>
    private void NavMeshSamplePosition(CUnit pUnit)
    {
        if (pUnit == null)
            return;

        if (NavMesh.SamplePosition(pUnit.pVisual.pTransform.position, out CDefine.pNavMeshHit, 100.0f, ~0))
        {
            CDefine.v3Temp = CDefine.pNavMeshHit.position;
            if (Mathf.Abs(pUnit.pVisual.pTransform.position.y - CDefine.v3Temp.y) > 0.1f)
            {
                pUnit.pMove.vPosition.y = CDefine.v3Temp.y;
                Vector3 v3Pos = pUnit.pVisual.pTransform.position;
                v3Pos.y = CDefine.v3Temp.y;
                pUnit.pVisual.pTransform.position = v3Pos;
            }
        }
    }

    #region GooglePlay menu
    /// <summary>
    /// Requires a Google Play login. Clears the Google new-mark, saving only if it was set, opens
    /// the Google menu popup once, and wires its close, achievements and leaderboard buttons.
    /// </summary>
    public void EH_btn_ShowGoogleMenu()
    {
        if (EH_btn_Login_GooglePlay(e_GoogleLogin.showGoogleMenu) == false)
            return;

        if (CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmGoogle == true)
        {
            CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmGoogle = false;
            CSingleton<CFileControl>.Instance.SaveFile(false, true);//for account setting
        }

        ActiveUI("new_mark_google", false);

        if (GetUI("demong_googleplay_set(Clone)") == null)
        {
            GameObject goPopUp = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/demong_googleplay_set"));
            AddDynamicUI(goPopUp.transform, "Anchor", "");
            AddPopupUI(goPopUp.name);
        }

        EditButtonLinkScript("Btt_googleplay_close", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_googleplay_close", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

        EditButtonLinkScript("Btt_google_ShowAchievementsUI", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_google_ShowAchievementsUI", "EH_btn_ShowAchievementsUI", UIButtonMessage.Trigger.OnClick);

        EditButtonLinkScript("Btt_google_ShowLeaderboardUI", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_google_ShowLeaderboardUI", "EH_btn_ShowLeaderboardUI", UIButtonMessage.Trigger.OnClick);

        ActiveUI("image_none_achive", false);
        ActiveUI("image_none_leader", false);
        ActiveUI("image_google_achive", true);
        ActiveUI("image_google_leader", true);        

        ActiveUI("new_mark_Achievements", CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmAchieve);
        ActiveUI("new_mark_Leaderboard", CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmLeaderBoard);
    }

    /// <summary>
    /// The achievements screen does not open directly. A waiting popup appears, m_eGoogleMenu
    /// records the choice, and onCheckNetworkStateMain opens the screen when the network check
    /// answers.
    /// </summary>
    public void EH_btn_ShowAchievementsUI()
    {
        if (EH_btn_Login_GooglePlay(e_GoogleLogin.showAchievement) == false)
            return;

        CLanguageControl pLanguage = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(pLanguage.GetText(10006045), this);

        m_eGoogleMenu = e_GoogleMenu.achieve;
        AndroidManager.Instance.requestCheckNetworkState("Main");
    }

    /// <summary>
    /// Same two-step flow as the achievements button, with leaderboard as the recorded choice.
    /// </summary>
    public void EH_btn_ShowLeaderboardUI()
    {
        if (EH_btn_Login_GooglePlay(e_GoogleLogin.showLeaderboard) == false)
            return;

        CLanguageControl pLanguage = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(pLanguage.GetText(10006045), this);

        m_eGoogleMenu = e_GoogleMenu.leaderboard;
        AndroidManager.Instance.requestCheckNetworkState("Main");
    }
    #endregion 
    #region review event menu
    /// <summary>
    /// Opens the free-gold popup once and wires its offerwall buttons by method name.
    /// </summary>
    private void EH_btn_ShowADPopMenu()
    {
        if (GetUI("demong_K_freegold_set(Clone)") == null)
        {
            GameObject goPopUp = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/demong_K_freegold_set"));
            AddDynamicUI(goPopUp.transform, "Anchor", "");
            AddPopupUI(goPopUp.name);
        }

        EditButtonLinkScript("Btt_freegold_close", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_freegold_close", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

        EditButtonLinkScript("Btt_adpop", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_adpop", "requestAdpopcorn", UIButtonMessage.Trigger.OnClick);

        EditButtonLinkScript("Btt_Tapjoy", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_Tapjoy", "requestTapjoy", UIButtonMessage.Trigger.OnClick);
    }

    //auto reward
    void requestAdpopcorn()
    {
        IgaworksUnityPluginAOS.Adpopcorn.openOfferwall();
        CSingletonMono<IgaworksADPluginIOS>.newInstance.AdPopcornOpenOfferWallWithViewController(true);
    }

    void requestTapjoy()
    {
        CSingletonMono<TapjoyManager>.newInstance.ShowContent();
    }
    #endregion
    #region google play market link
    /// <summary>
    /// Package most recently asked about. The Reward check in OnApplicationPause and the reward
    /// grant in onLaunchForPackage both read it.
    /// </summary>
    private string m_strLaunchForPackage = string.Empty;

    /// <summary>
    /// Each of the three package methods shows a waiting popup, stores its package and asks the
    /// Android side about it with kind Run. The answer comes back to onLaunchForPackage.
    /// </summary>
    private void requestLaunchForPackageddungpang()
    {
        CLanguageControl pLanguage = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(pLanguage.GetText(10006045), pLanguage.pUI);

        m_strLaunchForPackage = "com.ziopops.ddungpang";
        AndroidManager.Instance.requestLaunchForPackage(m_strLaunchForPackage, "Run");
    }

    private void requestLaunchForPackageJSS()
    {
        CLanguageControl pLanguage = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(pLanguage.GetText(10006045), pLanguage.pUI);

        m_strLaunchForPackage = "com.funnystoneinc.android.JinJinMini";
        AndroidManager.Instance.requestLaunchForPackageAdd(m_strLaunchForPackage, "Run");
    }

    private void requestLaunchForPackagePCB()
    {
        CLanguageControl pLanguage = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(pLanguage.GetText(10006045), pLanguage.pUI);

        m_strLaunchForPackage = "air.com.magneticstormz.PCB";
        AndroidManager.Instance.requestLaunchForPackageAdd(m_strLaunchForPackage, "Run");
    }

    /// <summary>
    /// Handles replies of the form package|kind|valid, such as the stored package, Reward, valid.
    /// It clears the waiting popup and sets the matching package's labels to the done or
    /// reward-available text. For Run it opens the store page when the app is not valid; for Reward
    /// it pays once per package. Replies with fewer than three fields are ignored.
    /// </summary>
    private void onLaunchForPackage(string strMessage)
    {
        EH_btn_popup_empty();

        if (string.IsNullOrEmpty(strMessage))
            return;

        string[] strData = strMessage.Split(new char[] { '|' });
        if (strData == null)
            return;

        if (strData.Length < 3)
            return;

        string strPackage = strData[0];
        string strKind = strData[1];
        string strValid = strData[2];

        if (strPackage == "com.ziopops.ddungpang")
        {
            // Shows the done text when the app is valid now or its reward was already given.
            if (strValid == "valid" || CSingleton<CClient>.Instance.pUser.pUserInfo.ExistAddInstallAppReward(strPackage))
            {
                EditUILabelText("txt_main_ddung", 10008585);
                ActiveUI("image_ruby_ddung", false);
                ActiveUI("txt_main02_ddung", false);
            }
            else
            {
                EditUILabelText("txt_main_ddung", 10008584);
                ActiveUI("image_ruby_ddung", true);
                ActiveUI("txt_main02_ddung", true);
            }
        }

        if (strPackage == "com.funnystoneinc.android.JinJinMini")
        {
            if (strValid == "valid" || CSingleton<CClient>.Instance.pUser.pUserInfo.ExistAddInstallAppReward(strPackage))
            {
                EditUILabelText("txt_main_JSS", 10008585);
                ActiveUI("image_ruby_JSS", false);
                ActiveUI("txt_main02_JSS", false);
            }
            else
            {
                EditUILabelText("txt_main_JSS", 10008584);
                ActiveUI("image_ruby_JSS", true);
                ActiveUI("txt_main02_JSS", true);
            }
        }

        if (strPackage == "air.com.magneticstormz.PCB")
        {
            if (strValid == "valid" || CSingleton<CClient>.Instance.pUser.pUserInfo.ExistAddInstallAppReward(strPackage))
            {
                EditUILabelText("txt_main_circle_race", 10008585);
                ActiveUI("image_ruby_circle_race", false);
                ActiveUI("txt_main02_circle_race", false);
            }
            else
            {
                EditUILabelText("txt_main_circle_race", 10008584);
                ActiveUI("image_ruby_circle_race", true);
                ActiveUI("txt_main02_circle_race", true);
            }
        }

        if (strKind == "Run")
        {
            if (strValid != "valid")
            {
                // Opens the Google Play listing for the package.
                Application.OpenURL(string.Format("https://play.google.com/store/apps/details?id={0}", strPackage));
            }
        }
        else if (strKind == "Reward")
        {
            if (strValid == "valid")
            {
                // The reward record is keyed by m_strLaunchForPackage, not by the package in the
                // reply, and a recorded package is not paid again.
                bool bChekc = CSingleton<CClient>.Instance.pUser.pUserInfo.ExistAddInstallAppReward(m_strLaunchForPackage);
                if (bChekc == false)
                {
                    CSingleton<CClient>.Instance.pUser.pUserInfo.AddInstallAppReward(m_strLaunchForPackage);
                    // 10 cash per app, saved at the end of this branch.
                    CSingleton<CClient>.Instance.pUser.pUserInfo.iCash += 10;

                    CLanguageControl pLanguage10 = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
                    CSingleton<CGlobalUI>.Instance.SetMainUI(pLanguage10.pUI);
                    if (GetUI("popup_free_ruby(Clone)") == null)
                    {
                        GameObject goPopUp = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_free_ruby"));
                        AddDynamicUI(goPopUp.transform, "Anchor", "");
                        AddPopupUI(goPopUp.name);
                    }
                    EditButtonLinkScript("Btt_popup_free_ruby", this, UIButtonMessage.Trigger.OnClick);
                    EditButtonLinkFunction("Btt_popup_free_ruby", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
                    EditUILabelText("free_ruby_num", string.Format("{0} {1}", 10, pLanguage10.GetText(10008566)));

                    CSingleton<CFileControl>.Instance.SaveFile(false, false);
                }
            }
        }
    }

    /// <summary>
    /// Clears the waiting popup. Replies containing Fail show one of two error texts, chosen by a
    /// second substring check; other replies do nothing more.
    /// </summary>
    private void onRequestScreenShot(string strMessage)
    {
        EH_btn_popup_empty();

        if (string.IsNullOrEmpty(strMessage))
            return;

        if (strMessage.Contains("Fail"))
        {
            CLanguageControl pLanguage = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
            if (strMessage.Contains("facebook"))
            {
                CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(pLanguage.GetText(10008581), 0, "RemovePopupUI", pLanguage.pUI);
            }
            else
            {
                CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(pLanguage.GetText(10008582), 0, "RemovePopupUI", pLanguage.pUI);
            }
        }
    }
    #endregion
    #region tutorial
    private bool CheckTutorialEvent()
    {
        CTutorialControl pTutorialControl = (CTutorialControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_TUTORIAL_CONTROL);
        return pTutorialControl.CheckTutorialEvent();
    }

    /// <summary>
    /// Called from Update on every touch to advance the tutorial.
    /// </summary>
    private void tutorial_touch()
    {
        CTutorialControl pTutorialControl = (CTutorialControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_TUTORIAL_CONTROL);
        pTutorialControl.NextTutorialEvent();
    }
    #endregion

    #region AdPopcorn
    /// <summary>
    /// This handler and the other empty ones below do nothing when called. Only the reward, coupon
    /// and ad-loaded handlers act.
    /// </summary>
    public void HandleOfferWallWillOpen()
    {
    }

    public void HandleOfferWallOpened()
    {
    }

    public void HandleOfferWallWillClose()
    {
    }


    public void HandleOfferWallClosed()
    {
    }


    public void HandlePromotionEventWillOpen()
    {
    }


    public void HandlePromotionEventOpened()
    {
    }


    public void HandlePromotionEventWillClose()
    {
    }


    public void HandlePromotionEventClosed()
    {
    }

    /// <summary>
    /// Comma-separated reward info. Fields 5, 4, 7, 2 and 6 become the campaign key, campaign name,
    /// quantity, cv and reward key passed to mOnGetRewardInfo.
    /// </summary>
    public void HandleOnRewardRequestResult(string rewardRequestResult)
    {
        string[] strArray = rewardRequestResult.Split(new char[] { ',' });
        mOnGetRewardInfo(strArray[5].ToString(), strArray[4].ToString(), strArray[7].ToString(), strArray[2].ToString(), strArray[6].ToString());
    }

    /// <summary>
    /// Field 0 equal to 1 means success, and field 3 is the reward key.
    /// </summary>
    public void HandleOnRewardCompleteResult(string rewardCompleteResult)
    {
        string[] strArray = rewardCompleteResult.Split(new char[] { ',' });
        mOnDidGiveRewardItemRequestResult((strArray[0] == "1" ? true : false), strArray[3]);
    }


    public void HandleDABannerViewDidFailToReceiveAdWithError(string error)
    {
    }

    public void HandleDABannerViewDidLoadAd()
    {
    }

    public void HandleDABannerViewWillLeaveApplication()
    {
    }

    public void HandleDAInterstitialAdDidFailToReceiveAdWithError(string error)
    {
    }

    public void HandleDAInterstitialAdDidLoad()
    {
        // A loaded interstitial is presented at once; the popup ad below works the same way.
        CSingletonMono<IgaworksADPluginIOS>.newInstance.DAInterstitialAdPresentFromViewController();
    }

    public void HandleDAInterstitialAdWillLeaveApplication()
    {

    }

    public void HandleDAPopupAdDidFailToReceiveAdWithError(string error)
    {
    }

    public void HandleDAPopupAdDidLoad()
    {
        CSingletonMono<IgaworksADPluginIOS>.newInstance.DAPopupAdPresentFromViewController();
    }

    public void HandleDAPopupAdWillLeaveApplication()
    {
    }

    public void HandleDANativeAdDidFailWithError(string error)
    {
    }

    public void HandleDANativeAdDidFinishLoading(string nativeAdvertisingResultJson)
    {
    }

    public void HandleDAInterstitialAdWillOpen()
    {
    }

    public void HandleDAInterstitialAdDidOpen()
    {
    }

    public void HandleDAInterstitialAdWillClose()
    {
    }

    public void HandleDAInterstitialAdDidClose()
    {
    }

    public void HandleDAPopupAdWillOpen()
    {
    }

    public void HandleDAPopupAdDidOpen()
    {
    }

    public void HandleDAPopupAdWillClose()
    {
    }

    public void HandleDAPopupAdDidClose()
    {
    }

    /// <summary>
    /// Field 0 of 1 means success and starts the coupon flow with the whole string; otherwise field
    /// 1 is shown as the message. Replies with fewer than two fields are ignored.
    /// </summary>
    public void HandleIgaworksCouponValidationDidComplete(string result)
    {
		string[] strArray = result.Split(new char[] { ',' } );
        if (strArray == null)
            return;
        if (strArray.Length < 2)
            return;
        if (strArray[0] == "1")
            mOnSendCouponSucceed(result);
        else
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(strArray[1], null, "RemovePopupUI", this);
    }
#endregion AdPopcorn

    /// <summary>
    /// Records a pending offerwall reward unless one with the same reward key exists, logs
    /// analytics through both platform plugins, then confirms delivery to the plugin. No gold is
    /// paid here; payment follows when mOnDidGiveRewardItemRequestResult is called.
    /// </summary>
    void mOnGetRewardInfo(string campaignkey, string campaignname, string quantity, string cv, string rewardkey)
    {
        for (int i=0; i<CSingleton<CClient>.Instance.pUser.pUserInfo.lstAdpopcornInfo.Count; i++)
        {
            if (CSingleton<CClient>.Instance.pUser.pUserInfo.lstAdpopcornInfo[i].strRTID == rewardkey)
                return;
        }

        cAdpopcornInfo pAdpopcorn = new cAdpopcornInfo();
        pAdpopcorn.bIsSuccess = true;
        pAdpopcorn.strMessage = string.Empty;
        pAdpopcorn.strItemKey = string.Empty;
        pAdpopcorn.strItemName = string.Empty;
        // int.Parse throws on a non-numeric quantity, before anything is recorded.
        pAdpopcorn.iRewardQuantity = int.Parse(quantity);
        pAdpopcorn.strCampaignTitle = campaignname;
        pAdpopcorn.strCampaignKey = campaignkey;
        pAdpopcorn.strCV = cv;
        pAdpopcorn.strRTID = rewardkey;
        pAdpopcorn.bReceived = false;

        CSingleton<CClient>.Instance.pUser.pUserInfo.lstAdpopcornInfo.Add(pAdpopcorn);
        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("onGetRewardInfo");
        IgaworksUnityPluginAOS.Adbrix.retention("onGetRewardInfo");
        CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixFirstTimeExperience("onGetRewardInfo");
        CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixRetention("onGetRewardInfo");

        IgaworksUnityPluginAOS.Common.didGiveRewardItem(cv, rewardkey);
        CSingletonMono<IgaworksADPluginIOS>.newInstance.DidGiveRewardItemWithRewardKey(rewardkey);
    }

    /// <summary>
    /// Marks one pending reward as received and queues its quantity. rewardkey is only checked for
    /// being non-empty. The scan runs from the end, so the newest unreceived entry is the one
    /// chosen.
    /// </summary>
    void mOnDidGiveRewardItemRequestResult(bool isSuccess, string rewardkey)
    {
        if (string.IsNullOrEmpty(rewardkey))
            return;

        if (!isSuccess)
            return;

        if (CSingleton<CClient>.Instance.pUser.pUserInfo.lstAdpopcornInfo.Count == 0)
            return;

        bool bFine = false;
        cAdpopcornInfo pAdpopcorn = null;
        for (int i = CSingleton<CClient>.Instance.pUser.pUserInfo.lstAdpopcornInfo.Count - 1; i >= 0; i--)
        {
            pAdpopcorn = CSingleton<CClient>.Instance.pUser.pUserInfo.lstAdpopcornInfo[i];
            if (pAdpopcorn.bReceived == false)
            {
                bFine = true;
                break;
            }
        }

        if (!bFine)
            return;

        pAdpopcorn.bReceived = true;
        iRewardQuantity += pAdpopcorn.iRewardQuantity;

        // Restarting the named coroutine merges bursts: results within 0.5 s add to
        // iRewardQuantity and only the last start shows a popup. Results of 100 and then 50 in
        // quick succession give one popup of 150.
        StopCoroutine("onDidGiveRewardItemResultPopUp");
        StartCoroutine("onDidGiveRewardItemResultPopUp", "0.5");

        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("onDidGiveRewardItemResult");
        IgaworksUnityPluginAOS.Adbrix.retention("onDidGiveRewardItemResult");
        CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixFirstTimeExperience("onDidGiveRewardItemResult");
        CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixRetention("onDidGiveRewardItemResult");
    }

    void mOnClosedOfferwallPage()
    {
        // Asks the plugin for reward items it has not delivered yet.
        IgaworksUnityPluginAOS.Common.getClientPendingRewardItems();
    }

    /// <summary>
    /// Shows a waiting popup and runs the server check after 1 s.
    /// </summary>
    void mOnSendCouponSucceed(string msg)
    {
        CLanguageControl pLanguage = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(pLanguage.GetText(10006045), pLanguage.pUI);

        StartCoroutine(CouponSuccessProcess(1.0f));                
    }    

    /// <summary>
    /// After fDelay, clears the waiting popup and posts the encrypted device id to a fixed server.
    /// A JSON reply with result true is matched by its quantity to a coupon definition. Item
    /// coupons grant a shop entry through BuySuccess, searching the gold list first and then the
    /// etc list. Ruby coupons add iLinkIndex cash, show a popup and save. bool.Parse and int.Parse
    /// throw on malformed fields, which ends the coroutine.
    /// </summary>
    public IEnumerator CouponSuccessProcess(float fDelay)
    {
        yield return new WaitForSeconds(fDelay);
        EH_btn_popup_empty();

        // connect to server
        WWWForm oForm = new WWWForm();
        oForm.AddField("user", CEncryptor.EncryptStringToString(SystemInfo.deviceUniqueIdentifier, "UserID"));

        using (WWW www = new WWW("http://203.0.113.10/log/coupon.php", oForm))
        {
            // Yielding the WWW waits for the request to finish; the using block disposes it
            // afterwards.
            yield return www;

            SimpleJSON.JSONNode root = SimpleJSON.JSON.Parse(www.text);
            
            if(root != null && 0 < root.Count)
            {
                bool bResult = bool.Parse(root["result"].Value);
                if(bResult == true)
                {
                    int iQuantity = int.Parse(root["quantity"].Value);
                    CShopControl pShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
                    stIgaworksCoupon sIgaworksCoupon = pShopControl.GetIgaworksCouponAtQuantity(iQuantity);
                    if(sIgaworksCoupon.iIndex != 0)
                    {
                        // A coupon with iIndex 0 (no match) grants nothing and plays no sound. A
                        // type other than item or ruby plays only the sound.
                        switch(sIgaworksCoupon.eType)
                        {
                            case stIgaworksCoupon.e_Type.item:
                                stShopPrice sShopPrice = pShopControl.GetShopGold(sIgaworksCoupon.iLinkIndex);
                                if (sShopPrice.iIndex == 0)
                                    sShopPrice = pShopControl.GetShopEtc(sIgaworksCoupon.iLinkIndex);
                                BuySuccess(sShopPrice);                                
                                break;
                            case stIgaworksCoupon.e_Type.ruby:
                                CSingleton<CClient>.Instance.pUser.pUserInfo.iCash += sIgaworksCoupon.iLinkIndex;
                                CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
                                CSingleton<CGlobalUI>.Instance.SetMainUI(pLangControl.pUI);

                                if (GetUI("popup_free_ruby(Clone)") == null)
                                {
                                    GameObject goPopUp = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_free_ruby"));
                                    AddDynamicUI(goPopUp.transform, "Anchor", "");
                                    AddPopupUI(goPopUp.name);
                                }
                                EditButtonLinkScript("Btt_popup_free_ruby", this, UIButtonMessage.Trigger.OnClick);
                                EditButtonLinkFunction("Btt_popup_free_ruby", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
                                EditUILabelText("free_ruby_num", string.Format("{0} {1}", sIgaworksCoupon.iLinkIndex, pLangControl.GetText(10008566)));

                                CSingleton<CFileControl>.Instance.SaveFile(false, false);
                                break;
                        }

                        CSoundControl pSoundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
                        pSoundControl.Play("fx_Get_item");
                    }
                }
            }
        }
    }

    /// <summary>
    /// '|'-separated form of mOnGetRewardInfo. It needs exactly nine fields with the reward key in
    /// field 8, and duplicate keys are ignored. Unlike mOnGetRewardInfo, it does not confirm
    /// delivery to the plugin.
    /// </summary>
    void onGetRewardInfo(string strReward)
    {
        if (string.IsNullOrEmpty(strReward))
            return;

        string[] strData = strReward.Split(new char[] { '|' });
        if (strData == null)
            return;

        if (strData.Length != 9)
            return;

        for (int i = 0; i < CSingleton<CClient>.Instance.pUser.pUserInfo.lstAdpopcornInfo.Count; i++)
        {
            if (CSingleton<CClient>.Instance.pUser.pUserInfo.lstAdpopcornInfo[i].strRTID == strData[8])
                return;
        }

        cAdpopcornInfo pAdpopcorn = new cAdpopcornInfo();
        pAdpopcorn.bIsSuccess = bool.Parse(strData[0]);
        pAdpopcorn.strMessage = strData[1];
        pAdpopcorn.strItemKey = strData[2];
        pAdpopcorn.strItemName = strData[3];
        pAdpopcorn.iRewardQuantity = int.Parse(strData[4]);
        pAdpopcorn.strCampaignTitle = strData[5];
        pAdpopcorn.strCampaignKey = strData[6];
        pAdpopcorn.strCV = strData[7];
        pAdpopcorn.strRTID = strData[8];
        pAdpopcorn.bReceived = false;

        CSingleton<CClient>.Instance.pUser.pUserInfo.lstAdpopcornInfo.Add(pAdpopcorn);
        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("onGetRewardInfo");
        IgaworksUnityPluginAOS.Adbrix.retention("onGetRewardInfo");
        CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixFirstTimeExperience("onGetRewardInfo");
        CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixRetention("onGetRewardInfo");
    }

    /// <summary>
    /// Needs exactly four fields with field 0 parsing as true. It matches the pending entry by the
    /// reward key in field 3, then queues the quantity the same way
    /// mOnDidGiveRewardItemRequestResult does.
    /// </summary>
    void onDidGiveRewardItemResult(string strResult)
    {
        if (string.IsNullOrEmpty(strResult))
            return;

        string[] strData = strResult.Split(new char[] { '|' });
        if (strData == null)
            return;

        if (strData.Length != 4)
            return;

        if (bool.Parse(strData[0]) == false)
            return;

        if (CSingleton<CClient>.Instance.pUser.pUserInfo.lstAdpopcornInfo.Count == 0)
            return;

        bool bFine = false;
        cAdpopcornInfo pAdpopcorn = null;
        for (int i = 0; i < CSingleton<CClient>.Instance.pUser.pUserInfo.lstAdpopcornInfo.Count; i++)
        {
            pAdpopcorn = CSingleton<CClient>.Instance.pUser.pUserInfo.lstAdpopcornInfo[i];
            if (pAdpopcorn.strRTID == strData[3] && pAdpopcorn.bReceived == false)
            {
                bFine = true;
                break;
            }
        }

        if (!bFine)
            return;

        pAdpopcorn.bReceived = true;
        iRewardQuantity += pAdpopcorn.iRewardQuantity;

        StopCoroutine("onDidGiveRewardItemResultPopUp");
        StartCoroutine("onDidGiveRewardItemResultPopUp", "0.5");

        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("onDidGiveRewardItemResult");
        IgaworksUnityPluginAOS.Adbrix.retention("onDidGiveRewardItemResult");
        CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixFirstTimeExperience("onDidGiveRewardItemResult");
        CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixRetention("onDidGiveRewardItemResult");
    }

    /// <summary>
    /// Stored with CDefine.ANTI_CHEAT_I added, and the property subtracts it again, so a value of
    /// 150 is held as ANTI_CHEAT_I + 150 and reads back as 150.
    /// </summary>
    private int m_iRewardQuantity = CDefine.ANTI_CHEAT_I;
    public int iRewardQuantity
    {
        get { return m_iRewardQuantity - CDefine.ANTI_CHEAT_I; }
        set { m_iRewardQuantity = CDefine.ANTI_CHEAT_I + value; }
    }

    /// <summary>
    /// Waits for the delay, passed as the string 0.5 and parsed with the invariant culture so a
    /// comma-decimal locale cannot misread it. The popup is only built if absent, but the gold is
    /// added on every run. iRewardQuantity is then reset to 0 so the next batch starts fresh.
    /// </summary>
    IEnumerator onDidGiveRewardItemResultPopUp(object data)
    {
        string strValue = (string)data;
        float fDelay = float.Parse(strValue, System.Globalization.CultureInfo.InvariantCulture);
        yield return new WaitForSeconds(fDelay);

        CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

        string strIndex = "adpop";
        if (GetUI(SbString("popup_Adpop(Clone)", strIndex)) == null)
        {
            GameObject goPopUp = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_Adpop"));
            AddDynamicUI(goPopUp.transform, "Anchor", strIndex);

            EditButtonLinkScript(SbString("Btt_popup_Adpop", strIndex), this, UIButtonMessage.Trigger.OnClick);
            EditButtonLinkFunction(SbString("Btt_popup_Adpop", strIndex), "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
            EditUILabelText(SbString("Gold_num", strIndex), SbString(InsertComma(iRewardQuantity.ToString()), " ", pLangControl.GetText(10006050)));

            AddPopupUI(goPopUp.name);
        }

        CSingleton<CClient>.Instance.pUser.pUserInfo.iGold += iRewardQuantity;

        CSoundControl pSoundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
        pSoundControl.Play("fx_Get_item");
        CSingleton<CGlobalUI>.Instance.SetMainUI(this);

        CSingleton<CFileControl>.Instance.SaveFile(false, false);

        iRewardQuantity = 0;
    }


    /// <summary>
    /// Answers requestCheckNetworkState("Main"). An empty reply, or one containing TYPE_NONE, shows
    /// a no-network popup. Otherwise, if the social user is authenticated, the screen chosen in
    /// m_eGoogleMenu opens, its new-mark is cleared and saved, and the mark is refreshed.
    /// </summary>
    void onCheckNetworkStateMain(string strResult)
    {
        EH_btn_popup_empty();

        if (string.IsNullOrEmpty(strResult) || strResult.Contains("TYPE_NONE"))
        {
            CLanguageControl pLanguage11 = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(pLanguage11.GetText(10006028), null, "RemovePopupUI", this);
        }
        else
        {
            switch(m_eGoogleMenu)
            {
                case e_GoogleMenu.achieve:
                    if (CSingleton<CClient>.Instance.IsSociallocalUserauthenticated() == true)
                    {                        
                        // An exception from the Play Games screen is logged, and the alarm is
                        // cleared anyway.
                        try
                        {
                            ((PlayGamesPlatform)Social.Active).ShowAchievementsUI();
                        }
                        catch(Exception e)
                        {
                            Debug.Log("Exception ShowAchievementsUI : " + e.Message);
                        }

                        if (CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmAchieve == true)
                        {
                            CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmAchieve = false;
                            CSingleton<CFileControl>.Instance.SaveFile(false, true);//for account setting
                        }
                        ActiveUI("new_mark_Achievements", CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmAchieve);
                    }
                    break;
                case e_GoogleMenu.leaderboard:
                    if (CSingleton<CClient>.Instance.IsSociallocalUserauthenticated() == true)
                    {
                        try
                        {
                            ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI();
                        }
                        catch(Exception e)
                        {
                            Debug.Log("Exception ShowLeaderboardUI : " + e.Message);
                        }

                        if (CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmLeaderBoard == true)
                        {
                            CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmLeaderBoard = false;
                            CSingleton<CFileControl>.Instance.SaveFile(false, true);//for account setting
                        }
                        ActiveUI("new_mark_Leaderboard", CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmLeaderBoard);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Opens the cloud popup after a Google Play login. When data is non-null and cloud data has
    /// not finished loading, it starts that load instead and returns. The date label shows slot 0's
    /// save time, or a placeholder text when there is no cloud data.
    /// </summary>
    public void EH_btn_Cloud(object data)
    {
        if (EH_btn_Login_GooglePlay(e_GoogleLogin.showCloudMenu) == false)
            return;

        if (data != null)
        {
            if (CSingleton<CFileControl>.Instance.bLoadCompleteCloud == false)
            {
                CSingleton<CFileControl>.Instance.StartPreShowCloudData(CFileControl.e_PreShowDataUI.save);
                return;
            }
        }

        if (GetUI("demong_cloud_set(Clone)") == null)
        {
            GameObject goPopUp = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/demong_cloud_set"));
            AddDynamicUI(goPopUp.transform, "Anchor", "");
            AddPopupUI(goPopUp.name);
        }

        ActiveUI("image_none_cloud_save", false);
        ActiveUI("image_none_cloud_load", false);

        ActiveUI("image_google_cloud_save", true);
        ActiveUI("image_google_cloud_load", true);

        EditButtonLinkScript("Btt_cloud_close", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_cloud_close", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

        EditButtonLinkScript("Btt_cloud_save", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_cloud_save", "EH_btn_cloud_save_ui", UIButtonMessage.Trigger.OnClick);

        EditButtonLinkScript("Btt_cloud_load", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_cloud_load", "EH_btn_cloud_load_ui", UIButtonMessage.Trigger.OnClick);

        EditButtonLinkScript("auto_Checkbox01", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("auto_Checkbox01", "EH_btn_cloud_auto_save", UIButtonMessage.Trigger.OnClick);

        COptionControl pOptionControl = 
            (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        SetUICheckbox("auto_Checkbox01", pOptionControl.bCloudAutoSave);

        CLanguageControl pLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        List<CFileControl.cCloudData> lstCloudData = CSingleton<CFileControl>.Instance.GetCloudData();
        if (0 < lstCloudData.Count)
        {
            EditUILabelText("txt_date01", lstCloudData[0].dateTime.ToString());
        }
        else
        {
            EditUILabelText("txt_date01", pLanguageControl.GetText(10000278));
        }
    }

    /// <summary>
    /// Slot used by the save and load confirmations; both reset it to 0.
    /// </summary>
    private int m_iCloudSelectSlot = 0;
    public void EH_btn_cloud_save_ui()
    {
        if (EH_btn_Login_GooglePlay(e_GoogleLogin.showCloudSave) == false)
            return;

        m_iCloudSelectSlot = 0;
        CLanguageControl pLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        List<CFileControl.cCloudData> lstCloudData = CSingleton<CFileControl>.Instance.GetCloudData();
        // Uses a different confirmation text when slot 0 already holds data than when it is empty.
        if (m_iCloudSelectSlot < lstCloudData.Count)
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(pLanguageControl.GetText(10000281), null, "EH_btn_cloud_save_ok", "RemovePopupUI", this, this, this);
        else
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(pLanguageControl.GetText(10000280), null, "EH_btn_cloud_save_ok", "RemovePopupUI", this, this, this);
    }

    public void EH_btn_cloud_load_ui()
    {
        if (EH_btn_Login_GooglePlay(e_GoogleLogin.showCloudLoad) == false)
            return;

        m_iCloudSelectSlot = 0;
        CLanguageControl pLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(pLanguageControl.GetText(10000282), null, "EH_btn_cloud_load_ok", "RemovePopupUI", this, this, this);
    }

    /// <summary>
    /// Stores the checkbox state and saves the account settings at once.
    /// </summary>
    public void EH_btn_cloud_auto_save()
    {
        COptionControl pOptionControl =
            (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        pOptionControl.bCloudAutoSave = GetUICheckbox("auto_Checkbox01");
        CSingleton<CFileControl>.Instance.SaveAccount();
    }

    /// <summary>
    /// Closes the confirmation, selects the slot, then saves with the first argument true.
    /// </summary>
    private void EH_btn_cloud_save_ok()
    {
        EH_btn_popup_set_ok_no_OK();
        CSingleton<CFileControl>.Instance.SetCloudSelectSlot(m_iCloudSelectSlot);
        CSingleton<CFileControl>.Instance.SaveFile(true, false);
    }
    
    /// <summary>
    /// Same order as saving, ending in LoadFile(true).
    /// </summary>
    private void EH_btn_cloud_load_ok()
    {
        EH_btn_popup_set_ok_no_OK();
        CSingleton<CFileControl>.Instance.SetCloudSelectSlot(m_iCloudSelectSlot);
        CSingleton<CFileControl>.Instance.LoadFile(true);
    }

    /// <summary>
    /// Shows the attention popup, but not when the user opted out, when the today flag is set, or
    /// before the explain_start tutorial step is done. The today flag is set before the popup is
    /// built.
    /// </summary>
    public void ShowAttentionPanel()
    {
        COptionControl pOptionControl =
            (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        if (pOptionControl.bShowAttentionPanel == true)
            return;
        if (CSingleton<CGlobalUI>.Instance.bShowAttentionPanelToday == true)
            return;

        CTutorialControl pTutorialControl = (CTutorialControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_TUTORIAL_CONTROL);
        if(pTutorialControl.CheckDoneTutorial(eTutorialEvent.explain_start) == false)
            return;

        CSingleton<CGlobalUI>.Instance.bShowAttentionPanelToday = true;         

        if (GetUI("popup_attention_Panel(Clone)") == null)
        {
            GameObject goPopUp = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_attention_Panel"));
            AddDynamicUI(goPopUp.transform, "Anchor", "");
            AddPopupUI(goPopUp.name);            
        }

        EditButtonLinkScript("Btt_attention_ok", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_attention_ok", "EH_btn_Attention_OK", UIButtonMessage.Trigger.OnClick);                
    }

    private void EH_btn_Attention_OK()
    {
        COptionControl pOptionControl =
            (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        // Saves whether the checkbox was ticked; once true, ShowAttentionPanel stops showing the
        // popup.
        pOptionControl.bShowAttentionPanel = GetUICheckbox("attention_Checkbox");
        CSingleton<CFileControl>.Instance.SaveAccount();

        RemovePopupUI("popup_attention_Panel(Clone)");
    }

    /// <summary>
    /// Called every frame from Update. Shows the migrate prompt only when the attention popup is
    /// absent, the explain_start step is done, migration has not happened and the prompt was not
    /// shown today.
    /// </summary>
    private void ShowCloudMigratePanel()
    {
        if (GetUI("popup_attention_Panel(Clone)") != null)
            return;

        CTutorialControl pTutorialControl = (CTutorialControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_TUTORIAL_CONTROL);
        if (pTutorialControl.CheckDoneTutorial(eTutorialEvent.explain_start) == false)
            return;

        if (CSingleton<CClient>.Instance.pUser.pUserInfo.bCloudMigrate == true)
            return;

        if (CSingleton<CGlobalUI>.Instance.bShowCloudMigratePanelToday == true)
            return;


        CSingleton<CGlobalUI>.Instance.bShowCloudMigratePanelToday = true;

        if (GetUI("popup_CloudMigrate_Panel(Clone)") == null)
        {
            GameObject goPopUp = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_CloudMigrate_Panel"));
            AddDynamicUI(goPopUp.transform, "Anchor", "");
            AddPopupUI(goPopUp.name);
        }

        EditButtonLinkScript("Btt_CloudMigrate_ok", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_CloudMigrate_ok", "EH_btn_CloudMigrate_OK", UIButtonMessage.Trigger.OnClick);
        
        EditButtonLinkScript("Btt_CloudMigrate_cancel", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_CloudMigrate_cancel", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
    }

    /// <summary>
    /// Without a Google Play login the prompt stays open.
    /// </summary>
    public void EH_btn_CloudMigrate_OK()
    {
        if (EH_btn_Login_GooglePlay(e_GoogleLogin.cloudMigrate) == false)
            return;

        RemovePopupUI("popup_CloudMigrate_Panel(Clone)");
        CSingleton<CFileControl>.Instance.CloudMigrate();
    }

    //afer event skin - gold update
    private int m_iEventSkinUpdateQuantity = CDefine.ANTI_CHEAT_I;
    /// <summary>
    /// Same offset storage as iRewardQuantity.
    /// </summary>
    public int iEventSkinUpdateQuantity
    {
        get { return m_iEventSkinUpdateQuantity - CDefine.ANTI_CHEAT_I; }
        set { m_iEventSkinUpdateQuantity = CDefine.ANTI_CHEAT_I + value; }
    }

    /// <summary>
    /// Grants the event gold of 200000. Everything happens only when the event popup is not already
    /// present: the event button is hidden, completion is recorded, the gold is added and the file
    /// is saved.
    /// </summary>
    private void EH_btn_ReceiveEventGold()
    {
        if (GetUI("popup_event_gold(Clone)") == null)
        {
            GameObject goPopUp = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_event_gold"));
            AddDynamicUI(goPopUp.transform, "Anchor", "");

            EditButtonLinkScript("Btt_popup_event_gold", this, UIButtonMessage.Trigger.OnClick);
            EditButtonLinkFunction("Btt_popup_event_gold", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

            iEventSkinUpdateQuantity = 200000;
            CLanguageControl pLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
            EditUILabelText("event_Gold_num", InsertComma(iEventSkinUpdateQuantity.ToString()) + " " + pLanguageControl.GetText(10006050));

            AddPopupUI(goPopUp.name);

            //event update check
            ActiveUI("Btt_event_gold_set", false);
            CSingleton<CClient>.Instance.pUser.pUserInfo.bEventSkinUpdateComplete = true;

            CSingleton<CClient>.Instance.pUser.pUserInfo.iGold += iEventSkinUpdateQuantity;

            CSoundControl pSoundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
            pSoundControl.Play("fx_Get_item");
            CSingleton<CGlobalUI>.Instance.SetMainUI(this);

            CSingleton<CFileControl>.Instance.SaveFile(false, false);
        }
    }

    /// <summary>
    /// Shows the free-ruby icon as ready when the remaining ad time is negative and
    /// bAdPossibleOnTime is set. Otherwise it greys the icon and shows iAdPossibleOnTime as mm:ss,
    /// so 125 s shows 02:05 and 605 s shows 10:05.
    /// </summary>
    public void RefreshAdMovie()
    {
        if (0 > CSingleton<CClient>.Instance.pUser.pUserInfo.GetRemineAdPossibleOnTime() &&
            CSingleton<CClient>.Instance.pUser.pUserInfo.bAdPossibleOnTime == true)
        {
            ActiveUI("new_mark_free_ruby", true);
            SetColor("icon_free_ruby", Color.white);
            ActiveUI("txt_time_free_ruby", false);
        }
        else
        {
            ActiveUI("new_mark_free_ruby", false);
            SetColor("icon_free_ruby", Color.gray);

            string strMin = (CSingleton<CClient>.Instance.pUser.pUserInfo.iAdPossibleOnTime / 60).ToString();
            if (strMin.Length == 1)
                strMin = string.Format("0{0}", strMin);
            string strSec = (CSingleton<CClient>.Instance.pUser.pUserInfo.iAdPossibleOnTime % 60).ToString();
            if (strSec.Length == 1)
                strSec = string.Format("0{0}", strSec);

            ActiveUI("txt_time_free_ruby", true);
            EditUILabelText("txt_time_free_ruby", SbString(strMin, ":", strSec));
        }
    }
        
    /// <summary>
    /// Button handler. data is the clicked object, and the string stored on it with SetUIData names
    /// the item to claim.
    /// </summary>
    private void EH_btn_mem_click(object data)
    {
        //click event
        GameObject goClickTarget = (GameObject)data;

        if (GetUIData(goClickTarget.name, UIButtonMessage.Trigger.OnClick) == null)
            return;

        string strData = (string)GetUIData(goClickTarget.name, UIButtonMessage.Trigger.OnClick);
        ReceiveMemItem(strData);
    }

    /// <summary>
    /// Claims the visible gold, TV or ruby item whose object name equals strData. Returns false
    /// when nothing matches, so a caller can treat the tap as something else. Gold and ruby pay at
    /// once and restart their timers; TV only requests movie permission.
    /// </summary>
    private bool ReceiveMemItem(string strData)
    { 
        //click event
        if (m_goItemGold != null && m_goItemGold.activeInHierarchy == true &&
                m_goItemGold.name == strData)
        {
            //Adbrix event
            IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("clickmem");
            IgaworksUnityPluginAOS.Adbrix.retention("clickmem");
            CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixFirstTimeExperience("clickmem");
            CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixRetention("clickmem");

            // Restarts the gold timer and clears its ready flag.
            CSingleton<CClient>.Instance.pUser.pUserInfo.dtReceivedGoldTime = System.DateTime.Now;
            CSingleton<CClient>.Instance.pUser.pUserInfo.bRemineReceivedGoldTime = false;
            // Gold is rank × 50 × 0.01 × 100, plus 100 when Next(0, 2) returns 0. Rank 10 gives
            // 500 or 600.
            float gold = CSingleton<CClient>.Instance.pUser.pUserInfo.pMainCharacter.btHunterRank * 50 * 0.01f;
            if (CDefine.randSeed.Next(0, 2) == 0)
                gold = gold * 100 + 100;
            else
                gold = gold * 100;
            int iGold = (int)gold;

            CSingleton<CClient>.Instance.pUser.pUserInfo.iGold += iGold;

            CSingleton<CGlobalUI>.Instance.SetMainUI(this);

            CLanguageControl pLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
            CSystemMessageControl pSystemMessageControl = (CSystemMessageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL);
            pSystemMessageControl.Add(E_SYS_MESSAGE.dropitem, 5f, SbString(pLanguageControl.GetText(10006051), 
                " [#y", InsertComma(iGold.ToString()), pLanguageControl.GetText(10006050), "#w]"));

            CSingleton<CFileControl>.Instance.SaveFile(false, false);

            //alarm
            COptionControl pOptionControl =
                (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
            pOptionControl.SetAlarm();

            //animation
            m_goItemGold.SetActive(false);

            CSoundControl pSoundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
            pSoundControl.Play("fx_Get_item");

            Vector3 pos = m_goItemGold.transform.position;
            pos.y = m_goItemGold.transform.parent.position.y;
            // A coin effect is spawned at the item's position at its parent's height and destroyed
            // 0.1 s before its clip ends.
            GameObject coin = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/FX/obj_Coin_02"), pos, Quaternion.identity);
            Animation ani = (Animation)coin.GetComponent(typeof(Animation));
            Destroy(coin, ani.clip.length - 0.1f);

            // Every NPC plays state 31. After 3 s a MemIdle coroutine sets its target to where it
            // stands, so ArrivalDestination idles it and schedules a new walk. The coroutine name
            // is MemIdle plus the list index, matching MemIdle0 to MemIdle2, and stopping it first
            // leaves one timer per unit.
            foreach (CUnit pUnitMob in m_lstMonster)
            {
                pUnitMob.SetAnimState(31, false);
                StopCoroutine(SbString("MemIdle", GetMemListIndex(pUnitMob)));
                StartCoroutine(SbString("MemIdle", GetMemListIndex(pUnitMob)), string.Format("{0}|{1}", pUnitMob.iIndex, 3f));
            }
            // Removes the gold tap popup, whose Gold suffix matches the one given to AddDynamicUI,
            // and the joypad marker.
            RemoveDynamicUI("popup_mem_ui_set(Clone)Gold");
            RemoveDynamicUI("popup_mem_ui_x_set(Clone)");
            return true;
        }
        else if (m_goItemTV != null && m_goItemTV.activeInHierarchy == true &&
                m_goItemTV.name == strData)
        {
            // No reward here; this only requests permission for the movie.
            AndroidManager.Instance.requestCheckPermissionMovie();
            return true;
        }
        else if (m_goItemRuby != null && m_goItemRuby.activeInHierarchy == true &&
                m_goItemRuby.name == strData)
        {
            //Adbrix event
            IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("clickruby");
            IgaworksUnityPluginAOS.Adbrix.retention("clickruby");
            CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixFirstTimeExperience("clickruby");
            CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixRetention("clickruby");

            // Ruby pays a fixed 5 cash and restarts its own timer.
            CSingleton<CClient>.Instance.pUser.pUserInfo.dtAd3PossibleOnTime = System.DateTime.Now;
            CSingleton<CClient>.Instance.pUser.pUserInfo.bAd3PossibleOnTime = false;
            int iCash = 5;

            CSingleton<CClient>.Instance.pUser.pUserInfo.iCash += iCash;

            CSingleton<CGlobalUI>.Instance.SetMainUI(this);

            CLanguageControl pLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
            CSystemMessageControl pSystemMessageControl = (CSystemMessageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL);
            pSystemMessageControl.Add(E_SYS_MESSAGE.dropitem, 5f, SbString(pLanguageControl.GetText(10008567), 
                                        " [#m", InsertComma(iCash.ToString()), pLanguageControl.GetText(10008566), "#w]"));

            CSingleton<CFileControl>.Instance.SaveFile(false, false);

            //alarm
            COptionControl pOptionControl =
                (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
            // Ruby restarts its timer through requestAd3, while gold uses SetAlarm.
            pOptionControl.requestAd3();

            //animation
            m_goItemRuby.SetActive(false);

            CSoundControl pSoundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
            pSoundControl.Play("fx_Get_item");

            Vector3 pos = m_goItemRuby.transform.position;
            pos.y = m_goItemRuby.transform.parent.position.y;

            foreach (CUnit pUnitMob in m_lstMonster)
            {
                pUnitMob.SetAnimState(31, false);
                StopCoroutine(SbString("MemIdle", GetMemListIndex(pUnitMob)));
                StartCoroutine(SbString("MemIdle", GetMemListIndex(pUnitMob)), string.Format("{0}|{1}", pUnitMob.iIndex, 3f));
            }
            RemoveDynamicUI("popup_mem_ui_set(Clone)Ruby");
            RemoveDynamicUI("popup_mem_ui_x_set(Clone)");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Plays a rewarded video through the provider chosen in options. Both providers record the
    /// start time, show a waiting popup and set m_eReview to ad, and payment goes through
    /// MovieSuccess. With no provider, a message is shown instead.
    /// </summary>
    public void GoMovie_Ad()
    {
        COptionControl pOptionControl =
            (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        COptionControl.e_SelectVideoAds eType = pOptionControl.GetSelectVideoAds();
        switch (eType)
        {
            case COptionControl.e_SelectVideoAds.none:
                {
                    CSystemMessageControl pSystemMessageControl =
                        (CSystemMessageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL);
                    CLanguageControl pLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
                    pSystemMessageControl.Add(E_SYS_MESSAGE.getItem, 5f, pLanguageControl.GetText(10000255));
                }
                break;
            case COptionControl.e_SelectVideoAds.unityAds:
                m_bStartMovieAd = true;
                m_dtStartMovieAd = System.DateTime.Now;

                CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
                CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(pLangControl.GetText(10006045), this);
                m_eReview = e_Review.ad;

                Advertisement.Show("rewardedVideoZone", new ShowOptions
                {
                    pause = false,
                    resultCallback = result =>
                    {
                        // Any result other than Failed, including a skipped ad, calls
                        // MovieSuccess(0), which still requires more than 7 s since the start.
                        if (result == ShowResult.Failed)
                        {
                            EH_btn_popup_empty();
                            CSystemMessageControl pSystemMessageControl =
                                (CSystemMessageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL);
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
                m_bStartMovieAd = true;
                m_dtStartMovieAd = System.DateTime.Now;

                CLanguageControl pLangControl2 = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
                CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(pLangControl2.GetText(10006045), this);
                m_eReview = e_Review.ad;

                // The Vungle result comes back through onAdEndedEvent.
                Vungle.playAd(false, string.Empty, 6);
                break;
        }
    }

    /// <summary>
    /// Projects a world point to the screen, then maps it into the UI's virtual resolution with the
    /// origin at the centre. CalPercent of the screen size scales the pixel position, and half the
    /// resolution is subtracted.
    /// </summary>
    void Convert3Dto2D(Vector3 v3Source, ref Vector3 v3Result)
    {
        Camera goCamera = (Camera)m_pMainCamera.GetComponent(typeof(Camera));
        CDefine.v3Temp = goCamera.WorldToScreenPoint(v3Source);
        v3Result.x = CDefine.v2Resolution.x * CDefine.CalPercent(Screen.width, CDefine.v3Temp.x) - CDefine.v2ResolutionHalf.x;
        v3Result.y = CDefine.v2Resolution.y * CDefine.CalPercent(Screen.height, CDefine.v3Temp.y) - CDefine.v2ResolutionHalf.y;
    }
    
    /// <summary>
    /// Per-frame handling of the three NPC items. Keeps each visible item's tap button over it on
    /// screen, shows a joypad marker 60 units below the first visible item (gold, then ruby, then
    /// TV) and claims that item on joystick button 2. Also respawns items whose timers have run out
    /// and handles taps on items or NPCs.
    /// </summary>
    void UpdateReceivedGoldTime()
    {
        if (m_goItemGold != null && m_goItemGold.activeInHierarchy == true)
        {
            Vector3 v3Out = Vector3.zero;
            Convert3Dto2D(m_goItemGold.transform.position, ref v3Out);
            SetLocalPosition("Btt_mem_clickGold", v3Out);
        }
        if (m_goItemRuby != null && m_goItemRuby.activeInHierarchy == true)
        {
            Vector3 v3Out = Vector3.zero;
            Convert3Dto2D(m_goItemRuby.transform.position, ref v3Out);
            SetLocalPosition("Btt_mem_clickRuby", v3Out);
        }
        if (m_goItemTV != null && m_goItemTV.activeInHierarchy == true)
        {
            Vector3 v3Out = Vector3.zero;
            Convert3Dto2D(m_goItemTV.transform.position, ref v3Out);
            SetLocalPosition("Btt_mem_clickTV", v3Out);
        }

        //joypad
        if (CSingletonMono<JoypadManager>.newInstance.GetUseInputJoypadMode() == true)
        {
            if (m_goItemGold != null && m_goItemGold.activeInHierarchy == true)
            {
                if (GetUI("popup_mem_ui_x_set(Clone)") == null)
                {
                    GameObject goPopUp = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_mem_ui_x_set"));
                    AddDynamicUI(goPopUp.transform, "Anchor", "");
                }

                Vector3 v3Out = Vector3.zero;
                Convert3Dto2D(m_goItemGold.transform.position, ref v3Out);
                // Places the marker 60 UI units below the item's projected position.
                v3Out.y -= 60;
                SetLocalPosition("popup_mem_ui_x_set(Clone)", v3Out);
            }
            else if (m_goItemRuby != null && m_goItemRuby.activeInHierarchy == true)
            {
                if (GetUI("popup_mem_ui_x_set(Clone)") == null)
                {
                    GameObject goPopUp = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_mem_ui_x_set"));
                    AddDynamicUI(goPopUp.transform, "Anchor", "");
                }

                Vector3 v3Out = Vector3.zero;
                Convert3Dto2D(m_goItemRuby.transform.position, ref v3Out);
                v3Out.y -= 60;
                SetLocalPosition("popup_mem_ui_x_set(Clone)", v3Out);
            }
            else if (m_goItemTV != null && m_goItemTV.activeInHierarchy == true)
            {
                if (GetUI("popup_mem_ui_x_set(Clone)") == null)
                {
                    GameObject goPopUp = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_mem_ui_x_set"));
                    AddDynamicUI(goPopUp.transform, "Anchor", "");
                }

                Vector3 v3Out = Vector3.zero;
                Convert3Dto2D(m_goItemTV.transform.position, ref v3Out);
                v3Out.y -= 60;
                SetLocalPosition("popup_mem_ui_x_set(Clone)", v3Out);
            }

            // The joypad claims the same first visible item the marker points at.
            if (Input.GetKeyDown("joystick button 2"))
            {
                if (m_goItemGold != null && m_goItemGold.activeInHierarchy == true)
                {
                    ReceiveMemItem("item_goldcoin");
                }
                else if (m_goItemRuby != null && m_goItemRuby.activeInHierarchy == true)
                {
                    ReceiveMemItem("item_ruby");
                }
                else if (m_goItemTV != null && m_goItemTV.activeInHierarchy == true)
                {
                    ReceiveMemItem("item_tv");
                }
            }
        }
        else
            RemoveDynamicUI("popup_mem_ui_x_set(Clone)");
        //joypad

        //time filp
        if (0 > CSingleton<CClient>.Instance.pUser.pUserInfo.GetRemineReceivedGoldTime() &&
            CSingleton<CClient>.Instance.pUser.pUserInfo.bRemineReceivedGoldTime == true &&
            m_goItemGold != null && m_goItemGold.activeInHierarchy == false)
        {
            // Respawn needs a negative remaining time, the ready flag and a hidden item. Showing
            // the item plays a sound, adds a tap popup with the Gold suffix and links its button
            // to EH_btn_mem_click with data item_goldcoin.
            m_goItemGold.SetActive(true);

            CSoundControl pSoundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
            pSoundControl.Play("fx_ui_finditem");

            GameObject goPopUpMem = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_mem_ui_set"));
            AddDynamicUI(goPopUpMem.transform, "Anchor", "Gold");

            EditButtonLinkScript("Btt_mem_clickGold", this, UIButtonMessage.Trigger.OnClick);
            EditButtonLinkFunction("Btt_mem_clickGold", "EH_btn_mem_click", UIButtonMessage.Trigger.OnClick);
            SetUIData("Btt_mem_clickGold", "item_goldcoin", UIButtonMessage.Trigger.OnClick);
        }

        if (0 > CSingleton<CClient>.Instance.pUser.pUserInfo.GetRemineAdPossibleOnTime() &&
            CSingleton<CClient>.Instance.pUser.pUserInfo.bAdPossibleOnTime == true &&
            m_goItemTV != null && m_goItemTV.activeInHierarchy == false)
        {
            COptionControl pOptionControl =
                (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);

            // The TV item only appears when a video provider can be used.
            if (pOptionControl.CanSelectVideoAds() == true)
            {
                m_goItemTV.SetActive(true);

                CSoundControl pSoundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
                pSoundControl.Play("fx_ui_finditem");

                GameObject goPopUpMem = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_mem_ui_set"));
                AddDynamicUI(goPopUpMem.transform, "Anchor", "TV");

                EditButtonLinkScript("Btt_mem_clickTV", this, UIButtonMessage.Trigger.OnClick);
                EditButtonLinkFunction("Btt_mem_clickTV", "EH_btn_mem_click", UIButtonMessage.Trigger.OnClick);
                SetUIData("Btt_mem_clickTV", "item_tv", UIButtonMessage.Trigger.OnClick);
            }
        }

        if (0 > CSingleton<CClient>.Instance.pUser.pUserInfo.GetRemineAd3PossibleOnTime() &&
            CSingleton<CClient>.Instance.pUser.pUserInfo.bAd3PossibleOnTime == true &&
            m_goItemRuby != null && m_goItemRuby.activeInHierarchy == false)
        {
                // Same respawn steps as gold, with the Ruby suffix and data item_ruby.
                m_goItemRuby.SetActive(true);

                CSoundControl pSoundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
                pSoundControl.Play("fx_ui_finditem");

                GameObject goPopUpMem = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_mem_ui_set"));
                AddDynamicUI(goPopUpMem.transform, "Anchor", "Ruby");

                EditButtonLinkScript("Btt_mem_clickRuby", this, UIButtonMessage.Trigger.OnClick);
                EditButtonLinkFunction("Btt_mem_clickRuby", "EH_btn_mem_click", UIButtonMessage.Trigger.OnClick);
                SetUIData("Btt_mem_clickRuby", "item_ruby", UIButtonMessage.Trigger.OnClick);
        }

        // A tap first tries to claim an item by the hit object's name. Otherwise an NPC not in Win
        // whose object name equals the hit object's parent name plays state 32 with sub state 0 or
        // 1, then returns to idle after 1 s. Only one NPC reacts per tap.
        if (CSingleton<CInput>.Instance.GetTouchClick(CInput.e_Touch.screen) == true && RestPopupUI() == false)
        {
            Vector3 v3Input = CSingleton<CInput>.Instance.GetTouchMovePosition(CInput.e_Touch.screen);
            RaycastHit hitInfo;
            Physics.Raycast(m_pMainCamera.GetComponent<Camera>().ScreenPointToRay(v3Input), out hitInfo);
            if (hitInfo.transform != null)
            {
                bool bOutput = ReceiveMemItem(hitInfo.transform.name);
                if (bOutput == false)
                {
                    foreach (CUnit pUnitMem in m_lstMonster)
                    {
                        if (pUnitMem.GetAnimState() != CAnimatorController.e_State.Win &&
                            hitInfo.transform.parent != null && pUnitMem.pVisual.pGameObject.name == hitInfo.transform.parent.name)
                        {
                            pUnitMem.SetAnimState(32, false);
                            pUnitMem.SetAnimSubState(UnityEngine.Random.Range(0, 2));
                            StopCoroutine(SbString("MemIdle", GetMemListIndex(pUnitMem)));
                            StartCoroutine(SbString("MemIdle", GetMemListIndex(pUnitMem)), string.Format("{0}|{1}", pUnitMem.iIndex, 1f));
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pays 3 to 5 cash for a watched video, since Next(3, 6) excludes 6. It pays only when an ad
    /// was started and more than 7000 ms have passed; otherwise it just clears the waiting popup.
    /// iType tags the analytics event: 0 from the Unity Ads callback, 1 from Vungle.
    /// </summary>
    private void MovieSuccess(int iType)
    {
        EH_btn_popup_empty();
        TimeSpan ts = System.DateTime.Now - m_dtStartMovieAd;

        if (m_bStartMovieAd == true && 7000 < ts.TotalMilliseconds)
        {
            m_bStartMovieAd = false;

            //Adbrix event
            IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(string.Format("clickTV_{0}", iType));
            IgaworksUnityPluginAOS.Adbrix.retention(string.Format("clickTV_{0}", iType));
            CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixFirstTimeExperience(string.Format("clickTV_{0}", iType));
            CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixRetention(string.Format("clickTV_{0}", iType));

            // Restarts the video timer; RefreshAdMovie and the respawn check read it.
            CSingleton<CClient>.Instance.pUser.pUserInfo.dtAdPossibleOnTime = System.DateTime.Now;
            CSingleton<CClient>.Instance.pUser.pUserInfo.bAdPossibleOnTime = false;
            int iCash = CDefine.randSeed.Next(3, 6);

            CSingleton<CClient>.Instance.pUser.pUserInfo.iCash += iCash;
            
            CSingleton<CGlobalUI>.Instance.SetMainUI(this);

            CSystemMessageControl pSystemMessageControl =
                (CSystemMessageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL);

            CLanguageControl pLanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
            pSystemMessageControl.Add(E_SYS_MESSAGE.dropitem, 5f, string.Format("{0} [#m{1}{2}#w]", pLanguageControl.GetText(10008567), InsertComma(iCash.ToString()), pLanguageControl.GetText(10008566)));

            CSingleton<CFileControl>.Instance.SaveFile(false, false);

            //alarm
            COptionControl pOptionControl =
                (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
            pOptionControl.requestAd();

            //animation
            m_goItemTV.SetActive(false);

            CSoundControl pSoundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
            pSoundControl.Play("fx_Get_item");

            Vector3 pos = m_goItemTV.transform.position;
            pos.y = m_goItemTV.transform.parent.position.y;

            // Same reaction as the gold claim: state 31, then MemIdle after 3 s.
            foreach (CUnit pUnitMob in m_lstMonster)
            {
                pUnitMob.SetAnimState(31, false);
                StopCoroutine(SbString("MemIdle", GetMemListIndex(pUnitMob)));
                StartCoroutine(SbString("MemIdle", GetMemListIndex(pUnitMob)), string.Format("{0}|{1}", pUnitMob.iIndex, 3f));
            }
            RemoveDynamicUI("popup_mem_ui_set(Clone)TV");
            RemoveDynamicUI("popup_mem_ui_x_set(Clone)");
        }
    }

    /// <summary>
    /// Waits the seconds in field 1 of a string such as 5|3, then sets that NPC's target to its
    /// current position so ArrivalDestination treats it as arrived. MemIdle1 and MemIdle2 are
    /// identical; the three copies give each list slot its own coroutine name for StopCoroutine.
    /// </summary>
    private IEnumerator MemIdle0(string strValue)
    {
        string strSplit = strValue;
        string[] strArray = strSplit.Split(new char[] { '|' });
        yield return new WaitForSeconds(float.Parse(strArray[1]));

        CUnit pUnit = GetMemListIndex(int.Parse(strArray[0]));
        int iListIndex = GetMemListIndex(pUnit);

        // With the target at the current position, the distance is 0, so the next
        // ArrivalDestination call idles the unit and schedules a new walk in 2 to 5 s.
        m_lstMemPos[iListIndex] = pUnit.pVisual.pTransform.position;
    }

    private IEnumerator MemIdle1(string strValue)
    {
        string strSplit = strValue;
        string[] strArray = strSplit.Split(new char[] { '|' });
        yield return new WaitForSeconds(float.Parse(strArray[1]));

        CUnit pUnit = GetMemListIndex(int.Parse(strArray[0]));
        int iListIndex = GetMemListIndex(pUnit);

        m_lstMemPos[iListIndex] = pUnit.pVisual.pTransform.position;
    }

    private IEnumerator MemIdle2(string strValue)
    {
        string strSplit = strValue;
        string[] strArray = strSplit.Split(new char[] { '|' });
        yield return new WaitForSeconds(float.Parse(strArray[1]));

        CUnit pUnit = GetMemListIndex(int.Parse(strArray[0]));
        int iListIndex = GetMemListIndex(pUnit);

        m_lstMemPos[iListIndex] = pUnit.pVisual.pTransform.position;
    }
}
