/*
 * Runs the patch scene's startup sequence and ends by loading the title scene. Update drives a
 * per-frame state machine through logo screens, a chain of device checks, version and patch
 * downloads, and login. The machine's state lives in the shared CState singleton as a current
 * patch state, a next state and a delay time. Each case schedules its successor, and the state
 * advances only once Time.time reaches the delay. Device checks use a try/receive handshake:
 * Update sets the try flag and sends a request, a callback wired in Awake sets the receive flag,
 * and Update moves on. Retry buttons clear the try flag so the request goes out again, and stalled
 * downloads are restarted by a ten-second watchdog.
 */
using UnityEngine;

public class CPatchUI : CUI
{
    /// <summary>
    /// Set when the version download coroutine has been started, so Update starts it only once. It
    /// is cleared on an explicit failure or a stall, so the next frame starts a fresh download.
    /// </summary>
    private bool m_bVersion;
    /// <summary>
    /// Same guard as m_bVersion, for the patch download coroutine run in the fileCheck state.
    /// </summary>
    private bool m_bPatch;

    /// <summary>
    /// Progress value taken at the last watchdog sample. Together with m_strPrevChekFileName it
    /// shows whether the download moved in the last ten seconds.
    /// </summary>
    private float m_fPrevChekProgress;
    /// <summary>
    /// Time of the last watchdog sample. Starting at -10 gives -10 + 10 = 0, which is below
    /// Time.time, so the first check samples at once. Each reset puts it back to -10 for the same
    /// reason.
    /// </summary>
    private float m_fPatchFailCheckTime = -10.0f;

    /// <summary>
    /// File name taken at the last sample. Empty means no sample has been taken yet, which keeps
    /// the first comparison from counting as a stall.
    /// </summary>
    private string m_strPrevChekFileName = string.Empty;

    private void OnDestroy()
    {
        baseOnDestroy();
    }

    // Use this for initialization
    private void Awake()
    {
        // Awake runs before Start and before the first Update, so the controls, platform callbacks
        // and saved account that the state machine reads are all set up here.
        CSingletonMono<ImmersiveModeEnabler>.newInstance.Init();

        //IGAWORKS AOS
        IgaworksUnityPluginAOS.InitPlugin();
        // Starts the analytics and offerwall plugin session and registers its listeners before any
        // later calls in Start use them.
        IgaworksUnityPluginAOS.Common.startApplication();
        IgaworksUnityPluginAOS.Common.setClientRewardEventListener();
        IgaworksUnityPluginAOS.Adpopcorn.setAdpopcornOfferwallEventListener();
        IgaworksUnityPluginAOS.Adpopcorn.setSensorLandscapeEnable(true);
        //PartyTrack
        Partytrack.start(0, "YOUR_PARTYTRACK_APP_KEY");

        m_strThisScene = CDefine.strScenePatch;

        //set state
        CSingleton<CState>.Instance.GameState = CState.GAME_STATE.GAME_STATE_PATCH;

        //ResourceSwitcher
        ResourceSwitcher.Init();

        //init ui
        InitUI();
        // The title and logo sets start hidden, and Start turns the title set back on after a
        // short delay.
        ActiveUI("title_base_set", false);
        ActiveUI("logo_set", false);

        //File load
        CSingleton<CFileControl>.Instance.LoadAccount();

        //language
        CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        // The language and shop data load in coroutines. The defaultLanguage device step in Update
        // does nothing until GetLoadFromFileComplete reports true, so this load must be started
        // here.
        pLangControl.pUI = this;
        StartCoroutine(pLangControl.LoadFromFile());

        //shop
        CShopControl pShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
        pShopControl.pUI = this;
        StartCoroutine(pShopControl.LoadFromFile());

        //sound
        CSoundControl pSoundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
        pSoundControl.pUI = this;

        //option
        COptionControl pOptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        pOptionControl.pUI = this;

        // Applies the stored language at once. onDefaultLanguage may replace it later with the
        // device language.
        pOptionControl.SetLang();

        //event
        AndroidManager.Instance.onDefaultLanguageEvent = onDefaultLanguage;
        // Each platform callback is tied to a handler below. Those handlers set the CState receive
        // flags that let the matching deviceCheck steps in Update advance, or they open retry
        // popups.
        AndroidManager.Instance.onCheckNetworkStatePatchEvent = onCheckNetworkStatePatch;
        AndroidManager.Instance.onCheckVersionEvent = onCheckVersion;
        AndroidManager.Instance.onCheckSignEvent = onCheckSign;
        AndroidManager.Instance.onCheckLVLEvent = onCheckLVL;
        AndroidManager.Instance.onCheckLicenseNaverEvent = onCheckLicenseNaver;
        // The billing result is passed straight through as the receive flag, so a false bReady
        // leaves the initPaymentSystem step waiting.
        BillingManager.Instance.onInitializeEvent = (bool bReady) => CSingleton<CState>.Instance.SetReceiveDeviceCheck(CState.e_deviceCheck.initPaymentSystem, bReady, this);
    }


