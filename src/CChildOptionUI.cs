/*
 * Runs the options popup: it builds or reuses the popup, wires its checkbox and button clicks to
 * handlers here, and sets each checkbox group and the flag from the current option values. Each
 * click handler starts the EH_btn_radio coroutine to keep one box checked per group, then passes
 * the clicked name to EH_btn_option_value. That method writes the matching value into the shared
 * option control, applies it where a setter exists, and saves the account. A second flag popup
 * passes language enums through button data to EH_btn_option_lang. Logout, coupon and
 * purchase-restore buttons hand off to global singletons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class CChildOptionUI : CChildUI
{
	private static Dictionary<string, int> pv;

    /// <summary>
    /// Only calls the base constructor; setup happens in Start, which reads m_CUI from the base
    /// class.
    /// </summary>
    public CChildOptionUI()
        : base()
    {
    }

    void OnDestroy()
    {
    }

    void Awake()
    {
    }

    /// <summary>
    /// Start builds the UI before wiring it, because every EditButtonLink call below looks buttons
    /// up by name and needs the popup to exist. Checkbox states are then set by delayed coroutines
    /// rather than directly. The language flag, the version label and the login button follow.
    /// </summary>
    void Start()
    {
        // Unity's Instantiate appends "(Clone)" to the prefab name, so this lookup finds a popup
        // made by an earlier Start. A second copy is created only when none is registered.
        if (m_CUI.GetUI($"demong_option_set(Clone)") == null)
        {
            GameObject clone = Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/demong_option_set")) as GameObject;
            // The clone goes under the "Anchor" object and is then registered as a popup with the
            // option child id, using the clone's own name.
            m_CUI.AddDynamicUI(clone.transform, "Anchor");
            m_CUI.AddPopupUI(clone.name, CChildUI.EChildID.option);
        }

        // 기본 ui 이벤트 처리
        m_CUI.EditButtonLinkScript("Btt_close", m_CUI, UIButtonMessage.Trigger.OnClick);
        // The close button targets m_CUI's RemovePopupUI, not the private RemovePopupUI of this
        // class, which closes only the flag popup.
        m_CUI.EditButtonLinkFunction("Btt_close", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
        // BGM 버튼 이벤트 처리
        m_CUI.EditButtonLinkScript("BGM_Checkbox01", this, UIButtonMessage.Trigger.OnClick);
        // Both boxes of a group share one handler; the handler tells them apart by the clicked
        // GameObject's name, which EH_btn_option_value matches exactly.
        m_CUI.EditButtonLinkFunction("BGM_Checkbox01", "EH_btn_option_bgm", UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkScript("BGM_Checkbox02", this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("BGM_Checkbox02", "EH_btn_option_bgm", UIButtonMessage.Trigger.OnClick);
        // 알림 버튼 이벤트 처리
        m_CUI.EditButtonLinkScript("event_Checkbox01", this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("event_Checkbox01", "EH_btn_option_event", UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkScript("event_Checkbox02", this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("event_Checkbox02", "EH_btn_option_event", UIButtonMessage.Trigger.OnClick);
        // 효과음 버튼 이벤트 처리
        m_CUI.EditButtonLinkScript("FXS_Checkbox01", this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("FXS_Checkbox01", "EH_btn_option_fsx", UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkScript("FXS_Checkbox02", this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("FXS_Checkbox02", "EH_btn_option_fsx", UIButtonMessage.Trigger.OnClick);
        // 그래픽 버튼 이벤트 처리
        m_CUI.EditButtonLinkScript("graphic_Checkbox01", this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("graphic_Checkbox01", "EH_btn_option_graphic", UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkScript("graphic_Checkbox02", this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("graphic_Checkbox02", "EH_btn_option_graphic", UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkScript("graphic_Checkbox03", this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("graphic_Checkbox03", "EH_btn_option_graphic", UIButtonMessage.Trigger.OnClick);
        // 컨트롤 버튼 이벤트 처리
        m_CUI.EditButtonLinkScript("control_Checkbox01", this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("control_Checkbox01", "EH_btn_option_control", UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkScript("control_Checkbox02", this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("control_Checkbox02", "EH_btn_option_control", UIButtonMessage.Trigger.OnClick);
        // 진동 버튼 이벤트 처리
        m_CUI.EditButtonLinkScript("Vibration_Checkbox01", this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("Vibration_Checkbox01", "EH_btn_option_vibration", UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkScript("Vibration_Checkbox02", this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("Vibration_Checkbox02", "EH_btn_option_vibration", UIButtonMessage.Trigger.OnClick);
        // 언어 이벤트 처리
        m_CUI.EditButtonLinkScript("Btt_langage", this, UIButtonMessage.Trigger.OnClick);
        // EH_btn_popup_lang takes no parameter, unlike the checkbox handlers that cast their data
        // argument to GameObject.
        m_CUI.EditButtonLinkFunction("Btt_langage", "EH_btn_popup_lang", UIButtonMessage.Trigger.OnClick);
        // 쿠폰 이벤트
        m_CUI.EditButtonLinkScript("Btt_coupon", this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("Btt_coupon", "EH_btn_Coupon", UIButtonMessage.Trigger.OnClick);
        // 구글 로그인 아웃 이벤트
        m_CUI.EditButtonLinkScript("Btt_google_logout", this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("Btt_google_logout", "EH_btn_Logout_GooglePlay", UIButtonMessage.Trigger.OnClick);
        // 게스트 로그아웃 이벤트
        m_CUI.EditButtonLinkScript("Btt_guest_logout", this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("Btt_guest_logout", "EH_btn_Logout_Guest", UIButtonMessage.Trigger.OnClick);
        // 구매 복원 이벤트
        m_CUI.EditButtonLinkScript("Btt_restore", this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("Btt_restore", "EH_btn_RestorePurChases", UIButtonMessage.Trigger.OnClick);
        
        // 버튼 정보에 따라 체크표시 셋팅
        COptionControl option = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        // Each case checks the box that matches the stored value and lets EH_btn_radio clear the
        // others. For example, GRAPHIC_NORMAL checks graphic_Checkbox02 and clears
        // graphic_Checkbox01 and 03. An enum value with no case starts no coroutine, so the
        // group's boxes keep their prefab state.
        switch (option.eGraphic)
        {
            case COptionControl.E_GRAPHIC.GRAPHIC_HIGH:
                StartCoroutine(EH_btn_radio("graphic_Checkbox01", "graphic_Checkbox0", 3, 0.02f));
                break;
            case COptionControl.E_GRAPHIC.GRAPHIC_NORMAL:
                StartCoroutine(EH_btn_radio("graphic_Checkbox02", "graphic_Checkbox0", 3, 0.02f));
                break;
            case COptionControl.E_GRAPHIC.GRAPHIC_LOW:
                StartCoroutine(EH_btn_radio("graphic_Checkbox03", "graphic_Checkbox0", 3, 0.02f));
                break;
        }

        // Two-state options use the same pattern with a group size of 2: box 01 is the on, or
        // fixed, value and box 02 is every other value.
        if (option.eSound == COptionControl.E_SOUND.SOUND_ON)
        {
            StartCoroutine(EH_btn_radio("BGM_Checkbox01", "BGM_Checkbox0", 2, 0.02f));
        }
        else
        {
            StartCoroutine(EH_btn_radio("BGM_Checkbox02", "BGM_Checkbox0", 2, 0.02f));
        }

        if (option.eFx == COptionControl.E_FX.FX_ON)
        {
            StartCoroutine(EH_btn_radio("FXS_Checkbox01", "FXS_Checkbox0", 2, 0.02f));
        }
        else
        {
            StartCoroutine(EH_btn_radio("FXS_Checkbox02", "FXS_Checkbox0", 2, 0.02f));
        }

        if (option.eAlaram == COptionControl.E_ALARM.ALARM_ON)
        {
            StartCoroutine(EH_btn_radio("event_Checkbox01", "event_Checkbox0", 2, 0.02f));
        }
        else
        {
            StartCoroutine(EH_btn_radio("event_Checkbox02", "event_Checkbox0", 2, 0.02f));
        }

        if (option.eControl == COptionControl.E_CONTROL.CONTROL_FIX)
        {
            StartCoroutine(EH_btn_radio("control_Checkbox01", "control_Checkbox0", 2, 0.02f));
        }
        else
        {
			StartCoroutine(EH_btn_radio("control_Checkbox02", "control_Checkbox0", 2, 0.02f));
		}

		if (option.eVibrate == COptionControl.E_VIBRATE.VIBRATE_ON)
		{
			StartCoroutine(EH_btn_radio("Vibration_Checkbox01", "Vibration_Checkbox0", 2, 0.02f));
		}
		else
		{
			StartCoroutine(EH_btn_radio("Vibration_Checkbox02", "Vibration_Checkbox0", 2, 0.02f));
		}

		// This mapping from language to sprite name must match the one in EH_btn_option_value; a
		// language with no case leaves the flag sprite unchanged.
		switch (option.eLang)
        {
            case COptionControl.E_LANG.LANG_KOR:
                m_CUI.EditUISprite("flag", "flag_kor");
                break;
            case COptionControl.E_LANG.LANG_ENG:
				m_CUI.EditUISprite("flag", $"flag_USA");
                break;
            case COptionControl.E_LANG.LANG_JAP:
				m_CUI.EditUISprite("flag", $"flag_jpn");
				break;
            case COptionControl.E_LANG.LANG_CHI:
				m_CUI.EditUISprite("flag", $"flag_CHN");
				break;
            case COptionControl.E_LANG.LANG_THA:
				m_CUI.EditUISprite("flag", $"flag_tha");
				break;
            case COptionControl.E_LANG.LANG_FRA:
				m_CUI.EditUISprite("flag", $"flag_fra");
				break;
            case COptionControl.E_LANG.LANG_RUS:
				m_CUI.EditUISprite("flag", $"comment_box");
				break;
            case COptionControl.E_LANG.LANG_GER:
				m_CUI.EditUISprite("flag", $"flag_ger");
				break;
            case COptionControl.E_LANG.LANG_IND:
				m_CUI.EditUISprite("flag", $"flag_indonesia_3_2_");
				break;
        }

        // 버젼 표시
        m_CUI.EditUILabelText("txt_version", ResourceSwitcher.GetCurrentVersionName());

        // The Google button is always shown here, and its label is set by authentication state.
        // All three platform icons are hidden.
        m_CUI.ActiveUI("Btt_google_logout", true);
        SetTextGoogleLogin();
        m_CUI.ActiveUI("icon_google", false);
        m_CUI.ActiveUI("icon_gamecenter", false);
        m_CUI.ActiveUI("icon_gamecircle", false);
        // The label is moved to x = 0 in its parent's local space while y and z are kept, filling
        // the space the hidden icons leave.
        Vector3 pos = m_CUI.GetLocalPosition("Label_login_google");
        pos.x = 0;
        m_CUI.SetLocalPosition("Label_login_google", pos);
    }

    /// <summary>
    /// Public so the label can be refreshed after the login state changes. It picks one of two text
    /// ids by authentication state and shows the localized text.
    /// </summary>
    public void SetTextGoogleLogin()
    {
        CLanguageControl coanLang = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        if (CSingleton<CClient>.Instance.IsSociallocalUserauthenticated())
        {
            m_CUI.EditUILabelText("Label_login_google", coanLang.GetText(10000103));
        }
        else
        {
            m_CUI.EditUILabelText("Label_login_google", coanLang.GetText(10000286));
        }
    }


    /// <summary>
    /// Always returns false and does nothing else.
    /// </summary>
    public override bool Escape()
    {
        return false;
    }
    void Update()
    {
    }

    /// <summary>
    /// Makes a checkbox group act as a radio group. After waiting fDelay seconds it reads whether
    /// objecName is checked. It then walks indexes 1 to optionLength, built with the header, and
    /// clears every other box only when objecName is checked. Trace for objecName BGM_Checkbox02,
    /// header BGM_Checkbox0 and length 2: if 02 is checked, 01 is cleared and the count is 1. If 02
    /// was just unchecked and 01 is also clear, the count is 0 and 02 is checked again, so a group
    /// never ends with no box checked.
    /// </summary>
    IEnumerator EH_btn_radio(string objecName, string objectNameHeader, short optionLength, float fDelay)
    {
        // 잠시 대기후 다른 자식들 체크 표시 모두 해지
        yield return new WaitForSeconds(fDelay);
        // State is read once, after the delay, so a later change to this box during the loop does
        // not alter the decision to clear the others.
        bool bUIChecked = m_CUI.GetUICheckbox(objecName);
        short ssCheckCount = 0;
        for (int i = 1; i <= optionLength; ++i)
        {
            // The built names are compared with objecName as strings, so header plus index must
            // give exactly the button names used in Start.
            string strTempCheckName = m_CUI.SbString(objectNameHeader, i);
            if (bUIChecked == true && objecName != strTempCheckName)
            {
                // 다른 객체들 체크 해제
                m_CUI.SetUICheckbox(strTempCheckName, false);
            }
            // The count is read after the clearing step, so it counts what remains checked, not
            // what was checked before.
            if (m_CUI.GetUICheckbox(strTempCheckName) == true)
                ssCheckCount += 1;

            // 버튼 이펙트 시간 조정
            m_CUI.SetUICheckboxTweenTime(strTempCheckName, 0.2f);
        }
        // This catches the case where the one checked box was clicked off, or none was checked at
        // start; objecName is then checked.
        if (ssCheckCount == 0)
            m_CUI.SetUICheckbox(objecName, true);
    }

    /// <summary>
    /// Maps a checkbox name to an option value. Graphic, sound, FX, alarm and language also call
    /// the option control's setter to apply the change. Control and vibration only store the field.
    /// A name with no case changes nothing, but SaveAccount below still runs, so every call saves.
    /// </summary>
    void EH_btn_option_value(string objectName)
    {
        COptionControl optionControl = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        switch (objectName)
        {
            case "graphic_Checkbox01":// 그래픽 버튼 
                optionControl.eGraphic = COptionControl.E_GRAPHIC.GRAPHIC_HIGH;
                optionControl.SetGraphic();
                break;
            case "graphic_Checkbox02":// 그래픽 버튼 
                optionControl.eGraphic = COptionControl.E_GRAPHIC.GRAPHIC_NORMAL;
                optionControl.SetGraphic();
                break;
            case "graphic_Checkbox03":// 그래픽 버튼 
                optionControl.eGraphic = COptionControl.E_GRAPHIC.GRAPHIC_LOW;
                optionControl.SetGraphic();
                break;
            case "BGM_Checkbox01":// 배경음 버튼 
                optionControl.eSound = COptionControl.E_SOUND.SOUND_ON;
                optionControl.SetSound();
                break;
            case "BGM_Checkbox02":// 배경음 버튼 
                optionControl.eSound = COptionControl.E_SOUND.SOUND_OFF;
                optionControl.SetSound();
                break;
            case "FXS_Checkbox01":// fx음 버튼
                optionControl.eFx = COptionControl.E_FX.FX_ON;
                // The string sent is derived from the value just assigned: FX_ON gives "true" and
                // FX_OFF gives "false". This call comes before SetFX.
                AndroidManager.Instance.requestSetFX(optionControl.eFx == COptionControl.E_FX.FX_ON ? "true" : "false");
                optionControl.SetFX();
                break;
            case "FXS_Checkbox02":// fx음 버튼
                optionControl.eFx = COptionControl.E_FX.FX_OFF;
                AndroidManager.Instance.requestSetFX(optionControl.eFx == COptionControl.E_FX.FX_ON ? "true" : "false");
                optionControl.SetFX();
                break;
            case "event_Checkbox01":// 알림 버튼 
                optionControl.eAlaram = COptionControl.E_ALARM.ALARM_ON;
                optionControl.SetAlarm();
                break;
            case "event_Checkbox02":// 알림 버튼 
                optionControl.eAlaram = COptionControl.E_ALARM.ALARM_OFF;
                optionControl.SetAlarm();
                break;
            // Lang_Checkbox names are keys built by EH_btn_option_lang, not buttons wired in
            // Start. Each language case acts only when the language differs. Picking the current
            // one skips the sprite update and SetLang, though the account is still saved.
            case "Lang_Checkbox01":
                if (optionControl.eLang != COptionControl.E_LANG.LANG_KOR)
                {
                    optionControl.eLang = COptionControl.E_LANG.LANG_KOR;
                    m_CUI.EditUISprite("flag", "flag_kor");
                    optionControl.SetLang();
                }
                break;
            case "Lang_Checkbox02":
                if (optionControl.eLang != COptionControl.E_LANG.LANG_ENG)
                {
                    optionControl.eLang = COptionControl.E_LANG.LANG_ENG;
                    m_CUI.EditUISprite("flag", $"flag_USA");
                    optionControl.SetLang();
                }
                break;
            case "Lang_Checkbox03":
                if (optionControl.eLang != COptionControl.E_LANG.LANG_JAP)
                {
                    optionControl.eLang = COptionControl.E_LANG.LANG_JAP;
                    m_CUI.EditUISprite("flag", $"flag_jpn");
                    optionControl.SetLang();
                }
                break;
            case "Lang_Checkbox04":
                if (optionControl.eLang != COptionControl.E_LANG.LANG_CHI)
                {
                    optionControl.eLang = COptionControl.E_LANG.LANG_CHI;
                    m_CUI.EditUISprite("flag", $"flag_CHN");
                    optionControl.SetLang();
                }
                break;
            case "Lang_Checkbox05":
                if (optionControl.eLang != COptionControl.E_LANG.LANG_THA)
                {
                    optionControl.eLang = COptionControl.E_LANG.LANG_THA;
                    m_CUI.EditUISprite("flag", $"flag_tha");
                    optionControl.SetLang();
                }
                break;
            case "Lang_Checkbox06":
                if (optionControl.eLang != COptionControl.E_LANG.LANG_FRA)
                {
                    optionControl.eLang = COptionControl.E_LANG.LANG_FRA;
                    m_CUI.EditUISprite("flag", $"flag_fra");
                    optionControl.SetLang();
                }
                break;
            case "Lang_Checkbox07":
                if (optionControl.eLang != COptionControl.E_LANG.LANG_RUS)
                {
                    optionControl.eLang = COptionControl.E_LANG.LANG_RUS;
                    m_CUI.EditUISprite("flag", $"comment_box");
                    optionControl.SetLang();
                }
                break;
            case "Lang_Checkbox08":
                if (optionControl.eLang != COptionControl.E_LANG.LANG_GER)
                {
                    optionControl.eLang = COptionControl.E_LANG.LANG_GER;
                    m_CUI.EditUISprite("flag", $"flag_ger");
                    optionControl.SetLang();
                }
                break;
            case "Lang_Checkbox09":
                if (optionControl.eLang != COptionControl.E_LANG.LANG_IND)
                {
                    optionControl.eLang = COptionControl.E_LANG.LANG_IND;
                    m_CUI.EditUISprite("flag", $"flag_indonesia_3_2_");
                    optionControl.SetLang();
                }
                break;
            // No setter is called for control or vibration, so the new value takes effect only
            // where other code reads the field.
            case "control_Checkbox01":// 조작 버튼 
                optionControl.eControl = COptionControl.E_CONTROL.CONTROL_FIX;
                break;
            case "control_Checkbox02":
                optionControl.eControl = COptionControl.E_CONTROL.CONTROL_FREE;
                break;
            case "Vibration_Checkbox01": // 진동 버튼 
                optionControl.eVibrate = COptionControl.E_VIBRATE.VIBRATE_ON;
                break;
            case "Vibration_Checkbox02":
                optionControl.eVibrate = COptionControl.E_VIBRATE.VIBRATE_OFF;
                break;
        }
        // 값에 따른 옵션 설정 저장
        CSingleton<CFileControl>.Instance.SaveAccount();
    }

    // 그래픽 버튼 클릭시
    void EH_btn_option_graphic(object data)
    {
        // The data argument is the clicked button's GameObject; its name feeds both the radio
        // coroutine and the option switch. The option is written at once, while the radio check
        // runs after 0.02 seconds.
        StartCoroutine(EH_btn_radio(((GameObject)data).name, "graphic_Checkbox0", 3, 0.02f));
        EH_btn_option_value(((GameObject)data).name);

    }
    // BGM 버튼 클릭시
    void EH_btn_option_bgm(object data)
    {
        StartCoroutine(EH_btn_radio(((GameObject)data).name, "BGM_Checkbox0", 2, 0.02f));
        EH_btn_option_value(((GameObject)data).name);
    }
    // 효과음 버튼 클릭시
    void EH_btn_option_fsx(object data)
    {
        StartCoroutine(EH_btn_radio(((GameObject)data).name, "FXS_Checkbox0", 2, 0.02f));
        EH_btn_option_value(((GameObject)data).name);
    }
    // 알림 버튼 클릭시
    void EH_btn_option_event(object data)
    {
        // The alarm, battle, control and vibration handlers wait 0.2 seconds before the radio
        // update, ten times the 0.02 used for graphic, BGM and FX.
        StartCoroutine(EH_btn_radio(((GameObject)data).name, "event_Checkbox0", 2, 0.2f));
        EH_btn_option_value(((GameObject)data).name);
    }
    // 배틀 초대 버튼 클릭시
    void EH_btn_option_battle(object data)
    {
        // No wiring in Start targets this handler, and EH_btn_option_value has no case for
        // invite_Checkbox names. For such a name it only saves the account.
        StartCoroutine(EH_btn_radio(((GameObject)data).name, "invite_Checkbox0", 2, 0.2f));
        EH_btn_option_value(((GameObject)data).name);
    }
    // 조작 버튼 클릭시
    void EH_btn_option_control(object data)
    {
        StartCoroutine(EH_btn_radio(((GameObject)data).name, "control_Checkbox0", 2, 0.2f));
        EH_btn_option_value(((GameObject)data).name);
    }
    // 진동 버튼 클릭시
    void EH_btn_option_vibration(object data)
    {
        StartCoroutine(EH_btn_radio(((GameObject)data).name, "Vibration_Checkbox0", 2, 0.2f));
        EH_btn_option_value(((GameObject)data).name);
    }

    /// <summary>
    /// Builds the language chooser as a second popup. The "_lang" suffix is given to AddDynamicUI
    /// and joined to every name looked up afterward. Each language button gets EH_btn_option_lang
    /// as its click handler and its language enum as click data. That data is how the handler
    /// learns which language was chosen.
    /// </summary>
    void EH_btn_popup_lang()
    {
        GameObject clone = Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/demong_Flag_set")) as GameObject;
        string attack = "_lang";
        // 기본 ui 이벤트 처리
        m_CUI.AddDynamicUI(clone.transform, "Anchor", attack);
        // The popup is registered with child id none, unlike the option popup. Its name here must
        // equal the literal that RemovePopupUI and EH_btn_option_lang remove.
        m_CUI.AddPopupUI(m_CUI.SbString("demong_Flag_set(Clone)", attack), CChildUI.EChildID.none);
        m_CUI.EditButtonLinkScript(m_CUI.SbString("Btt_langage_kor", attack), this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction(m_CUI.SbString("Btt_langage_kor", attack), "EH_btn_option_lang", UIButtonMessage.Trigger.OnClick);
        m_CUI.SetUIData(m_CUI.SbString("Btt_langage_kor", attack), COptionControl.E_LANG.LANG_KOR, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkScript(m_CUI.SbString("Btt_langage_JPN", attack), this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction(m_CUI.SbString("Btt_langage_JPN", attack), "EH_btn_option_lang", UIButtonMessage.Trigger.OnClick);
        m_CUI.SetUIData(m_CUI.SbString("Btt_langage_JPN", attack), COptionControl.E_LANG.LANG_JAP, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkScript(m_CUI.SbString("Btt_langage_USA", attack), this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction(m_CUI.SbString("Btt_langage_USA", attack), "EH_btn_option_lang", UIButtonMessage.Trigger.OnClick);
        m_CUI.SetUIData(m_CUI.SbString("Btt_langage_USA", attack), COptionControl.E_LANG.LANG_ENG, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkScript(m_CUI.SbString("Btt_langage_chi", attack), this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction(m_CUI.SbString("Btt_langage_chi", attack), "EH_btn_option_lang", UIButtonMessage.Trigger.OnClick);
        m_CUI.SetUIData(m_CUI.SbString("Btt_langage_chi", attack), COptionControl.E_LANG.LANG_CHI, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkScript(m_CUI.SbString("Btt_langage_tha", attack), this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction(m_CUI.SbString("Btt_langage_tha", attack), "EH_btn_option_lang", UIButtonMessage.Trigger.OnClick);
        m_CUI.SetUIData(m_CUI.SbString("Btt_langage_tha", attack), COptionControl.E_LANG.LANG_THA, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkScript(m_CUI.SbString("Btt_langage_fra", attack), this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction(m_CUI.SbString("Btt_langage_fra", attack), "EH_btn_option_lang", UIButtonMessage.Trigger.OnClick);
        m_CUI.SetUIData(m_CUI.SbString("Btt_langage_fra", attack), COptionControl.E_LANG.LANG_FRA, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkScript(m_CUI.SbString("Btt_langage_rus", attack), this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction(m_CUI.SbString("Btt_langage_rus", attack), "EH_btn_option_lang", UIButtonMessage.Trigger.OnClick);
        m_CUI.SetUIData(m_CUI.SbString("Btt_langage_rus", attack), COptionControl.E_LANG.LANG_RUS, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkScript(m_CUI.SbString("Btt_langage_ger", attack), this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction(m_CUI.SbString("Btt_langage_ger", attack), "EH_btn_option_lang", UIButtonMessage.Trigger.OnClick);
        m_CUI.SetUIData(m_CUI.SbString("Btt_langage_ger", attack), COptionControl.E_LANG.LANG_GER, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkScript(m_CUI.SbString("Btt_langage_ind", attack), this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction(m_CUI.SbString("Btt_langage_ind", attack), "EH_btn_option_lang", UIButtonMessage.Trigger.OnClick);
        m_CUI.SetUIData(m_CUI.SbString("Btt_langage_ind", attack), COptionControl.E_LANG.LANG_IND, UIButtonMessage.Trigger.OnClick);
        // This close button targets this class's RemovePopupUI, which removes only the flag popup
        // and leaves the options popup open.
        m_CUI.EditButtonLinkScript(m_CUI.SbString("Btt_close", attack), this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction(m_CUI.SbString("Btt_close", attack), "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
    }

    // 언어 버튼 클릭시
    void EH_btn_option_lang(object data)
    {
        if (m_CUI.GetUIData(((GameObject)data).name, UIButtonMessage.Trigger.OnClick) == null)
            return;

        // The data was stored as an E_LANG value, so it is cast straight back. The switch keeps
        // the same order as the Lang_Checkbox cases, so LANG_JAP maps to Lang_Checkbox03.
        COptionControl.E_LANG nLang = (COptionControl.E_LANG)m_CUI.GetUIData(((GameObject)data).name, UIButtonMessage.Trigger.OnClick);
        switch (nLang)
        {
            case COptionControl.E_LANG.LANG_KOR:
                EH_btn_option_value("Lang_Checkbox01");
                break;
            case COptionControl.E_LANG.LANG_ENG:
                EH_btn_option_value("Lang_Checkbox02");
                break;
            case COptionControl.E_LANG.LANG_JAP:
                EH_btn_option_value("Lang_Checkbox03");
                break;
            case COptionControl.E_LANG.LANG_CHI:
                EH_btn_option_value("Lang_Checkbox04");
                break;
            case COptionControl.E_LANG.LANG_THA:
                EH_btn_option_value("Lang_Checkbox05");
                break;
            case COptionControl.E_LANG.LANG_FRA:
                EH_btn_option_value("Lang_Checkbox06");
                break;
            case COptionControl.E_LANG.LANG_RUS:
                EH_btn_option_value("Lang_Checkbox07");
                break;
            case COptionControl.E_LANG.LANG_GER:
                EH_btn_option_value("Lang_Checkbox08");
                break;
            case COptionControl.E_LANG.LANG_IND:
                EH_btn_option_value("Lang_Checkbox09");
                break;
            default:
                break;
        }
        // Runs after any enum value, including one with no case, so every click that carries data
        // closes the popup.
        m_CUI.RemovePopupUI("demong_Flag_set(Clone)_lang");
    }

    /// <summary>
    /// Linked by name from the flag popup's close button and from the logout confirmation popups,
    /// so its name must not change.
    /// </summary>
    void RemovePopupUI()
    {
        m_CUI.RemovePopupUI($"demong_Flag_set(Clone)_lang");
    }
    /// <summary>
    /// Opens the coupon dialog through the plugin call; nothing here waits for or reads its result.
    /// </summary>
    void EH_btn_Coupon()
    {
		IgaworksUnityPluginAOS.Coupon.showCouponDialog(true);
	}
    /// <summary>
    /// Asks m_CUI to handle the Google login step in option mode. Only when that returns true does
    /// it show an OK/No confirmation. OK calls onLogoutGoogle and No calls RemovePopupUI, both
    /// found by name on the targets passed.
    /// </summary>
    void EH_btn_Logout_GooglePlay()
    {
        if (!m_CUI.EH_btn_Login_GooglePlay(CUI.e_GoogleLogin.option))
            return;

        CLanguageControl coanLang = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
       
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(coanLang.GetText(10006023), null, "onLogoutGoogle", "RemovePopupUI", this, m_CUI, m_CUI);
    }
    /// <summary>
    /// Same confirmation as the Google path, with the same text id, but with no login check first.
    /// OK leads to onLogoutGuest.
    /// </summary>
    void EH_btn_Logout_Guest()
    {
        CLanguageControl coanLang = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(coanLang.GetText(10006023), null, "onLogoutGuest", "RemovePopupUI", this, m_CUI, m_CUI);
    }
    void onLogoutGoogle()
    {
        CSingleton<CFileControl>.Instance.onLogoutGoogle();
    }

    /// <summary>
    /// Closes the confirmation popup and resets the login type to none. It saves the account with
    /// that value, then clears the save-data flag and resets user info. Because the save comes
    /// first, this call does not write the reset user info. A final OK popup passes two callback
    /// names on to m_CUI.
    /// </summary>
    void onLogoutGuest()
    {
        m_CUI.RemovePopupUI("popup_set_ok_no(Clone)");
		CSingleton<CFileControl>.Instance.eLoginType = CFileControl.e_LoginType.none;
		CSingleton<CFileControl>.Instance.SaveAccount();

		CSingleton<CFileControl>.Instance.bExistSaveData = false;
		CSingleton<CClient>.Instance.pUser.pUserInfo.AdminReset();

		CLanguageControl coanLang = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(coanLang.GetText(10006024), "kakaoLogout", "ReStartGame", m_CUI);
    }
    /// <summary>
    /// A new Guid is made on each click and passed to the purchase check, so no two requests share
    /// one.
    /// </summary>
    void EH_btn_RestorePurChases()
    {
        BillingManager.Instance.CheckPurchase(System.Guid.NewGuid());
    }

}
