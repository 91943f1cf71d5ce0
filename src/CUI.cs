/*
 * A MonoBehaviour base for scene UI. InitUI walks every component under m_goUIRoot and files each
 * one by GameObject name into type-specific dictionaries, so later code can find widgets, sounds,
 * buttons and animations by name. It also records original info and depth, hooks the Android
 * manager callbacks and loads the chat window. Init3DUI does the same general indexing for
 * m_go3DUIRoot. Child UIs are created on demand per EChildID and handed a back-reference through
 * SetUI. baseOnDestroy empties the containers and then nulls most of them, so nothing may use
 * these lookups after it runs; it then unloads assets and, when the scene differs from the
 * previous one, sends exit events and shuts the client down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Security;
using ICSharpCode.SharpZipLib.Zip;

/// <summary> 이 스크립트는 UI의 기본이 되는 스크립트입니다. </summary>
public partial class CUI : MonoBehaviour
{
    // 공용변수
    protected AsyncOperation async;

    // 기본물
    private float m_fOnCheckTimeStartTime;
    private int m_iOnCheckTimeProcessTime;
    private int m_iOnCheckTimeSystemTime;
    private long m_lOnCheckTimeStartProcessTick;    // 출력시간
    private long m_lOnCheckTimeStartSystemTick;     // 시스템시간

    /// <summary>
    /// Root of the 2D UI hierarchy; if it is null, InitUI returns before indexing anything or
    /// wiring any callbacks.
    /// </summary>
    public GameObject m_goUIRoot;
    /// <summary>
    /// Root of the 3D UI hierarchy, scanned only by Init3DUI, which does nothing when it is null.
    /// </summary>
    public GameObject m_go3DUIRoot;

    private string m_strChatText = string.Empty;
    /// <summary>
    /// Static, so this value is shared by every CUI instance rather than kept per scene.
    /// </summary>
    private static float m_fChatTextTime = 0;

    /// <summary>
    /// Keyed by GameObject name, so there is one entry per name. A Transform entry is replaced by a
    /// later non-Transform component with the same name; otherwise the first component found keeps
    /// the slot.
    /// </summary>
    protected Dictionary<string, UnityEngine.Component> m_dicUI = new Dictionary<string, UnityEngine.Component>();            
    protected Component m_pComponent;
    /// <summary>
    /// Holds at most one child UI per ID; AddChildUI writes entries and DestroyChildUI removes
    /// them.
    /// </summary>
    protected Dictionary<CChildUI.EChildID, CChildUI> m_dicChildUI = new Dictionary<CChildUI.EChildID, CChildUI>();            

    // 자주 사용되는 것
    private Dictionary<string, AudioSource> m_dicAudioSource = new Dictionary<string, AudioSource>();                     
    protected AudioSource m_pAudioSource;

    private Dictionary<string, UIButton> m_dicUIButton = new Dictionary<string, UIButton>();            
    protected UIButton m_pUIButton;

    private Dictionary<string, UIJoystick> m_dicUIJoystick = new Dictionary<string, UIJoystick>();            
    protected UIJoystick m_pUIJoystick;

    private Dictionary<string, UIDraggablePanel> m_dicUIDraggablePanel = new Dictionary<string, UIDraggablePanel>();            
    protected UIDraggablePanel m_pUIDraggablePanel;

    /// <summary>
    /// Two levels: GameObject name, then trigger, so one object can expose several UIButtonMessage
    /// components, at most one per trigger.
    /// </summary>
    private Dictionary<string, Dictionary<UIButtonMessage.Trigger, UIButtonMessage>> m_dicUIButtonMessage = new Dictionary<string, Dictionary<UIButtonMessage.Trigger, UIButtonMessage>>();            
    protected UIButtonMessage m_pUIButtonMessage;

    private Dictionary<string, UnityEngine.Animation> m_dicAnimation = new Dictionary<string, UnityEngine.Animation>();            
    protected Animation m_pAnimation;

    private int m_iFadeCount = 0;
    private int m_iImpactCount = 0;
    private int m_iMovingCount = 0;
    private int m_iRotatingCount = 0;
    private List<CAnimationUI> m_lstPlayingAnimation = new List<CAnimationUI>();
    /// <summary>
    /// Like the other effect dictionaries, this is emptied by ClearUIEffect and then set to null in
    /// baseOnDestroy.
    /// </summary>
    private Dictionary<string, CFadeUI> m_dicFadeUI = new Dictionary<string, CFadeUI>();
    private List<string> m_lstDeleteFadeUI = new List<string>();
    private Dictionary<string, CImpactUI> m_dicImpactUI = new Dictionary<string, CImpactUI>();
    private List<string> m_lstDeleteImpactUI = new List<string>();
    private Dictionary<string, CMovingUI> m_dicMovingUI = new Dictionary<string, CMovingUI>();
    private List<string> m_lstDeleteMovingUI = new List<string>();
    private Dictionary<string, CRotatingUI> m_dicRotatingUI = new Dictionary<string, CRotatingUI>();
    private List<string> m_lstDeleteRotatingUI = new List<string>();

    private Dictionary<string, CUISpriteFillAmount> m_dicUISpriteFillAmount = new Dictionary<string, CUISpriteFillAmount>();
    private List<string> m_lstDeleteUISpriteFillAmount = new List<string>();

    private Dictionary<string, CEditUILabelTextNumber> m_dicEditUILabelTextNumber = new Dictionary<string, CEditUILabelTextNumber>();
    private List<string> m_lstDeleteEditUILabelTextNumber = new List<string>();

    private Dictionary<string, CActiveUI> m_dicActiveUI = new Dictionary<string, CActiveUI>();
    private List<string> m_lstDeleteActiveUI = new List<string>();

    private Dictionary<string, float> m_dicAllActiveUI = new Dictionary<string, float>();
    private string m_strInputScene = string.Empty;

    private e_GoogleLogin m_eGoogleLogin;

    // 텍스쳐는 모든 UI가 종료될 때 지워준다.
    private Dictionary<string, Texture2D> m_dicTexture2D = new Dictionary<string, Texture2D>();

    // UI의 원본 정보를 담고 있는 Dictionary
    private Dictionary<string, COriginalUIInfo> m_dicOriginalUIInfo = new Dictionary<string, COriginalUIInfo>();

    // 팝업 UI 리스트
    private List<cPopupUI> m_lstPopupUI = new List<cPopupUI>();

    // 스크린샷 팝업 체크
    private bool m_bPopupScreenShot = false;

    /// <summary>
    /// InitUI copies this into CGlobalUI, and baseOnDestroy compares it with CGlobalUI.strPrevScene
    /// to decide whether the app session is ending.
    /// </summary>
    protected string m_strThisScene = string.Empty;

    // string builder
    StringBuilder sb = new StringBuilder();



    /////////////////////////////////////////////////////////////////////////////////////////
    ////////////////////////////////// Public function /////////////////////////////////////
    ///////////////////////////////////////////////////////////////////////////////////////


    public CChildUI GetChildUI(CChildUI.EChildID eChildID)
    {
        // Returns null both when the dictionary is gone and when no child was added for the ID.
        if (m_dicChildUI == null) { return null; }
        if (m_dicChildUI.ContainsKey(eChildID))
        {
            return m_dicChildUI[eChildID];
        }
        return null;
    }
    public void AddChildUI(CChildUI.EChildID eChildID)
    {
        // Each case builds a new GameObject named after the component type and attaches that
        // component. Adding an ID that already exists replaces the stored entry.
        switch (eChildID)
        {
            case CChildUI.EChildID.selectMission: m_dicChildUI[eChildID] = new GameObject(typeof(CChildSelectMissionUI).Name).AddComponent(typeof(CChildSelectMissionUI)) as CChildSelectMissionUI; break;
            case CChildUI.EChildID.option: m_dicChildUI[eChildID] = new GameObject(typeof(CChildOptionUI).Name).AddComponent(typeof(CChildOptionUI)) as CChildOptionUI; break;
            case CChildUI.EChildID.shopGacha: m_dicChildUI[eChildID] = new GameObject(typeof(CChildShopGachaUI).Name).AddComponent(typeof(CChildShopGachaUI)) as CChildShopGachaUI; break;
            case CChildUI.EChildID.shopGold: m_dicChildUI[eChildID] = new GameObject(typeof(CChildShopGoldUI).Name).AddComponent(typeof(CChildShopGoldUI)) as CChildShopGoldUI; break;
            case CChildUI.EChildID.shopRing: m_dicChildUI[eChildID] = new GameObject(typeof(CChildShopRingUI).Name).AddComponent(typeof(CChildShopRingUI)) as CChildShopRingUI; break;
            case CChildUI.EChildID.missionMark: m_dicChildUI[eChildID] = new GameObject(typeof(CChildMissionMarkUI).Name).AddComponent(typeof(CChildMissionMarkUI)) as CChildMissionMarkUI; break;
        }
        // Runs for every ID; an ID outside the six cases adds no entry, so this lookup throws
        // KeyNotFoundException.
        m_dicChildUI[eChildID].SetUI(this);
    }
    public void DestroyChildUI(CChildUI.EChildID eChildID)
    {
        // none is ignored outright; for any other ID, Remove below does nothing when the ID is
        // absent.
        if (eChildID == CChildUI.EChildID.none) { return; }
        if (m_dicChildUI.ContainsKey(eChildID))
        {
            Destroy(m_dicChildUI[eChildID].gameObject);
        }
        m_dicChildUI.Remove(eChildID);
    }
    
    /// <summary> 생성되었던 UI들을 지워준다. </summary>
    protected void baseOnDestroy()
    {
        // Each Clear call must run before its dictionary is set to null, because the Clear methods
        // enumerate the dictionary and would throw on null.
        ClearUI();
        m_dicUI = null;
        m_pComponent = null;
        ClearAudioSource();
        m_dicAudioSource = null;
        m_pAudioSource = null;
        ClearUIButton();
        m_dicUIButton = null;
        m_pUIButton = null;
        ClearUIJoystick();
        m_dicUIJoystick = null;
        m_pUIJoystick = null;
        ClearUIDraggablePanel();
        m_dicUIDraggablePanel = null;
        m_pUIDraggablePanel = null;
        ClearUIButtonMessage();
        m_dicUIButtonMessage = null;
        m_pUIButtonMessage = null;
        ClearAnimation();
        m_dicAnimation = null;
        m_pAnimation = null;
        ClearUISpriteFillAmount();
        m_dicUISpriteFillAmount = null;
        m_lstDeleteUISpriteFillAmount = null;
        ClearEditUILabelTextNumber();
        m_dicEditUILabelTextNumber = null;
        m_lstDeleteEditUILabelTextNumber = null;
        ClearActiveUI();
        m_dicActiveUI = null;
        m_lstDeleteActiveUI = null;
        // Empties the rotating, moving, impact and fade dictionaries before the lines below drop
        // them.
        ClearUIEffect();
        m_dicRotatingUI = null;
        m_lstDeleteRotatingUI = null;
        m_dicMovingUI = null;
        m_lstDeleteMovingUI = null;
        m_dicImpactUI = null;
        m_lstDeleteImpactUI = null;
        m_dicFadeUI = null;
        m_lstDeleteFadeUI = null;
        ClearTexture2D();
        m_dicTexture2D = null;
        ClearOriginalUIInfo();
        m_dicOriginalUIInfo = null;

        ResourceSwitcher.ClearResourceFactory();

        // Dropping the references above first lets UnloadUnusedAssets and the forced collection
        // free what they held.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        // Runs only when this scene is not the one recorded as previous, which this code treats as
        // the application exiting.
        if(m_strThisScene != CSingleton<CGlobalUI>.Instance.strPrevScene)
        {
            // Ends the analytics session and reports the exit event on Android; the iOS calls run
            // only when that singleton exists.
            IgaworksUnityPluginAOS.Common.endSession();
            IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("exitApplication");
            IgaworksUnityPluginAOS.Adbrix.retention("exitApplication");
            if (CSingletonMono<IgaworksADPluginIOS>.Instance != null)
            {
                CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixFirstTimeExperience("exitApplication");
                CSingletonMono<IgaworksADPluginIOS>.Instance.AdbrixRetention("exitApplication");
            }

            // Tears down the shared client singleton after the exit events have been sent.
            CSingleton<CClient>.Instance.OnDestroy();            
        }
    }

    protected void InitUI()
    {
        // Both UI cameras get a negative near clip plane. GetComponent is cast without a null
        // check, so each named object must carry a Camera.
        GameObject pNGUIObj = GameObject.Find("UI Camera");
        if (pNGUIObj != null)
        {
            Camera pCam = pNGUIObj.GetComponent(typeof(Camera)) as Camera;
            pCam.nearClipPlane = -10.0f;
        }      

        pNGUIObj = GameObject.Find("Camera");
        if (pNGUIObj != null)
        {
            Camera pCam = pNGUIObj.GetComponent(typeof(Camera)) as Camera;
            pCam.nearClipPlane = -10.0f;
        }

        // Publishes this scene's name to the global UI, which baseOnDestroy later reads as
        // strPrevScene.
        CSingleton<CGlobalUI>.Instance.m_strThisScene = m_strThisScene;

        // newInstance is used here and for JoypadManager, and each is given this UI.
        CSingletonMono<TapjoyManager>.newInstance.SetUI(this);
        if (BillingManager.Instance != null)
            BillingManager.Instance.onPaymentCompletedEvent = onPaymentCompleted;    
        CSingletonMono<JoypadManager>.newInstance.SetUI(this);

        // Shared across every InitUIPosZ call in this pass, so depth data accumulates over the
        // whole hierarchy.
        Dictionary<string, float> allSaveDepth = new Dictionary<string, float>();
        Time.timeScale = 1.0f;
        // Lets NGUI tweens keep playing even if timeScale is changed later.
        UITweener.ignoreTimeScale = true;

        // NGUI Panel 관련
        if (m_goUIRoot != null)
        {
             // Any UIPanel on the root itself is destroyed before its children are scanned.
             UIPanel pPanel = (UIPanel)m_goUIRoot.GetComponent(typeof(UIPanel));
            if (pPanel != null)
            {
                Destroy(pPanel);
            }
        }
        else
        {
            // An early return here also skips the chat window, joypad coroutine and Android
            // callbacks below.
            return;
        }

        // Passing true includes inactive children, so hidden widgets are indexed too.
        Component[] pChildUIList = m_goUIRoot.GetComponentsInChildren<Component>(true);
        for (int i = 0; i < pChildUIList.Length; ++i)
        {
            // 명칭에 새로운 언어에 대한 문자열이 있다면 적용시킨다.
            EditLanguageText(pChildUIList[i]);

            // 오디오 소스 컴포넌트를 별도로 관리하기 위해서 여기에 넣었음. 
            AddAudioSource(pChildUIList[i]);

            // UIButton 컴포넌트를 별도로 관리하기 위해서 여기에 넣었음. 
            AddUIButton(pChildUIList[i]);

            // Each Add helper tests the exact runtime type with GetType() ==, so subclasses of the
            // target type are not picked up.
            AddUIJoystick(pChildUIList[i]);

            AddUIDraggablePanel(pChildUIList[i]);

            // UIButtonMessage 컴포넌트를 별도로 관리하기 위해서 여기에 넣었음. 
            AddUIButtonMessage(pChildUIList[i]);

            // Only components accepted by IsUIType are indexed by name; the first one wins unless
            // it is a Transform.
            if (IsUIType(pChildUIList[i]) == true)
            {                
                if (m_dicUI.ContainsKey(pChildUIList[i].name) == false)
                {
                    m_dicUI.Add(pChildUIList[i].name, pChildUIList[i]);
                    AddOriginalUIInfo(pChildUIList[i]);
                    InitUIPosZ(ref allSaveDepth, pChildUIList[i]);
                }
                // Transform 컴포넌트만 불러온 상태라면
                else if (m_dicUI[pChildUIList[i].name].GetType() == typeof(Transform))
                {
                    // Removes and re-adds so the richer component replaces the Transform
                    // placeholder under the same name.
                    m_dicUI.Remove(pChildUIList[i].name);
                    m_dicUI.Add(pChildUIList[i].name, pChildUIList[i]);

                    // The old original info came from the Transform, so it is discarded and
                    // rebuilt from the new component.
                    m_dicOriginalUIInfo.Remove(pChildUIList[i].name);
                    AddOriginalUIInfo(pChildUIList[i]);
                    InitUIPosZ(ref allSaveDepth, pChildUIList[i]);
                }
            }

            // 오브젝트에 Animtion 컴포넌트가 있는지 검사
            if (IsAnimation(pChildUIList[i]) == true && m_dicAnimation.ContainsKey(pChildUIList[i].name) == false)
            {
                // Only the first Animation per name is kept; later ones with the same name are
                // ignored.
                m_dicAnimation.Add(pChildUIList[i].name, pChildUIList[i] as UnityEngine.Animation);
            }
        }

        // Starts the joypad input setup for this root, using 0.1 as the interval argument and the
        // init try type.
        StartCoroutine(CSingletonMono<JoypadManager>.newInstance.InputJoyPadUpdateTry(0.1f, JoypadManager.e_TryType.init, m_goUIRoot.name));

        LoadChatWindow();

        // These assignments replace any handlers left by a previous scene, so callbacks reach this
        // instance.
        AndroidManager.Instance.onCheckAppEvent = onCheckApp;
        AndroidManager.Instance.onCheckTimeEvent = onCheckTime;
        AndroidManager.Instance.onCheckNetworkStateFileEvent = onCheckNetworkStateFile;
        AndroidManager.Instance.onCheckRuntimeModeEvent = onCheckRuntimeMode;	    
        // The runtime-mode request is made after its handler is assigned, so a reply can reach
        // onCheckRuntimeMode.
        AndroidManager.Instance.requestCheckRuntimeMode();
        AndroidManager.Instance.onCheckPermissionMovieEvent = onCheckPermissionMovie;
        requestCheckApp();
        // Set to ten seconds after the current game time, for use by the time-check logic.
        m_fOnCheckTimeStartTime = Time.time + 10.0f;
    }

    protected void Init3DUI()
    {
        // Without a 3D root there is nothing to index.
        if (m_go3DUIRoot == null)
        {
            return;
        }

        Component[] pChildUIList = m_go3DUIRoot.GetComponentsInChildren<Component>(true);
        for (int i = 0; i < pChildUIList.Length; ++i)
        {
            // Unlike InitUI, this pass skips depth setup and the audio, button, joystick, panel
            // and message indexes.
            if (IsUIType(pChildUIList[i]) == true)
            {
                if (m_dicUI.ContainsKey(pChildUIList[i].name) == false)
                {
                    m_dicUI.Add(pChildUIList[i].name, pChildUIList[i]);
                    AddOriginalUIInfo(pChildUIList[i]);
                }
                // Transform 컴포넌트만 불러온 상태라면
                else if (m_dicUI[pChildUIList[i].name].GetType() == typeof(Transform))
                {
                    // Same Transform-to-component upgrade as in InitUI, with the original info
                    // rebuilt to match.
                    m_dicUI.Remove(pChildUIList[i].name);
                    m_dicUI.Add(pChildUIList[i].name, pChildUIList[i]);

                    m_dicOriginalUIInfo.Remove(pChildUIList[i].name);
                    AddOriginalUIInfo(pChildUIList[i]);
                }
            }

            // 오브젝트에 Animtion 컴포넌트가 있는지 검사
            if (IsAnimation(pChildUIList[i]) == true && m_dicAnimation.ContainsKey(pChildUIList[i].name) == false)
            {
                m_dicAnimation.Add(pChildUIList[i].name, pChildUIList[i] as UnityEngine.Animation);
            }
        }

    }

    /////////////////////////////////////////////////////////////////////////////////////////
    ////////////////////////////////// private function /////////////////////////////////////
    ///////////////////////////////////////////////////////////////////////////////////////

    /// <summary> AudioSource 컴포넌트는 따로 관리한다. 게임 컨트롤러 쪽에서 FX 사운드 관련해서 토글하기 위하여.. </summary>
    private void AddAudioSource(Component pComponent)
    {
        // The exact type match means AudioSource subclasses are not registered.
        if (pComponent.GetType() == typeof(AudioSource))
        {
            if (m_dicAudioSource.ContainsKey(pComponent.name) == false)
            {
                m_dicAudioSource.Add(pComponent.name, pComponent as AudioSource);
            }

            COptionControl control = (COptionControl)(CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL));
            // Mute is applied by name, so with duplicate names it lands on the first source
            // registered under that name. It is muted when the FX sound option is off.
            SetAudioSourceMute(pComponent.name, !(control.GetFXSoundOn()));
        }
    }

    /// <summary> UIButton 컴포넌트를 따로 관리한다. 게임 컨트롤러에서 툴팁을 띄울 때를 대비하여.. </summary>
    private void AddUIButton(Component pComponent)
    {
        // A duplicate name keeps the first button found.
        if (pComponent.GetType() == typeof(UIButton))
        {
            // 속한 UI가 없으면 추가한다.
            if (m_dicUIButton.ContainsKey(pComponent.name) == false)
            {
                m_dicUIButton.Add(pComponent.name, pComponent as UIButton);
            }
        }
    }

    /// <summary> UIJoystick 컴포넌트를 따로 관리한다. </summary>
    private void AddUIJoystick(Component pComponent)
    {
        // A duplicate name keeps the first joystick found.
        if (pComponent.GetType() == typeof(UIJoystick))
        {
            // 속한 UI가 없으면 추가한다.
            if (m_dicUIJoystick.ContainsKey(pComponent.name) == false)
            {
                m_dicUIJoystick.Add(pComponent.name, pComponent as UIJoystick);
            }
        }
    }

    /// <summary> UIDraggablePanel 컴포넌트를 따로 관리한다. </summary>
    private void AddUIDraggablePanel(Component pComponent)
    {
        // A duplicate name keeps the first panel found.
        if (pComponent.GetType() == typeof(UIDraggablePanel))
        {
            // 속한 UI가 없으면 추가한다.
            if (m_dicUIDraggablePanel.ContainsKey(pComponent.name) == false)
            {
                m_dicUIDraggablePanel.Add(pComponent.name, pComponent as UIDraggablePanel);
            }
        }
    }

    /// <summary> UIButtonMessage 컴포넌트는 따로 관리한다. 게임 컨트롤러에서, 이벤트(엔터키를 누를때, 클릭할때, ...)를 핸들링 하기 위해서 </summary>
    private void AddUIButtonMessage(Component pComponent)
    {
        if (pComponent.GetType() == typeof(UIButtonMessage))
        {
            // 속한 UI가 없으면 추가한다.
            if (m_dicUIButtonMessage.ContainsKey(pComponent.name) == false)
            {
                // Creates the per-name trigger table the first time a name is seen.
                Dictionary<UIButtonMessage.Trigger, UIButtonMessage> dic = new Dictionary<UIButtonMessage.Trigger, UIButtonMessage>();
                m_dicUIButtonMessage.Add(pComponent.name, dic);
            }

            // 해당되는 이벤트가 없으면 추가한다.
            if (m_dicUIButtonMessage[pComponent.name].ContainsKey((pComponent as UIButtonMessage).trigger) == false)
            {
                // Only the first message per name and trigger is kept; later duplicates are
                // dropped.
                m_dicUIButtonMessage[pComponent.name].Add((pComponent as UIButtonMessage).trigger, pComponent as UIButtonMessage);
            }


        }
    }

    public void ClearUI()
    {
        // Keys are copied first, because removing entries while enumerating Keys throws
        // InvalidOperationException.
        List<string> lstDeleteUI = new List<string>();

        foreach (string strKey in m_dicUI.Keys)
        {
            lstDeleteUI.Add(strKey);
        }
        for (int i = 0; i < lstDeleteUI.Count; ++i)
        {
            m_dicUI[lstDeleteUI[i]] = null;

            // Only the references are dropped; the GameObjects themselves are not destroyed.
            m_dicUI.Remove(lstDeleteUI[i]);
        }
        m_dicUI.Clear();
        lstDeleteUI.Clear();
        lstDeleteUI = null;
    }
    public void ClearAudioSource()
    {
        // Same copy-then-remove pattern as ClearUI, so removal never happens during enumeration.
        List<string> lstDeleteUI = new List<string>();

        foreach (string strKey in m_dicAudioSource.Keys)
        {
            lstDeleteUI.Add(strKey);
        }
        for (int i = 0; i < lstDeleteUI.Count; ++i)
        {
            m_dicAudioSource[lstDeleteUI[i]] = null;

            m_dicAudioSource.Remove(lstDeleteUI[i]);
        }
        m_dicAudioSource.Clear();
        lstDeleteUI.Clear();
        lstDeleteUI = null;
    }
    public void ClearUIButton()
    {
        // Same copy-then-remove pattern; the buttons themselves stay in the scene.
        List<string> lstDeleteUI = new List<string>();

        foreach (string strKey in m_dicUIButton.Keys)
        {
            lstDeleteUI.Add(strKey);
        }
        for (int i = 0; i < lstDeleteUI.Count; ++i)
        {
            m_dicUIButton[lstDeleteUI[i]] = null;

            m_dicUIButton.Remove(lstDeleteUI[i]);
        }
        m_dicUIButton.Clear();
        lstDeleteUI.Clear();
        lstDeleteUI = null;
    }
    public void ClearUIJoystick()
    {
        // Same copy-then-remove pattern as the other Clear methods.
        List<string> lstDeleteUI = new List<string>();

        foreach (string strKey in m_dicUIJoystick.Keys)
        {
            lstDeleteUI.Add(strKey);
        }
        for (int i = 0; i < lstDeleteUI.Count; ++i)
        {
            m_dicUIJoystick[lstDeleteUI[i]] = null;

            m_dicUIJoystick.Remove(lstDeleteUI[i]);
        }
        m_dicUIJoystick.Clear();
        lstDeleteUI.Clear();
        lstDeleteUI = null;
    }
    public void ClearUIDraggablePanel()
    {
        // Same copy-then-remove pattern as the other Clear methods.
        List<string> lstDeleteUI = new List<string>();

        foreach (string strKey in m_dicUIDraggablePanel.Keys)
        {
            lstDeleteUI.Add(strKey);
        }
        for (int i = 0; i < lstDeleteUI.Count; ++i)
        {
            m_dicUIDraggablePanel[lstDeleteUI[i]] = null;

            m_dicUIDraggablePanel.Remove(lstDeleteUI[i]);
        }
        m_dicUIDraggablePanel.Clear();
        lstDeleteUI.Clear();
        lstDeleteUI = null;
    }
    public void ClearUIButtonMessage()
    {
        List<string> lstDeleteUI = new List<string>();

        foreach (string strKey in m_dicUIButtonMessage.Keys)
        {
            lstDeleteUI.Add(strKey);
        }
        for (int i = 0; i < lstDeleteUI.Count; ++i)
        {
            // The inner trigger tables are dropped whole rather than emptied one by one.
            m_dicUIButtonMessage[lstDeleteUI[i]] = null;

            m_dicUIButtonMessage.Remove(lstDeleteUI[i]);
        }
        m_dicUIButtonMessage.Clear();
        lstDeleteUI.Clear();
        lstDeleteUI = null;
    }
    public void ClearAnimation()
    {
        // Same copy-then-remove pattern; Animation components are left on their objects.
        List<string> lstDeleteUI = new List<string>();

        foreach (string strKey in m_dicAnimation.Keys)
        {
            lstDeleteUI.Add(strKey);
        }
        for (int i = 0; i < lstDeleteUI.Count; ++i)
        {
            m_dicAnimation[lstDeleteUI[i]] = null;

            m_dicAnimation.Remove(lstDeleteUI[i]);
        }
        m_dicAnimation.Clear();
        lstDeleteUI.Clear();
        lstDeleteUI = null;
    }
    public void ClearActiveUI()
    {
        List<string> lstDeleteEffecter = new List<string>();

        foreach (string strKey in m_dicActiveUI.Keys)
        {
            lstDeleteEffecter.Add(strKey);
        }
        for (int i = 0; i < lstDeleteEffecter.Count; ++i)
        {
            m_dicActiveUI[lstDeleteEffecter[i]] = null;
            m_dicActiveUI.Remove(lstDeleteEffecter[i]);
        }
        m_dicActiveUI.Clear();
        lstDeleteEffecter.Clear();
        lstDeleteEffecter = null;

        // The pending-delete name list is emptied as well.
        for (int i = 0; i < m_lstDeleteActiveUI.Count; ++i)
        {
            m_lstDeleteActiveUI[i] = null;
        }
        m_lstDeleteActiveUI.Clear();
    }

    public void ClearUIEffect()
    {
        // Empties all four effect dictionaries; baseOnDestroy relies on this before nulling them.
        ClearRotatingUI();
        ClearMovingUI();
        ClearImpactUI();
        ClearFadeUI();
    }

    private void LoadChatWindow()
    {
        UnityEngine.Object piUI = ResourceSwitcher.Load("Prefabs/UI/ChatWindow");
        // A missing prefab or a failed instantiation leaves the scene without a chat window and
        // reports no error.
        if (piUI == null) { return; }

        GameObject goUI = (GameObject)Instantiate(piUI);
        if (goUI == null) { return; }
        // Registers the new chat hierarchy under the Anchor object, so its widgets can be looked
        // up by name.
        AddDynamicUI(goUI.transform, "Anchor");

        // Both chat parts start hidden; EH_btn_Chat toggles them.
        ActiveUI("ChatTextList", false);
        ActiveUI("ChatInput", false);

        // The target script is linked before the function name, so a click on Btt_chat calls
        // EH_btn_Chat on this object.
        EditButtonLinkScript("Btt_chat", this, UIButtonMessage.Trigger.OnClick);
        EditButtonLinkFunction("Btt_chat", "EH_btn_Chat");
    }

    private void SetSideResolution()
    {
        // Compares the screen with 16:9. For example, 2400x1080 gives 150 against 120, which is
        // wider than 16:9. At exactly 16:9 neither branch runs.
        float screenRatio = Screen.width / 16f;
        float resolusionRatio = Screen.height / 9f;

        if (screenRatio > resolusionRatio)
        {
            Camera[] cams = Camera.allCameras;
            // Each side bar's share of the width: 2400x1080 gives (150-120)*0.5/150 = 0.1. The
            // main camera is then offset by 0.1 and narrowed by 0.8, giving 1920 pixels, which is
            // 16:9.
            float colorBarWidthRatio = (screenRatio - resolusionRatio) * 0.5f;
            colorBarWidthRatio = colorBarWidthRatio / screenRatio;

            foreach (Camera cam in cams)
            {
                if (Camera.main == cam)
                {
                    // Screen.width * ratio / Screen.width reduces to the ratio itself, so this is
                    // the left offset as a fraction of the viewport.
                    cam.rect = new Rect(Screen.width * colorBarWidthRatio / Screen.width + cam.rect.x * (1.0f - 2.0f * colorBarWidthRatio), cam.rect.y, cam.rect.width * (1.0f - 2.0f * colorBarWidthRatio), cam.rect.height);
                }
            }

            GameObject obj = null;

            obj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/UI_resolution"));
            AddDynamicUI(obj.transform, "Anchor");

            // CDefine.v3Temp3 is a shared static scratch vector, filled just before each
            // SetLocalScale. The y value is half of the extra UI width, computed as the screen
            // width scaled to v2Resolution.y height, minus v2Resolution.x.
            CDefine.v3Temp3.x = CDefine.v2Resolution.y * 1.5f;
            CDefine.v3Temp3.y = (((CDefine.v2Resolution.y / Screen.height) * Screen.width - CDefine.v2Resolution.x) * 0.5f);
            CDefine.v3Temp3.z = 1.0f;
            SetLocalScale("resolusion_bg03", CDefine.v3Temp3);
            SetLocalScale("resolusion_bg04", CDefine.v3Temp3);

            // In the wide case only the side bars (bg03 and bg04) stay visible, so the top and
            // bottom ones are hidden.
            ActiveUI("resolusion_bg01", false);
            ActiveUI("resolusion_bg02", false);
        }
        else if (screenRatio < resolusionRatio)
        {
            UIRoot uiRoot = (UIRoot)m_goUIRoot.GetComponent(typeof(UIRoot));
            if (uiRoot != null)
            {
                // Fixes the UI height to v2Resolution.x times height over width, so the UI keeps
                // its design width on taller screens.
                uiRoot.manualHeight = uiRoot.minimumHeight = uiRoot.maximumHeight = (int)((CDefine.v2Resolution.x / Screen.width) * Screen.height);
            }
            
            Camera[] cams = Camera.allCameras;
            // For 1440x1080: 90 against 120 gives (120-90)*0.5/120 = 0.125. The viewport height
            // becomes 0.75 of the screen, or 810 pixels, which is 16:9 for 1440 wide.
            float colorBarHeightRatio = (resolusionRatio - screenRatio) * 0.5f;
            colorBarHeightRatio = colorBarHeightRatio / resolusionRatio;

            foreach (Camera cam in cams)
            {
                if (Camera.main == cam)
                {
                    cam.rect = new Rect(cam.rect.x, Screen.height * colorBarHeightRatio / Screen.height + cam.rect.y * (1.0f - 2.0f * colorBarHeightRatio), cam.rect.width, cam.rect.height * (1.0f - 2.0f * colorBarHeightRatio));
                }
            }

            GameObject obj = null;

            obj = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/UI_resolution"));
            AddDynamicUI(obj.transform, "Anchor");

            CDefine.v3Temp3.x = CDefine.v2Resolution.x;
            // The scale is half of the extra UI height, multiplied by 1.5, used for the top and
            // bottom bars.
            CDefine.v3Temp3.y = (((CDefine.v2Resolution.x / Screen.width) * Screen.height - CDefine.v2Resolution.y) * 0.5f) * 1.5f;
            CDefine.v3Temp3.z = 1.0f;
            SetLocalScale("resolusion_bg01", CDefine.v3Temp3);
            SetLocalScale("resolusion_bg02", CDefine.v3Temp3);

            ActiveUI("resolusion_bg03", false);
            ActiveUI("resolusion_bg04", false);
        }
    }

    public void EH_btn_Notice_Open()
    {
        // Instantiate appends "(Clone)" to the name, and this check stops a second notice popup
        // from being created.
        if (GetUI("popup_notice(Clone)") == null)
        {
            GameObject goLoadUI = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_notice"));

            AddDynamicUI(goLoadUI.transform, "Anchor");
            AddPopupUI("popup_notice(Clone)");

            EditButtonLinkScript("Btt_notice_close", this, UIButtonMessage.Trigger.OnClick);
            EditButtonLinkFunction("Btt_notice_close", "EH_btn_Notice_close");
        }

        // The web notice is activated on every call, even when the popup already existed.
        CNoticeControl control = (CNoticeControl)(CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_NOTICE_CONTROL));
        control.ActiveInWebNotice();
    }

    public void EH_btn_Notice_close()
    {
        RemovePopupUI("popup_notice");

        CNoticeControl control = (CNoticeControl)(CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_NOTICE_CONTROL));
        // Turns off the web view that EH_btn_Notice_Open activated.
        control.DeactivateWebView();
    }

    public void EH_btn_Chat()
    {
        // Toggles the input box; hiding it also hides the text list, but showing it leaves the
        // list as it was.
        ActiveUI("ChatInput", !GetActiveUI("ChatInput"));
        if (GetActiveUI("ChatInput") == false)
        {
            ActiveUI("ChatTextList", false);
        }
    }	

    public void PopupDelayDeviceCheck()
    {
        // Stops any pending run first, so only one delayed check exists. The string-named start is
        // what lets StopCoroutine find it by name.
        PopupDelayDeviceCheckStop();
        StartCoroutine("PopupDelayDeviceCheckCoroutine", "10");
    }
    public void PopupDelayDeviceCheckStop()
    {
        StopCoroutine("PopupDelayDeviceCheckCoroutine");
    }
    public IEnumerator PopupDelayDeviceCheckCoroutine(object data)
    {
        string strValue = (string)data;
        // The delay arrives as a string; both callers pass "10", which gives 10 seconds.
        float fDelay = float.Parse(strValue);
        
        yield return new WaitForSeconds(fDelay);
               
        EH_btn_popup_empty();

        CLanguageControl pLangControl = (CLanguageControl)(CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL));
        // Shows an OK popup whose text comes from the language control; pressing OK calls
        // EH_btn_TryDeviceCheck on this object.
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(pLangControl.GetText(10006028), null, "EH_btn_TryDeviceCheck", this);
    }
    public void EH_btn_TryDeviceCheck()
    {
        EH_btn_popup_set_ok_OK();

        CState cStateControl = CSingleton<CState>.Instance;
        // Closes the popup, then retries the device check with the state's current device-check
        // value.
        cStateControl.SetTryDeviceCheck(cStateControl.GetDeviceCheck(), false, this);
    }

    public void EH_btn_LoadFile()
    {
        EH_btn_popup_set_ok_OK();
        // Closes the OK popup before loading, so the popup is gone when loading starts.
        CSingleton<CFileControl>.Instance.LoadFile(false);
    }

    public void EH_btn_SaveFile()
    {
        EH_btn_popup_set_ok_OK();
        // Closes the OK popup before saving, matching EH_btn_LoadFile.
        CSingleton<CFileControl>.Instance.SaveFile(false);
    }

    public void EH_btn_CheckSaveFile()
    {
        EH_btn_popup_set_ok_OK();
        // Closes the popup, then confirms the network state check, like
        // EH_btn_NetworkStateCheckOK.
        CSingleton<CFileControl>.Instance.NetworkStateCheckOK();
    }

    public void PopupDelayNetworkStateCheckOK()
    {
        // Same single-run, named-coroutine pattern as PopupDelayDeviceCheck, also with a 10-second
        // delay.
        PopupDelayNetworkStateCheckOKStop();
        StartCoroutine("PopupDelayNetworkStateCheckOKCoroutine", "10");
    }
    public void PopupDelayNetworkStateCheckOKStop()
    {
        StopCoroutine("PopupDelayNetworkStateCheckOKCoroutine");
    }
    public IEnumerator PopupDelayNetworkStateCheckOKCoroutine(object data)
    {
        string strValue = (string)data;
        float fDelay = float.Parse(strValue);

        yield return new WaitForSeconds(fDelay);

        EH_btn_popup_empty();

        CLanguageControl pLangControl = (CLanguageControl)(CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL));
        // Unlike the device check, pressing OK here calls RemovePopupUI rather than a retry
        // handler.
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(pLangControl.GetText(10006028), null, "RemovePopupUI", this);
    }
    public void EH_btn_NetworkStateCheckOK()
    {
        EH_btn_popup_set_ok_OK();
        // Closes the OK popup before confirming the network state check.
        CSingleton<CFileControl>.Instance.NetworkStateCheckOK();
    }
}