    // Use this for initialization
    private void Start()
    {
        //IGAWORKS
        IgaworksUnityPluginAOS.Common.startSession();
        // The user id is the device identifier encrypted with the key string "UserID". The license
        // failure logs below send this same value.
        IgaworksUnityPluginAOS.Common.setUserId(CEncryptor.EncryptStringToString(SystemInfo.deviceUniqueIdentifier, "UserID"));

        // Turn Off Screen Time Out.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // 밸런스 조정
        float rate = (float)Screen.height / (float)Screen.width;
        // rate is the height to width ratio. For example, 1280x800 gives 0.625 and takes the first
        // branch, 1280x720 gives 0.5625 and takes the second, and exactly 0.6 (1000x600) leaves
        // the resolution as it is.
        if (rate > 0.6f)
        {
            // Keeps the screen width and derives the height: rateW scales the design width to the
            // screen width, and the same scale is applied to the design height.
            float rateW = Screen.width / CDefine.v2Resolution.x;
            int newHeight = (int)(CDefine.v2Resolution.y * rateW);
            Screen.SetResolution(Screen.width, newHeight, false);
        }
        else if (rate < 0.6f)
        {
            // Mirror of the branch above: keeps the screen height and scales the design width by
            // the height ratio.
            float rateH = Screen.height / CDefine.v2Resolution.y;
            int newWidth = (int)(CDefine.v2Resolution.x * rateH);
            Screen.SetResolution(newWidth, Screen.height, false);
        }

        // The title set fades back in after 0.1 seconds. The status and version labels stay hidden
        // until the version check or login shows them.
        ActiveUI("title_base_set", true, true, 0.1f);
        ActiveUI("txt_state", false, false, 0.1f);
        ActiveUI("txt_Version", false, false, 0.1f);

        // Both bars start empty; only the fileCheck state fills them.
        EditUISpriteFillAmount("progress_bar", 0.0f);
        EditUISpriteFillAmount("progress_bar_total", 0.0f);
    }

    // Update is called once per frame
    private void Update()
    {
        //sound
        CSoundControl pSoundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);
        // The sound control is ticked from here on every frame, whatever the patch state.
        pSoundControl.Update();

        UpdateUI();

        // A pending transition waits until Time.time reaches m_fPatchStateDelayTime. The delay is
        // then zeroed so it cannot hold back a later transition that sets no delay of its own.
        if (CSingleton<CState>.Instance.m_ePatchState != CSingleton<CState>.Instance.m_eNextPatchState)
        {
            if (CSingleton<CState>.Instance.m_fPatchStateDelayTime <= Time.time)
            {
                CSingleton<CState>.Instance.m_ePatchState = CSingleton<CState>.Instance.m_eNextPatchState;

                CSingleton<CState>.Instance.m_fPatchStateDelayTime = 0.0f;
            }
        }

        // A case runs only when no transition is pending, so a state that schedules a delayed
        // successor is not re-entered during the wait. States that keep themselves as next, such
        // as deviceCheck, versionCheck and fileCheck, run on every frame until they set a
        // different next state.
        if (CSingleton<CState>.Instance.m_ePatchState == CSingleton<CState>.Instance.m_eNextPatchState)
        {
            switch (CSingleton<CState>.Instance.m_ePatchState)
            {
                case CState.E_PATCH_STATE.kakaoLogo:
                    {
                        // Shows the logo and schedules it to hide after 2 seconds. The same 2
                        // seconds delay the switch to companyLogo, so both happen together.
                        ActiveUI("kakao_logo", true, true);
                        ActiveUI("kakao_logo", false, false, 2.0f);
                        CSingleton<CState>.Instance.m_eNextPatchState = CState.E_PATCH_STATE.companyLogo;
                        CSingleton<CState>.Instance.m_fPatchStateDelayTime = Time.time + 2.0f;
                    }
                    break;


                case CState.E_PATCH_STATE.companyLogo:
                    {
                        // The total is 0.3 + 1.5 + 0.3 = 2.1 seconds. The fade in starts at 0 and
                        // the fade out at 1.8, and the title set and the switch to termsCheck both
                        // wait the full 2.1 seconds.
                        float fFadeIn = 0.3f;
                        float fHold = 1.5f;
                        float fFadeOut = 0.3f;

                        AddFadeUI("company_logo", 0.0f, fFadeIn, true);
                        AddFadeUI("company_logo", fFadeIn + fHold, fFadeOut, false, true);

                        ActiveUI("title_base_set", true, true, fFadeIn + fHold + fFadeOut);
                        CSingleton<CState>.Instance.m_eNextPatchState = CState.E_PATCH_STATE.termsCheck;
                        CSingleton<CState>.Instance.m_fPatchStateDelayTime = Time.time + fFadeIn + fHold + fFadeOut;

                        pSoundControl.AudioSourceSinglePlay("fx_logo_sound");
                    }
                    break;

                case CState.E_PATCH_STATE.termsCheck:
                    {
                        // No terms screen is shown in this state. A delay equal to the current
                        // Time.time lets deviceCheck begin on the next frame.
                        CSingleton<CState>.Instance.m_eNextPatchState = CState.E_PATCH_STATE.deviceCheck;
                        CSingleton<CState>.Instance.m_fPatchStateDelayTime = Time.time;
                    }
                    break;

                case CState.E_PATCH_STATE.deviceCheck:
                    {
                        // The device steps run in order: defaultLanguage, checkNetworkState,
                        // checkVersion, initPaymentSystem, checkSign, then checkLVL. In each step
                        // the try branch sends one request, and later frames poll the receive flag
                        // until the callback sets it.
                        switch (CSingleton<CState>.Instance.GetDeviceCheck())
                        {
				            case CState.e_deviceCheck.defaultLanguage:                                
					            {
                                    CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

					                // Nothing happens in this step until the language file has
					                // loaded.
					                if (pLangControl.GetLoadFromFileComplete() == true)
                                    {
                                        if (CSingleton<CState>.Instance.GetTryDeviceCheck(CState.e_deviceCheck.defaultLanguage) == false)
		                                {
			                                CSingleton<CState>.Instance.SetTryDeviceCheck(CState.e_deviceCheck.defaultLanguage, true, this);

                                            COptionControl pOptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);

                                            // When a default language has already been applied,
                                            // the platform request is skipped and the step marks
                                            // itself received.
                                            if (pOptionControl.bDefaultLanguage == false)
                                            {
                                                AndroidManager.Instance.requestDefaultLanguage();
                                            }
                                            else
                                            {
                                                CSingleton<CState>.Instance.SetReceiveDeviceCheck(CState.e_deviceCheck.defaultLanguage, true, this);
                                            }
		                                }
		                                else
		                                {
			                                if (CSingleton<CState>.Instance.GetReceiveDeviceCheck(CState.e_deviceCheck.defaultLanguage) == true)
			                                {
				                                CSingleton<CState>.Instance.SetDeviceCheck(CState.e_deviceCheck.checkNetworkState);
			                                }
		                                }
                                    }
					            }
					            break;

                            case CState.e_deviceCheck.checkNetworkState:
                                if (CSingleton<CState>.Instance.GetTryDeviceCheck(CState.e_deviceCheck.checkNetworkState) == false)
                                {
                                    CSingleton<CState>.Instance.SetTryDeviceCheck(CState.e_deviceCheck.checkNetworkState, true, this);

                                    // The reply arrives in onCheckNetworkStatePatch, which either
                                    // marks this step received or shows a retry popup that re-arms
                                    // the try flag.
                                    AndroidManager.Instance.requestCheckNetworkState("Patch");
                                }
                                else
                                {
                                    if (CSingleton<CState>.Instance.GetReceiveDeviceCheck(CState.e_deviceCheck.checkNetworkState) == true)
                                    {
                                        CSingleton<CState>.Instance.SetDeviceCheck(CState.e_deviceCheck.checkVersion);
                                    }
                                }
                                break;

                            case CState.e_deviceCheck.checkVersion:
                                if (CSingleton<CState>.Instance.GetTryDeviceCheck(CState.e_deviceCheck.checkVersion) == false)
                                {
                                    CSingleton<CState>.Instance.SetTryDeviceCheck(CState.e_deviceCheck.checkVersion, true, this);

                                    // onCheckVersion stores the package, version name, version
                                    // code and address in ResourceSwitcher before setting the
                                    // receive flag, so the version label below can read them.
                                    AndroidManager.Instance.requestCheckVersion();
                                }
                                else
                                {
                                    if (CSingleton<CState>.Instance.GetReceiveDeviceCheck(CState.e_deviceCheck.checkVersion) == true)
                                    {
                                        ActiveUI("txt_Version", true, true);
                                        EditUILabelText("txt_Version", SbString("Ver. ", ResourceSwitcher.GetCurrentVersionName()));

                                        CSingleton<CState>.Instance.SetDeviceCheck(CState.e_deviceCheck.initPaymentSystem);
                                    }
                                }
                                break;

                            case CState.e_deviceCheck.initPaymentSystem:
                                if (CSingleton<CState>.Instance.GetTryDeviceCheck(CState.e_deviceCheck.initPaymentSystem) == false)
                                {
                                    CSingleton<CState>.Instance.SetTryDeviceCheck(CState.e_deviceCheck.initPaymentSystem, true, this);

                                    // The answer comes through the onInitializeEvent lambda set in
                                    // Awake.
                                    BillingManager.Instance.Initialize();
                                }
                                else
                                {
                                    if (CSingleton<CState>.Instance.GetReceiveDeviceCheck(CState.e_deviceCheck.initPaymentSystem) == true)
                                    {
                                        CSingleton<CState>.Instance.SetDeviceCheck(CState.e_deviceCheck.checkSign);
                                    }
                                }
                                break;

                            case CState.e_deviceCheck.checkSign:
                                if (CSingleton<CState>.Instance.GetTryDeviceCheck(CState.e_deviceCheck.checkSign) == false)
                                {
                                    CSingleton<CState>.Instance.SetTryDeviceCheck(CState.e_deviceCheck.checkSign, true, this);

                                    // onCheckSign sets the receive flag only when the signature
                                    // matches; otherwise it opens the disconnection popup, and
                                    // this step keeps waiting.
                                    AndroidManager.Instance.requestCheckSign();
                                }
                                else
                                {
                                    if (CSingleton<CState>.Instance.GetReceiveDeviceCheck(CState.e_deviceCheck.checkSign) == true)
                                    {
                                        CSingleton<CState>.Instance.SetDeviceCheck(CState.e_deviceCheck.checkLVL);
                                    }
                                }
                                break;

                            case CState.e_deviceCheck.checkLVL:
                                if (CSingleton<CState>.Instance.GetTryDeviceCheck(CState.e_deviceCheck.checkLVL) == false)
                                {
                                    CSingleton<CState>.Instance.SetTryDeviceCheck(CState.e_deviceCheck.checkLVL, true, this);

                                    // This step sends no platform request and marks itself
                                    // received in the same frame it is tried, so it passes on the
                                    // next deviceCheck frame. onCheckLVL and onCheckLicenseNaver
                                    // also write this same flag.
                                    CSingleton<CState>.Instance.SetReceiveDeviceCheck(CState.e_deviceCheck.checkLVL, true, this);
                                }
                                else
                                {
                                    if (CSingleton<CState>.Instance.GetReceiveDeviceCheck(CState.e_deviceCheck.checkLVL) == true)
                                    {
                                        // ClearDeviceCheck resets the sub-step state before
                                        // leaving. The zero delay lets versionCheck start on the
                                        // next frame.
                                        CSingleton<CState>.Instance.ClearDeviceCheck(this);
                                        CSingleton<CState>.Instance.m_eNextPatchState = CState.E_PATCH_STATE.versionCheck;
                                        CSingleton<CState>.Instance.m_fPatchStateDelayTime = 0.0f;
                                    }
                                }
                                break;
                        }                        
                    }
                    break;

                case CState.E_PATCH_STATE.versionCheck:
                    {
                        // Only asset bundle mode downloads anything. Every other mode marks the
                        // version step complete at once in the else branch.
                        if (ResourceSwitcher.eResourceMode == ResourceSwitcher.eMode.eAssetbundle)
                        {
                            CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
                            // The empty popup is set again on every frame this state runs.
                            // EH_btn_popup_empty closes it once the version is complete.
                            CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(pLangControl.GetText(10006045), this);

                            // The download waits until the client's default settings have loaded.
                            if (CSingleton<CClient>.Instance.IsLoadDefaultSettingComplete() == true)
                            {
                                if (m_bVersion == false)
                                {
                                    m_bVersion = true;
                                    StartCoroutine(ResourceSwitcher.DownLoadVersionPathXML());
                                }

                                if (ResourceSwitcher.bVersionComplete == false)
                                {
                                    // An explicit failure resets everything right away. The -10
                                    // makes the stall check below take a new sample on this same
                                    // frame.
                                    if (ResourceSwitcher.bVersionFailed == true)
                                    {
                                        ResourceSwitcher.bVersionFailed = false;

                                        // StopAllCoroutines stops every coroutine this component
                                        // started, not only the download. Clearing m_bVersion
                                        // makes the next frame start the download again.
                                        StopAllCoroutines();

                                        m_bVersion = false;
                                        ResourceSwitcher.bVersionComplete = false;

                                        m_fPatchFailCheckTime = -10.0f;
                                        m_fPrevChekProgress = 0.0f;
                                        m_strPrevChekFileName = string.Empty;
                                    }

                                    // The watchdog samples at most once every ten seconds. For
                                    // example, a sample of 0.4 on file "a" taken at Time.time 100
                                    // is compared again only after 110.
                                    if (m_fPatchFailCheckTime + 10.0f < Time.time)
                                    {
                                        m_fPatchFailCheckTime = Time.time;

                                        // A stall means the file name is the same and non-empty
                                        // and the progress is exactly the same as ten seconds ago.
                                        // The download is then stopped and, with m_bVersion
                                        // cleared, restarted on the next frame.
                                        if (m_strPrevChekFileName != string.Empty &&
                                            m_fPrevChekProgress == ResourceSwitcher.fChekProgress &&
                                            m_strPrevChekFileName == ResourceSwitcher.strChekFileName)
                                        {
                                            StopAllCoroutines();

                                            m_bVersion = false;
                                            ResourceSwitcher.bVersionComplete = false;

                                            m_fPrevChekProgress = 0.0f;
                                            m_strPrevChekFileName = string.Empty;
                                        }
                                        else
                                        {
                                            // The download moved, so this sample becomes the
                                            // baseline for the next comparison.
                                            m_fPrevChekProgress = ResourceSwitcher.fChekProgress;
                                            m_strPrevChekFileName = ResourceSwitcher.strChekFileName;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Other resource modes have nothing to download, so the flags are
                            // forced to complete and the block below moves straight on.
                            m_bVersion = true;
                            ResourceSwitcher.bVersionComplete = true;
                        }

                        if (ResourceSwitcher.bVersionComplete == true)
                        {
                            // The label is rewritten because the version download may have changed
                            // the current version name.
                            EditUILabelText("txt_Version", SbString("Ver. ", ResourceSwitcher.GetCurrentVersionName()));

                            CSingleton<CState>.Instance.m_eNextPatchState = CState.E_PATCH_STATE.fileCheck;
                            CSingleton<CState>.Instance.m_fPatchStateDelayTime = 0.0f;

                            // Resets the watchdog so the fileCheck download starts with a clean
                            // baseline.
                            m_fPatchFailCheckTime = -10.0f;
                            m_fPrevChekProgress = 0.0f;
                            m_strPrevChekFileName = string.Empty;

                            if (ResourceSwitcher.eResourceMode == ResourceSwitcher.eMode.eAssetbundle)
                            {
                                ActiveUI("progress_bar_set", true, true);
                            }

                            EditUILabelText("txt_loading", ResourceSwitcher.strProgress);

                            EH_btn_popup_empty();
                        }
                    }
                    break;

                case CState.E_PATCH_STATE.fileCheck:
                    {
                        // The patch download is handled the same way as the version download,
                        // using DownloadPatch, m_bPatch, bDownloadComplete and bPatchFailed.
                        if (ResourceSwitcher.eResourceMode == ResourceSwitcher.eMode.eAssetbundle)
                        {
                            CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
                            CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(pLangControl.GetText(10006045), this);

                            if (CSingleton<CClient>.Instance.IsLoadDefaultSettingComplete() == true)
                            {
                                if (m_bPatch == false)
                                {
                                    m_bPatch = true;
                                    StartCoroutine(ResourceSwitcher.DownloadPatch());
                                }

                                if (ResourceSwitcher.bDownloadComplete == false)
                                {
                                    if (ResourceSwitcher.bPatchFailed == true)
                                    {
                                        ResourceSwitcher.bPatchFailed = false;

                                        StopAllCoroutines();

                                        m_bPatch = false;
                                        ResourceSwitcher.bDownloadComplete = false;

                                        m_fPatchFailCheckTime = -10.0f;
                                        m_fPrevChekProgress = 0.0f;
                                        m_strPrevChekFileName = string.Empty;
                                    }

                                    if (m_fPatchFailCheckTime + 10.0f < Time.time)
                                    {
                                        m_fPatchFailCheckTime = Time.time;

                                        if (m_strPrevChekFileName != string.Empty &&
                                            m_fPrevChekProgress == ResourceSwitcher.fChekProgress &&
                                            m_strPrevChekFileName == ResourceSwitcher.strChekFileName)
                                        {
                                            StopAllCoroutines();

                                            m_bPatch = false;
                                            ResourceSwitcher.bDownloadComplete = false;

                                            m_fPrevChekProgress = 0.0f;
                                            m_strPrevChekFileName = string.Empty;
                                        }
                                        else
                                        {
                                            m_fPrevChekProgress = ResourceSwitcher.fChekProgress;
                                            m_strPrevChekFileName = ResourceSwitcher.strChekFileName;
                                        }
                                    }
                                }

                                // The two bars and the loading text show ResourceSwitcher's
                                // progress values on every frame while the download runs.
                                EditUISpriteFillAmount("progress_bar", ResourceSwitcher.fChekProgress);
                                EditUISpriteFillAmount("progress_bar_total", ResourceSwitcher.fChekTotalProgress);
                                EditUILabelText("txt_loading", ResourceSwitcher.strProgress);
                            }
                        }
                        else
                        {
                            m_bPatch = true;
                            ResourceSwitcher.bDownloadComplete = true;
                        }

                        if (ResourceSwitcher.bDownloadComplete == true)
                        {
                            if (ResourceSwitcher.eResourceMode == ResourceSwitcher.eMode.eAssetbundle)
                            {
                                // Hides the progress bar set shown when the version check
                                // completed in asset bundle mode.
                                ActiveUI("progress_bar_set", false, true);
                            }

                            // The zero delay lets the login state start on the next frame.
                            CSingleton<CState>.Instance.m_eNextPatchState = CState.E_PATCH_STATE.kakao;
                            CSingleton<CState>.Instance.m_fPatchStateDelayTime = 0.0f;

                            m_fPatchFailCheckTime = -10.0f;
                            m_fPrevChekProgress = 0.0f;
                            m_strPrevChekFileName = string.Empty;

                            EH_btn_popup_empty();
                        }
                    }
                    break;

                case CState.E_PATCH_STATE.kakao:
                    {
                        CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
                        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(pLangControl.GetText(10006045), this);

                        // Only the goole login type starts the Google Play login. Every other type
                        // goes straight on to loading the title scene.
                        switch(CSingleton<CFileControl>.Instance.eLoginType)
                        {
                            case CFileControl.e_LoginType.goole:
                                EH_btn_Login_GooglePlay(e_GoogleLogin.patch); break;
                        }//switch

                        // The title scene load starts in this same frame, right after any Google
                        // Play login call.
                        onFriendsComplete();

                        // max has no case in this switch, so once this transition happens Update
                        // runs no further patch state.
                        CSingleton<CState>.Instance.m_eNextPatchState = CState.E_PATCH_STATE.max;
                    }
                    break;
            }
        }

        //back button
        if (Input.GetKeyDown(KeyCode.Escape) == true)
        {
            // Escape is ignored during the first logo state, because the check relies on the enum
            // order. Later, an open process that handles Escape takes priority over the quit
            // popup.
            if (CSingleton<CState>.Instance.m_ePatchState > CState.E_PATCH_STATE.kakaoLogo)
            {
                if (ExistProcessEscape() == false)
                {
                    OpenQuitPopup();
                }
            }
        }
    }

    private void InitLogin()
    {
        // Closes any open empty popup and hides the status label.
        EH_btn_popup_empty();

        ActiveUI("txt_state", false, true);
    }

    private void EH_btn_Login_Guest()
    {
        CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        // The popup handlers are named by string: OK calls Login_Guest_OK and No calls
        // RemovePopupUI on this component.
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(pLangControl.GetText(10006030), null, "Login_Guest_OK", "RemovePopupUI", this, this, this);
    }

    private void Login_Guest_OK()
    {
        // The popup is removed by its instantiated clone name. The guest login type is then saved
        // before the title scene load starts.
        RemovePopupUI("popup_set_ok_no(Clone)");

        CSingleton<CFileControl>.Instance.eLoginType = CFileControl.e_LoginType.guest;
        CSingleton<CFileControl>.Instance.SaveAccount();

        onFriendsComplete();
    }

    private void EH_btn_AccountOK()
    {
        bool bRight = true;

        COptionControl pOptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);

        // Both the terms and the users checkboxes must be checked. Accepting moves on to
        // versionCheck, and any other combination reopens the terms popup.
        if (GetUICheckbox("terms_Checkbox") == bRight && GetUICheckbox("users_Checkbox") == bRight)
        {
            pOptionControl.bAccountTerm = true;

            ActiveUI("term_Panel", false, true);

            // Only the next state is set, so the transition uses whatever delay time is already
            // stored in CState.
            CSingleton<CState>.Instance.m_eNextPatchState = CState.E_PATCH_STATE.versionCheck;
        }
        else
        {
            pOptionControl.bAccountTerm = false;

            OpenTermPopup();
        }

        // The option state is saved whether or not the terms were accepted.
        CSingleton<CFileControl>.Instance.SaveFile(false, false);
    }

    private void EH_btn_AccountCancel()
    {
        OpenQuitPopup();
    }

    private void onFriendsComplete()
    {
        // Shows the status label and an empty popup while the title scene loads with no delay.
        ActiveUI("txt_state", true, true);

        CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetEmpty(pLangControl.GetText(10006045), this);

        StartCoroutine(LoadScene(CDefine.strSceneTitle, 0.0f));
    }

    private void OpenTermPopup()
    {
        ActiveUI("popup_term_Panel", true, true);

        // Binds the OK button's click to this component, then to CloseTermPopup by name.
        EditButtonLinkScript("Btt_term_ok", this, UIButtonMessage.Trigger.OnClick, 0);
        EditButtonLinkFunction("Btt_term_ok", "CloseTermPopup", UIButtonMessage.Trigger.OnClick, 0);
    }

    private void CloseTermPopup()
    {
        ActiveUI("popup_term_Panel", false, true);
    }

    private void onDefaultLanguage(string strCode)
    {
        CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

        COptionControl pOptionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        // Maps the platform's language code to the language enum and applies it through the option
        // control.
        pOptionControl.eLang = pLangControl.GetLanguageCode(strCode);
        pOptionControl.pUI = this;
        pOptionControl.SetLang();
        // While this flag stays true, the defaultLanguage step skips the platform request and
        // marks itself received.
        pOptionControl.bDefaultLanguage = true;

        CSingleton<CState>.Instance.SetReceiveDeviceCheck(CState.e_deviceCheck.defaultLanguage, true,  this);
    }

    private void onCheckNetworkStatePatch(string strResult)
    {
        // Closes any open empty popup before showing either result.
        EH_btn_popup_empty();

        // An empty result or one containing "TYPE_NONE" counts as no network. The OK button calls
        // EH_btn_TrycheckNetworkStatePatch.
        if (string.IsNullOrEmpty(strResult) || strResult.Contains("TYPE_NONE"))
        {
            CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(pLangControl.GetText(10006028), null, "EH_btn_TrycheckNetworkStatePatch", this);
        }
        else
        {
            CSingleton<CState>.Instance.SetReceiveDeviceCheck(CState.e_deviceCheck.checkNetworkState, true, this);
        }
    }

    private void EH_btn_TrycheckNetworkStatePatch()
    {
        // Closing the popup and clearing the try flag makes the checkNetworkState step send its
        // request again on the next frame.
        EH_btn_popup_set_ok_OK();

        CSingleton<CState>.Instance.SetTryDeviceCheck(CState.e_deviceCheck.checkNetworkState, false, this);
    }

    private void onCheckVersion(string strVersion)
    {
        if (string.IsNullOrEmpty(strVersion))
        {
            CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
            CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(pLangControl.GetText(10006028), null, "EH_btn_TrycheckVersion", this);
        }
        else
        {
            // The reply must hold exactly four '|' fields: package name, version name, version
            // code and address. For example, "p|1.0|10|h" splits into 4 fields and is accepted. A
            // reply with 3 fields, or an address that itself contains '|', gives a different count
            // and opens the retry popup.
            string[] strVersionArray = strVersion.Split('|');

            if (strVersionArray != null && strVersionArray.Length == 4)
            {
                ResourceSwitcher.SetPackageName(strVersionArray[0]);
                ResourceSwitcher.SetCurrentVersionName(strVersionArray[1]);
                ResourceSwitcher.SetCurrentVersionCode(strVersionArray[2]);
                ResourceSwitcher.SetAddress(strVersionArray[3]);

                CSingleton<CState>.Instance.SetReceiveDeviceCheck(CState.e_deviceCheck.checkVersion, true, this);
            }
            else
            {
                CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
                CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(pLangControl.GetText(10006028), null, "EH_btn_TrycheckVersion", this);
            }
        }
    }

    private void EH_btn_TrycheckVersion()
    {
        // Re-arms the checkVersion step so the next frame asks the platform again.
        EH_btn_popup_set_ok_OK();

        CSingleton<CState>.Instance.SetTryDeviceCheck(CState.e_deviceCheck.checkVersion, false, this);
    }

    private void onCheckSign(string strSign)
    {
        // The received signature is encrypted with the key string "sign" and compared with a
        // stored constant. A mismatch sends an error retention event through both ad plugins and
        // opens the disconnection popup without setting the receive flag.
        if (CEncryptor.EncryptStringToString(strSign, "sign") != "WcxWEu9f/PFuMzb5ivJ+qzPVAhIXV7FgR8ZmL7FA/LBQFgH68UEhiJOl9i5wawQ3Iad+cEdCdrDTMLl1EDcVjg==")
        {
          IgaworksUnityPluginAOS.Adbrix.retention("error_onCheckSign");
          CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixRetention("error_onCheckSign");
            
            StartCoroutine(PopupDissconnectionApp(0.0f));
        }
        else
        {
            CSingleton<CState>.Instance.SetReceiveDeviceCheck(CState.e_deviceCheck.checkSign, true, this);
        }
    }

    private void onCheckLVL(string strResult)
    {
        EH_btn_popup_empty();

        // An empty result, or one containing "dontAllow" or "applicationError", counts as a
        // failure.
        if (string.IsNullOrEmpty(strResult) || strResult.Contains("dontAllow") || strResult.Contains("applicationError"))
        {
            // A failing result that contains "291" gets a retry popup. Every other failure sends
            // an error event and opens the PopupCheckLVLApp popup.
            if (!string.IsNullOrEmpty(strResult) && strResult.Contains("291"))
            {
                CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
                CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(pLangControl.GetText(10006028), null, "EH_btn_TryCheckLVL", this);
            }
            else
            {
              IgaworksUnityPluginAOS.Adbrix.retention("error_onCheckLVL");
              CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixRetention("error_onCheckLVL");

                StartCoroutine(PopupCheckLVLApp(0.0f));
            }

            // Every failure, retryable or not, is posted as a form holding the encrypted device
            // id, the raw result, the platform name and the app identifier.
            WWWForm form = new WWWForm();

            form.AddField("user", CEncryptor.EncryptStringToString(SystemInfo.deviceUniqueIdentifier, "UserID"));
            form.AddField("result", strResult);
            form.AddField("platform", Application.platform.ToString());
            form.AddField("identifier", "com.calmetro.demonghunter");

            WWW www = new WWW("http://203.0.113.10/log/lvl.php", form);
        }
        else
        {
            // Success sets the same checkLVL receive flag that the deviceCheck step polls.
            CSingleton<CState>.Instance.SetReceiveDeviceCheck(CState.e_deviceCheck.checkLVL, true, this);
        }
    }

    private void EH_btn_TryCheckLVL()
    {
        // Closing the popup and clearing the checkLVL try flag makes that step run its try branch
        // again on the next deviceCheck frame.
        EH_btn_popup_set_ok_OK();

        CSingleton<CState>.Instance.SetTryDeviceCheck(CState.e_deviceCheck.checkLVL, false, this);
    }


    private void onCheckLicenseNaver(string strResult)
    {
        EH_btn_popup_empty();

        // This works like onCheckLVL, but failure means an empty result or one containing
        // "default" or "RETRY", and only "RETRY" is offered a retry.
        if (string.IsNullOrEmpty(strResult) || strResult.Contains("default") || strResult.Contains("RETRY"))
        {
            if (!string.IsNullOrEmpty(strResult) && strResult.Contains("RETRY"))
            {
                // The message is a fixed string rather than a text looked up through the language
                // control.
                CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk("설치 파일 인증에 실패 했습니다.\n다시 시도해 주세요.", null, "EH_btn_TryCheckLVL_NAVER", this);
            }
            else
            {
              IgaworksUnityPluginAOS.Adbrix.retention("error_onCheckLicenseNaver");
              CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixRetention("error_onCheckLicenseNaver");

                StartCoroutine(PopupCheckLVLApp(0.0f));
            }

            WWWForm form = new WWWForm();

            form.AddField("user", CEncryptor.EncryptStringToString(SystemInfo.deviceUniqueIdentifier, "UserID"));
            form.AddField("result", strResult);
            form.AddField("platform", Application.platform.ToString());
            // The form has the same fields as in onCheckLVL, with a different app identifier.
            form.AddField("identifier", "com.calmetro.demonghunter_naver");

            WWW www = new WWW("http://203.0.113.10/log/lvl.php", form);
        }
        else
        {
            // This handler also reports to the checkLVL step, not to a separate device step.
            CSingleton<CState>.Instance.SetReceiveDeviceCheck(CState.e_deviceCheck.checkLVL, true, this);
        }
    }

    private void EH_btn_TryCheckLVL_NAVER()
    {
        EH_btn_popup_set_ok_OK();

        // Re-arms the checkLVL step in the same way as EH_btn_TryCheckLVL.
        CSingleton<CState>.Instance.SetTryDeviceCheck(CState.e_deviceCheck.checkLVL, false, this);
    }
}
