/*
 * Reacts to string callbacks about device and app state and keeps the name-keyed UI registries of
 * the partial CUI class. Callbacks usually carry '|'-separated fields, and each either updates
 * option or user-info state, sets a global flag, or raises a popup whose buttons call methods of
 * this class by name. AddDynamicUI registers spawned UI and RemoveDynamicUI tears it down, both
 * keeping m_dicUI and the per-kind dictionaries in step before starting a joypad update coroutine.
 * Lookups go through Set* helpers that cache the last hit in m_p* fields, which the Get* and mute
 * methods then read, so those fields must be cleared whenever their objects are destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;

public partial class CUI : MonoBehaviour {

	private void EH_btn_TrycheckNetworkStateFile() {
		// The OK popup is closed first so the retry does not stack a second popup on the old one.
		EH_btn_popup_set_ok_OK();
		CSingleton<CFileControl>.Instance.NetworkStateCheckTry();
    }
	private void onCheckNetworkStateFile(string strResult) {
		CLanguageControl pLanguage = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		
		EH_btn_popup_empty();
		
		// An empty result or any result containing "TYPE_NONE" counts as no network, and the
		// popup's button calls RemovePopupUI; every other result is accepted.
		if (string.IsNullOrEmpty(strResult) || strResult.Contains("TYPE_NONE")) {
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(pLanguage.GetText(10006028), null, "RemovePopupUI", this);
		} else {
			CSingleton<CFileControl>.Instance.NetworkStateCheckOK();			
		}
	}


	#region function

	//KITKAT RUNTIME
	private void onCheckRuntimeMode(string strValue) {
		
		// Expects "code|a.b.c"; any missing part returns without touching bKitkat_ArtRuntime, but
		// a non-numeric code makes int.Parse throw.
		if (string.IsNullOrEmpty(strValue)) {
			return;
		}
		
		string[] strSplitRuntime = strValue.Split('|');
		
		if (strSplitRuntime == null) {
			return;
		}
		if (strSplitRuntime.Length < 2) {
			return;
		}
		
		int iOSVersionCode = int.Parse(strSplitRuntime[0]);
		
		// Only a first field of exactly 19 goes on to the version comparison.
		if (iOSVersionCode != 19) {
			return;
		}
		
		string strAndroidVersion = strSplitRuntime[1];
		string[] strSplitVersion = {"2", "0", "0"};
		string[] strSplitAndroidVersion = strAndroidVersion.Split('.');
		// Both versions are packed into one comparable integer, and a single-digit part is scaled
		// by ten first, so 9 counts as 90. Example: "4.4.2" gives 40, 40, 20 and packs to 404020;
		// the threshold "2.0.0" gives 20, 0, 0 and packs to 200000, so the flag is set.
		if (strSplitAndroidVersion.Length == 3 && strSplitVersion.Length == 3) {
		
			int android1 = int.Parse(strSplitAndroidVersion[0]);
			if (android1 < 10) {
				android1 = android1 * 10;
			}
			int android2 = int.Parse(strSplitAndroidVersion[1]);
			if (android2 < 10) {
				android2 = android2 * 10;
			}
			int android3 = int.Parse(strSplitAndroidVersion[2]);
			if (android3 < 10) {
				android3 = android3 * 10;
			}
			
			int version1 = int.Parse(strSplitVersion[0]);
			if (version1 < 10) {
				version1 = version1 * 10;
			}
			int version2 = int.Parse(strSplitVersion[1]);
			if (version2 < 10) {
				version2 = version2 * 10;
			}
			int version3 = int.Parse(strSplitVersion[2]);
			if (version3 < 10) {
				version3 = version3 * 10;
			}
			
			int iAndroidVersionCode = (android1 * 10000) + (android2 * 100) + android3;
			int iVersionCode = (version1 * 10000) + (version2 * 100) + version3;
			
			// The flag is only ever set to true here; a lower version leaves any earlier value in
			// place.
			if (iVersionCode <= iAndroidVersionCode) {
				CSingleton<CGlobalUI>.Instance.bKitkat_ArtRuntime = true;
			}
		}
	}
	
	
	private void onCheckPermissionMovie(string strValue) {
		
		if (string.IsNullOrEmpty(strValue)) {
			return;
		}
		
		// Only the exact string "YES" plays the ad. The first live screen singleton in the order
		// main, result, gameplay handles it, and if none exists nothing happens.
		if (strValue == "YES") {
			if (CSingletonMono<CMainUI>.Instance != null) {
				CSingletonMono<CMainUI>.Instance.GoMovie_Ad();
			} else if (CSingletonMono<CResultUI>.Instance != null) {
				CSingletonMono<CResultUI>.Instance.GoMovie_Ad();
			} else if (CSingletonMono<CGamePlayUI>.Instance != null) {
				CSingletonMono<CGamePlayUI>.Instance.GoMovie_Ad();
			}
		}
    }
	
	
   	public void UpdateChatText() {
		
		string pText = GetUILabelText("ChatTextListUILabel");
		
		// The chat list hides once 3 seconds pass with no new text; m_fChatTextTime is refreshed
		// each time a new line is seen.
		if (m_fChatTextTime + 3f < Time.time) {
			ActiveUI("ChatTextList", false, true);
		}
		
		if (pText == null) return;
		if (pText == string.Empty) return;
		
		// Unchanged text is ignored, so the show/refresh logic runs once per change of the label.
		if (m_strChatText == pText) return;
		
		string pString = string.Empty;
		
		if (m_strChatText == string.Empty) {
			
			m_fChatTextTime = Time.time;
			ActiveUI("ChatTextList", true, true);

			// The first message skips a leading prefix as long as the clock's time string, which
			// leaves the message body.
			int iBackTextCount = CSingleton<CClock>.Instance.GetTimeString().Length;
			pString = pText.Substring(iBackTextCount, pText.Length - iBackTextCount);
			
		} else {
		
			// Later changes scan backwards for the last newline and take the text after it, again
			// skipping the time-string prefix, so only the newest line is extracted.
			for (int i = pText.Length; i > 0; i--) {
				if (pText[i - 1] == '\n') {
					m_fChatTextTime = Time.time;
					ActiveUI("ChatTextList", true, true);					
					
					int iBackTextCount = CSingleton<CClock>.Instance.GetTimeString().Length;
					pString = pText.Substring(i + iBackTextCount, pText.Length - (i + iBackTextCount));
					break;
				}
			}
		}

		// Stored as the full label text so the next frame can tell whether anything changed.
		m_strChatText = pText;
	}
	
	public void onCheckApp(string strValue) {
		
		if (string.IsNullOrEmpty(strValue)) {
			return;
		}
		
		// The disconnection popup starts before the fields are checked, so any non-empty value
		// freezes the game, even one too short to log.
		StartCoroutine(PopupDissconnectionApp(0f));
		
		// Expected format is "package|appname|language"; fields beyond the third are ignored.
		string[] strSplitApp = strValue.Split('|');

		if (strSplitApp == null) {
			return;
		}
		
		if (strSplitApp.Length < 3) {
			return;
		}
		
		// Nickname and app name are URL-escaped as UTF-8, and the device identifier is encrypted
		// before it is added to the form.
		string nickName = WWW.EscapeURL(CSingleton<CClient>.Instance.pUser.pUserInfo.strName, UTF8Encoding.UTF8);
		WWWForm form = new WWWForm();
        form.AddField("user", CEncryptor.EncryptStringToString(SystemInfo.deviceUniqueIdentifier, "UserID"));
        form.AddField("nickname", nickName);
		form.AddField("packagename", strSplitApp[0]);
		form.AddField("appname", WWW.EscapeURL(strSplitApp[1], UTF8Encoding.UTF8));
		form.AddField("platform", Application.platform.ToString());
		form.AddField("language", strSplitApp[2]);
		form.AddField("identifier", "com.calmetro.demonghunter"); //IdentifierName
		// The POST starts as soon as the WWW object is built; the result is not waited for or
		// read.
		WWW www = new WWW("http://203.0.113.10/log/logger.php", form);
    }
	
	public void onCheckEarphoneOn(string strValue) {
		
		COptionControl pOption = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
		// The raw string goes to the option control unparsed; its meaning is decided there.
		pOption.SetEarphone(strValue);	
    }
	
	//RINGER MODE
	public void onCheckRingerModeOn(string strValue) {
		
		COptionControl pOption = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
		pOption.SetRingerMode(strValue);
    }
	
	protected void OnApplicationPause(bool pauseStatus) {
		
		// Resetting the process tick and the call counter restarts the onCheckTime drift measure,
		// and pushing the start time 10 s ahead skips drift checks while the app settles after a
		// pause or resume.
		m_lOnCheckTimeStartProcessTick = 0;
		m_iOnCheckTimeSystemTime = 0;
		m_fOnCheckTimeStartTime = Time.time + 10f; //takeTimeA
		
		// Pausing ends the plugin session and resuming starts a new one; both paths ask the device
		// for an app check.
		if (pauseStatus) {
			IgaworksUnityPluginAOS.Common.endSession();
			requestCheckApp();
		} else {
			IgaworksUnityPluginAOS.Common.startSession();
			requestCheckApp();
		}
	
		// The joypad manager is reinitialised after every pause change.
		StartCoroutine(CSingletonMono<JoypadManager>.newInstance.InputJoyPadUpdateTry(0.1f, JoypadManager.e_TryType.init, string.Empty));
	}

	protected void requestCheckApp() {
	
		// No app check is requested while the patch scene is loaded.
		if (m_strThisScene == CDefine.strScenePatch) return;

		AndroidManager.Instance.requestCheckApp();
	}

	private void ReStartGame(object data) {

		string strData = string.Empty;
		
		// data is the clicked button's GameObject; its OnClick data string, if any, chooses the
		// restart path.
		if (GetUIData(((GameObject)data).name, UIButtonMessage.Trigger.OnClick) != null) {
			strData = (string)GetUIData(((GameObject)data).name, UIButtonMessage.Trigger.OnClick);
		}
		
		// The "kakaoLogout" marker resets both patch states to versionCheck with no delay and
		// reloads the patch scene; any other value returns to the title scene.
		if (!string.IsNullOrEmpty(strData) && strData == "kakaoLogout") {

			CSingleton<CState>.Instance.m_ePatchState = CState.E_PATCH_STATE.versionCheck;
			CSingleton<CState>.Instance.m_eNextPatchState = CState.E_PATCH_STATE.versionCheck;
			CSingleton<CState>.Instance.m_fPatchStateDelayTime = 0;
			StartCoroutine(LoadScene(CDefine.strScenePatch, 0f));
		} else {
			StartCoroutine(LoadScene(CDefine.strSceneTitle, 0f));
		}
		
	}

	public void LoadFromFileControl() {
		// Both loads start as separate coroutines with no ordering between them.
		StartCoroutine(CSingleton<CRandomTable>.Instance.Init());
		StartCoroutine(CSingleton<Table.CTableForbiddenNames>.Instance.LoadFromFile());
	}

	//ChildUI Add To ParentsUI [strParent, strIndex]
	public bool AddDynamicUI(Component pComponent, string strParent, string strIndex = "") {
		
		if (m_dicUI == null) {
			return false;
		}

		if (pComponent == null) {
			return false;
		}
		
		// A UIPanel is added only when neither the new component nor the registered parent or any
		// of its ancestors already has one.
		bool bCheckPanel = true;
		
		//UIPanel
		if (pComponent.GetComponent(typeof(UIPanel)) != null) {
			bCheckPanel = false;
		}

		if (m_dicUI.ContainsKey(strParent)) {
			Component pParentsUI = m_dicUI[strParent];
			for (Transform pTransform = pParentsUI.transform; pTransform != null; pTransform = pTransform.transform.parent) {
				if (pTransform.GetComponent(typeof(UIPanel)) != null) {
					bCheckPanel = false;
				}
			}
		}
		
		if (bCheckPanel) {
			pComponent.gameObject.AddComponent(typeof(UIPanel));
		}

		//CHILD UI BIND "UI INDEX NAME"
		List<string> indexList = new List<string>();
		// Suffixed names are collected before any renaming, so each child gets strIndex appended
		// exactly once. The array includes the root component itself and inactive children.
		Component[] pComponentArray1 = pComponent.GetComponentsInChildren<Component>(true);
		for (int i = 0; i < pComponentArray1.Length; i++) { 
			indexList.Add(pComponentArray1[i].name + strIndex);
		}

		for (int i = 0; i < pComponentArray1.Length; i++) { 
			
			//UI TEXT EDIT FONT AND TEXT////////////////////
			EditLanguageText(pComponentArray1[i]);

			//AUDIOSOURCE UI//////////////////////////
			AddAudioSource(pComponentArray1[i]);

			//UIButton UI/////////////////////////////
			AddUIButton(pComponentArray1[i]);

			//UIJoystick UI////////////////////////////
			AddUIJoystick(pComponentArray1[i]);

			//UIDraggablePanel UI/////////////////
			AddUIDraggablePanel(pComponentArray1[i]);

			//UIButtonMessage UI//////////////
			AddUIButtonMessage(pComponentArray1[i]);

			// New names are renamed and registered. A name already held by a plain Transform is
			// replaced by the richer component, and any other duplicate is left alone. Only the
			// root is attached under strParent.
			if (IsUIType(pComponentArray1[i])) {
				if (!m_dicUI.ContainsKey(indexList[i])) {
					pComponentArray1[i].name = indexList[i];
					m_dicUI.Add(indexList[i], pComponentArray1[i]);
					AddOriginalUIInfo(pComponentArray1[i]);
					if (pComponent == pComponentArray1[i]) {
						Attach(strParent, indexList[i]);
					}
				} else if (m_dicUI[indexList[i]].GetType() == typeof(Transform)) {
					m_dicUI.Remove(indexList[i]);
					m_dicUI.Add(indexList[i], pComponentArray1[i]);
					m_dicOriginalUIInfo.Remove(pComponentArray1[i].name);
					AddOriginalUIInfo(pComponentArray1[i]);
				}
			}
		}
		
		indexList.Clear();
		indexList = null;
		
		// The joypad manager is told about the added UI by its root name.
		StartCoroutine(CSingletonMono<JoypadManager>.newInstance.InputJoyPadUpdateTry(0.1f, JoypadManager.e_TryType.add, pComponent.name));
		return true;
	}

	public IEnumerator DeleteRemoveDynamicUIToString(object strDelayName) {
	
		// Expects "delay~key"; for example, "1.5~popup" waits 1.5 seconds and then removes
		// "popup". A string without '~' makes strArray[1] throw.
		string strSplit = (string)strDelayName;
		string[] strArray = strSplit.Split('~');
		yield return new WaitForSeconds(float.Parse(strArray[0])); //DelayDeleteTime
		RemoveDynamicUI(strArray[1]); //UIKEY
	}
	
	public IEnumerator DelayRemoveDynamicUI(float fDelay, string strUIName) { //[strUIName]
	
		yield return new WaitForSeconds(fDelay);
		RemoveDynamicUI(strUIName); //UIKEY
	}
	
	//ChildUI Remove For ParentsName. 하위 객체 삭제
	public bool RemoveDynamicUI(string strUIName) {

		// SetUI also caches the root in m_pComponent, which the steps below read.
		if (!SetUI(strUIName) || m_pComponent == null) {
			return false;
		}

		Component[] pComponentArray = m_pComponent.GetComponentsInChildren<Component>(true);
		for (int i = 0; i < pComponentArray.Length; i++) { 

			//UI
			if (m_pComponent != pComponentArray[i] && m_dicUI.ContainsKey(pComponentArray[i].name)) {
				m_dicUI.Remove(pComponentArray[i].name);
				Destroy(pComponentArray[i].gameObject);
			}

			//ORIGINALUIINFO
			if (m_dicOriginalUIInfo.ContainsKey(pComponentArray[i].name)) {
				m_dicOriginalUIInfo.Remove(pComponentArray[i].name);
			}
			
			//AUDIOSOURCE UI
			if (m_pAudioSource != pComponentArray[i] && m_dicAudioSource.ContainsKey(pComponentArray[i].name)) {
				m_dicAudioSource.Remove(pComponentArray[i].name);
				Destroy(pComponentArray[i].gameObject);
			}
			
			//UIButton UI
			if (m_pUIButton != pComponentArray[i] && m_dicUIButton.ContainsKey(pComponentArray[i].name)) {
				m_dicUIButton.Remove(pComponentArray[i].name);
				Destroy(pComponentArray[i].gameObject);
			}	
			
			//UIJoystick UI
			if (m_pUIJoystick != pComponentArray[i] && m_dicUIJoystick.ContainsKey(pComponentArray[i].name)) {
				m_dicUIJoystick.Remove(pComponentArray[i].name);
				Destroy(pComponentArray[i].gameObject);
			}
			
			//UIDraggablePanel UI
			if (m_pUIDraggablePanel != pComponentArray[i] && m_dicUIDraggablePanel.ContainsKey(pComponentArray[i].name)) {
				m_dicUIDraggablePanel.Remove(pComponentArray[i].name);
				Destroy(pComponentArray[i].gameObject);
			}
			
			//UIButtonMessage UI
			if (m_pUIButtonMessage != pComponentArray[i] && m_dicUIButtonMessage.ContainsKey(pComponentArray[i].name)) {
				m_dicUIButtonMessage.Remove(pComponentArray[i].name);
				Destroy(pComponentArray[i].gameObject);
			}
		}
		
		//UI
		if (m_dicUI.ContainsKey(strUIName)) {
			m_dicUI.Remove(strUIName);
			//Core parent object destroy
			Destroy(m_pComponent.gameObject);
		}

		//ORIGINALUIINFO
		if (m_dicOriginalUIInfo.ContainsKey(strUIName)) {
			m_dicOriginalUIInfo.Remove(strUIName);
		}
		
		//AUDIOSOURCE UI
		if (m_dicAudioSource.ContainsKey(strUIName)) {
			Destroy(m_dicAudioSource[strUIName].gameObject);
			m_dicAudioSource.Remove(strUIName);
		}
		
		//UIButton UI
		if (m_dicUIButton.ContainsKey(strUIName)) {
			m_dicUIButton.Remove(strUIName);
			// These destroy the cached m_p* fields, which only refer to strUIName's objects if the
			// matching Set* helper last looked up that key.
			Destroy(m_pUIButton.gameObject);
		}	
		
		//UIJoystick UI
		if (m_dicUIJoystick.ContainsKey(strUIName)) {
			m_dicUIJoystick.Remove(strUIName);
			Destroy(m_pUIJoystick.gameObject);
		}
		
		//UIDraggablePanel UI
		if (m_dicUIDraggablePanel.ContainsKey(strUIName)) {
			m_dicUIDraggablePanel.Remove(strUIName);
			Destroy(m_pUIDraggablePanel.gameObject);
		}
		
		//UIButtonMessage UI
		if (m_dicUIButtonMessage.ContainsKey(strUIName)) {
			m_dicUIButtonMessage.Remove(strUIName);
			Destroy(m_pUIButtonMessage.gameObject);
		}
		
		StartCoroutine(CSingletonMono<JoypadManager>.newInstance.InputJoyPadUpdateTry(0.1f, JoypadManager.e_TryType.remove, strUIName));
		// Clearing the caches stops Set* helpers from matching a destroyed object by name on the
		// next lookup.
		m_pComponent = null;
		m_pUIButton = null;
		m_pUIJoystick = null;
		m_pUIDraggablePanel = null;
		m_pUIButtonMessage = null;
		m_pAnimation = null;
		
		return true;
	}

	public IEnumerator UnityCoroutineLog(float fDelay, string strLog) {
		yield return new WaitForSeconds(fDelay);
		UnityEngine.Debug.Log(strLog);
	}

	/// <summary>
	/// The popup's OK button opens the store page and quits.
	/// </summary>
	public IEnumerator PopupVersionAgreementOK(float fDelay) {

		yield return new WaitForSeconds(fDelay);
		
		EH_btn_popup_empty();

		CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(pLangControl.GetText(10000127), null, "GoGooglePlayStore", this); 
	}

	public IEnumerator PopupAccountOverLap(float fDelay) {

		yield return new WaitForSeconds(fDelay);
		
		EH_btn_popup_empty();

		CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(pLangControl.GetText(10000128), null, "ApplicationQuit", this); 
	}
	public IEnumerator PopupCheckLVLApp(float fDelay) {

		yield return new WaitForSeconds(fDelay);
		
		EH_btn_popup_empty();
		// Setting Time.timeScale to 0 freezes scaled time, so any later coroutine waiting on
		// WaitForSeconds stalls until the scale is restored; the only way out offered is the quit
		// button.
		CSingleton<CGlobalUI>.Instance.bDissconnectionApp = true;
		CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(pLangControl.GetText(10006045), null, "GoGooglePlayStore", this);
		Time.timeScale = 0;
	}
	public IEnumerator PopupDissconnectionApp(float fDelay) {

		yield return new WaitForSeconds(fDelay);
		
		EH_btn_popup_empty();
		CSingleton<CGlobalUI>.Instance.bDissconnectionApp = true;
		CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(pLangControl.GetText(10000126), null, "ApplicationQuit", this);
		Time.timeScale = 0;
	}

	private void ApplicationQuit() {
		Application.Quit();
	} 
	
	private void GoNaverAppStore() {
		// Each store method opens a store page and then quits at once, so the game never resumes
		// from here.
		Application.OpenURL("appstore://store?version=7&action=view&productNo=1803925");
		Application.Quit();
	}

	private void GoOneStore() {
		Application.OpenURL("http://onesto.re/0000683680");
		Application.Quit();
	}

	private void GoGooglePlayStore() {
		Application.OpenURL("market://details?id=com.calmetro.demonghunter");
		Application.Quit();
	}

	protected IEnumerator WaitForCloseEmpty(float fDelay) {

		yield return new WaitForSeconds(fDelay);
		
		EH_btn_popup_empty();

		CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		// OK calls SendErrorPacket and No calls ReStartGame, both by name on this object.
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(pLangControl.GetText(10006028), null, "SendErrorPacket", "ReStartGame", this, this, this); 
	}

	public IEnumerator DelayEH_btn_popup_empty(float fDelay) {
		yield return new WaitForSeconds(fDelay);
		
		EH_btn_popup_empty();
	}

	//팝업EMPTY///////////////////////////////////////////////////////////////
	public void EH_btn_popup_empty() {
		// Popups are found by their clone name combined with sequence 9999, so each helper closes
		// only the instance created with that sequence.
		int iPopupSeq = 9999;
		RemovePopupUI(SbString("popup_set_empty(Clone)", iPopupSeq));
	}

	//팝업OK/////////////////////////////////////////////////////////////////////
	public void EH_btn_popup_set_ok_OK() {
		int iPopupSeq = 9999;
		RemovePopupUI(SbString("popup_set_ok(Clone)", iPopupSeq));
	}
	
	//팝업NO/////////////////////////////////////////////////////////////////////
	protected void EH_btn_popup_set_ok_no_OK() {
		int iPopupSeq = 9999;
		RemovePopupUI(SbString("popup_set_ok_no(Clone)", iPopupSeq));
	}
	
	public void EH_btn_popup_set_ok_no_NO() {
		int iPopupSeq = 9999;
		RemovePopupUI(SbString("popup_set_ok_no(Clone)", iPopupSeq));
	}

	/// <summary>
	/// Textures load lazily once per path; a null load result is cached too, so later calls return
	/// null without trying again.
	/// </summary>
	public Texture2D GetTexture2D(string strFile) {
		if (!m_dicTexture2D.ContainsKey(strFile)) {
			m_dicTexture2D.Add(strFile, (Texture2D)ResourceSwitcher.Load(strFile));
		}
		return m_dicTexture2D[strFile];
	}

	public void ClearTexture2D() {

		//Dictionary<tkey,tvalue>.keyCollection --> List<tkey>
		List<string> keys = new List<string>();

		// Keys are copied to a list first, because removing entries while enumerating Keys would
		// throw.
		foreach( string key in m_dicTexture2D.Keys ) {
			keys.Add(key);
		}
		for( int i = 0; i < keys.Count; ++i ) {
			m_dicTexture2D[keys[i]] = null;
			m_dicTexture2D.Remove(keys[i]);
		}

		m_dicTexture2D.Clear();
		keys.Clear();
		keys = null;
	}

	public void ClearOriginalUIInfo() {
	
		//Dictionary<tkey,tvalue>.keyCollection --> List<tkey>
		List<string> keys = new List<string>();
		
		foreach( string key in m_dicOriginalUIInfo.Keys ) {
			keys.Add(key);
		}
		for( int i = 0; i < keys.Count; ++i ) {
			m_dicOriginalUIInfo[keys[i]] = null;
			m_dicOriginalUIInfo.Remove(keys[i]);
		}
		
		m_dicOriginalUIInfo.Clear();
		keys.Clear();
		keys = null;		
	}

	private void ClearParticle() {
	
		if(m_goUIRoot == null) {
			return;
		}
	
		Component[] pComponentArray = m_goUIRoot.GetComponentsInChildren<Component>(true);

		for (int i = 0; i < pComponentArray.Length; i++) { 

			// The match is on the exact type, so only ParticleSystem components are cleared and
			// removed; their GameObjects stay.
			if (pComponentArray[i].GetType() == typeof(ParticleSystem)) {
				((ParticleSystem)pComponentArray[i]).Clear(true);
				Destroy((ParticleSystem)pComponentArray[i]);
			}
		}
   }

	protected void UpdateUI() {
	
		// Runs the per-frame UI updaters in a fixed order, ending with chat text.
		UpdateActiveUI();
		UpdateUISpriteFillAmount();
		UpdateEditUILabelTextNumber();
		UpdateRotatingUI();
		UpdateMovingUI();
		UpdateImpactUI();
		UpdateFadeUI();
		UpdateAnimationUI();
		UpdateChatText();
	}
	
	//ONLINE_TIME
	private void onCheckTime(string strValue) {
		
		if (string.IsNullOrEmpty(strValue)) {
			return;
		}
		
		string[] strSplit = strValue.Split('|');

		if (strSplit == null) {
			return;
		}
		
		// Expects "time|gold|ad|ad2|ad3", where time uses yyMMddHHmmss. Checks run only in the
		// main and gameplay scenes.
		if (strSplit.Length < 3) {
			return;
		}
		
		if (m_strThisScene != CDefine.strSceneMain && m_strThisScene != CDefine.strSceneGamePlay) {
			return;
		}
		
		if (CSingleton<CClient>.Instance.pUser != null && CSingleton<CClient>.Instance.pUser.pUserInfo != null) {
			
			CSingleton<CClient>.Instance.pUser.pUserInfo.iRemineReceivedGoldTime = int.Parse (strSplit[1]); //remain
			CSingleton<CClient>.Instance.pUser.pUserInfo.iAdPossibleOnTime = int.Parse (strSplit[2]);
			CSingleton<CClient>.Instance.pUser.pUserInfo.iAd2PossibleOnTime = int.Parse (strSplit[3]);
			CSingleton<CClient>.Instance.pUser.pUserInfo.iAd3PossibleOnTime = int.Parse (strSplit[4]);
			
			// Each flag is true once its remaining time reaches zero or below.
			CSingleton<CClient>.Instance.pUser.pUserInfo.bRemineReceivedGoldTime = CSingleton<CClient>.Instance.pUser.pUserInfo.iRemineReceivedGoldTime <= 0;
			CSingleton<CClient>.Instance.pUser.pUserInfo.bAdPossibleOnTime = CSingleton<CClient>.Instance.pUser.pUserInfo.iAdPossibleOnTime <= 0;
			CSingleton<CClient>.Instance.pUser.pUserInfo.bAd2PossibleOnTime = CSingleton<CClient>.Instance.pUser.pUserInfo.iAd2PossibleOnTime <= 0;
			CSingleton<CClient>.Instance.pUser.pUserInfo.bAd3PossibleOnTime = CSingleton<CClient>.Instance.pUser.pUserInfo.iAd3PossibleOnTime <= 0;
		}
		
		// During the 10 s grace period set by OnApplicationPause, timers still update but drift is
		// not measured.
		if (Time.time < m_fOnCheckTimeStartTime) {
			return;
		}

		//format yyMMddHHmmss
		DateTime dt = DateTime.ParseExact(strSplit[0], "yyMMddHHmmss", null);

		// The first server time and the first local time after a reset become the baselines.
		if (m_lOnCheckTimeStartSystemTick == 0) {
			m_lOnCheckTimeStartSystemTick = dt.Ticks;
		}

		if (m_lOnCheckTimeStartProcessTick == 0) {
			m_lOnCheckTimeStartProcessTick = DateTime.Now.Ticks;
		}
		
		long lTimeSystemInMilliseconds = (dt.Ticks - m_lOnCheckTimeStartSystemTick);
		TimeSpan ts = TimeSpan.FromTicks(lTimeSystemInMilliseconds);

		// The counter grows by one per call and is compared with elapsed whole seconds of local
		// time. Example: after 30 calls with 45.2 s elapsed, ceil gives 46, and |30 - 46| = 16 >
		// 10 raises the disconnection popup.
		m_iOnCheckTimeSystemTime = m_iOnCheckTimeSystemTime + 1;

		long lTimeProcessInMilliseconds = (DateTime.Now.Ticks - m_lOnCheckTimeStartProcessTick);
		ts = TimeSpan.FromTicks(lTimeProcessInMilliseconds);
		
		m_iOnCheckTimeProcessTime = (int)Mathf.Ceil((float)ts.TotalMilliseconds * 0.001f);
		
		if (Mathf.Abs(m_iOnCheckTimeSystemTime - m_iOnCheckTimeProcessTime) > 10 /*takeTimeB*/) {
			StartCoroutine(PopupDissconnectionApp(0f));
		}
	}

	public bool AddUI(Component component) {
		// Unlike AddDynamicUI, this neither renames nor replaces an existing entry; a duplicate
		// name returns false.
		if (!m_dicUI.ContainsKey(component.name)) {
			m_dicUI.Add(component.name, component);
			return true;
		} else {
			return false;
		}
	}	
	
	public bool GetUIButtonEnable(string strKey) {
		if (SetUIButton(strKey)) {
			return m_dicUIButton[strKey].isEnabled;
		}
		return false;
	}
	
	public Component GetUI(string strKey) {
		if (SetUI(strKey)) {
			return m_dicUI[strKey];
		}
		return null;
	}

	public Component GetAudioSource(string strKey) {
		if (SetAudioSource(strKey)) {
			return m_dicAudioSource[strKey];
		}
		return null;
	}
	
	public Component GetUIButton(string strKey) {
		if (SetUIButton(strKey)) {
			return m_dicUIButton[strKey];
		}
		return null;
	}

	public Component GetUIJoystick(string strKey) {
		if (SetUIJoystick(strKey)) {
			return m_dicUIJoystick[strKey];
		}
		return null;
	}

	public Component GetUIDraggablePanel(string strKey) {
		if (SetUIDraggablePanel(strKey)) {
			return m_dicUIDraggablePanel[strKey];
		}
		return null;
	}
	
	public Component GetUIButtonMessage(string strKey, UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick ) {
		if (SetUIButtonMessage(strKey, trigger)) {
			// Button messages are stored per name and then per trigger, so the same name can hold
			// one entry per trigger.
			return m_dicUIButtonMessage[strKey][trigger];
		}
		return null;
	}

	public Component GetSubUI(string strKey, string strSubKey, Type type) {
		if (SetUI(strKey)) {
			// Returns the first component in traversal order, including the root and inactive
			// children, whose name and exact type both match.
			Component[] cmpList = m_dicUI[strKey].GetComponentsInChildren<Component>(true);
			for( int i = 0; i < cmpList.Length; ++i ) {
				if (cmpList[i].name == strSubKey && cmpList[i].GetType() == type) {
					return cmpList[i];
				}
			}
		}
		return null;
	}
	
	public string InsertComma(string strInput) {
        int iLastQuotationMark = 0;
        // iLastQuotationMark is the length of the fractional tail including the dot, so commas are
        // counted from the integer part.
        if (strInput.Contains(".")) {
            iLastQuotationMark = (strInput.Length - (strInput.IndexOf(".")));
        }
       
		string strCommaInput = strInput;
		
		// Each later threshold grows by 4 to allow for the comma just inserted, which gives at
		// most four commas. Example: "1234567" becomes "1234,567" and then "1,234,567"; "12345.67"
		// has a tail of 3 and becomes "12,345.67".
		if (strCommaInput.Length > iLastQuotationMark + 3) {
			strCommaInput = strCommaInput.Insert(strCommaInput.Length - (iLastQuotationMark + 3), ",");
			if (strCommaInput.Length > iLastQuotationMark + 7) {
				strCommaInput = strCommaInput.Insert(strCommaInput.Length - (iLastQuotationMark + 7), ",");
				if (strCommaInput.Length > iLastQuotationMark + 11) {
					strCommaInput = strCommaInput.Insert(strCommaInput.Length - (iLastQuotationMark + 11), ",");	
					if (strCommaInput.Length > iLastQuotationMark + 15) {
						strCommaInput = strCommaInput.Insert(strCommaInput.Length - (iLastQuotationMark + 15), ",");	
					}
				}
			}
		}
		return strCommaInput;
	}

	private bool SetUI(string strKey) {
		if (m_dicUI == null) {
			return false;
		}
		// The one-slot cache matches by name. On a miss it is cleared, and it is filled only if
		// the key exists, so the cache never holds an entry from a failed lookup.
		if (m_pComponent != null && m_pComponent.name == strKey) {
			return true;
		}
		m_pComponent = null;
		if (m_dicUI.ContainsKey(strKey)) {
			m_pComponent = m_dicUI[strKey];
			return true;
		}
		return false;
	}

	private bool SetAudioSource(string strKey) {
		if (m_pAudioSource != null && m_pAudioSource.name == strKey) {
			return true;
		}
		m_pAudioSource = null;
		if (m_dicAudioSource.ContainsKey(strKey)) {
			m_pAudioSource = m_dicAudioSource[strKey];
			return true;
		}
		return false;
	}

	private bool SetUIButton(string strKey) {
		if (m_pUIButton != null && m_pUIButton.name == strKey) {
			return true;
		}
		m_pUIButton = null;
		if (m_dicUIButton.ContainsKey(strKey)) {
			m_pUIButton = m_dicUIButton[strKey];
			return true;
		}
		return false;
	}

	private bool SetUIJoystick(string strKey) {
		if (m_pUIJoystick != null && m_pUIJoystick.name == strKey) {
			return true;
		}
		m_pUIJoystick = null;
		if (m_dicUIJoystick.ContainsKey(strKey)) {
			m_pUIJoystick = m_dicUIJoystick[strKey];
			return true;
		}
		return false;
	}

	private bool SetUIDraggablePanel(string strKey) {
		if (m_pUIDraggablePanel != null && m_pUIDraggablePanel.name == strKey) {
			return true;
		}
		m_pUIDraggablePanel = null;
		if (m_dicUIDraggablePanel.ContainsKey(strKey)) {
			m_pUIDraggablePanel = m_dicUIDraggablePanel[strKey];
			return true;
		}
		return false;
	}

	private bool SetUIButtonMessage(string strKey, UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick) {
		// The cache hit also needs a matching trigger, because one name can map to several trigger
		// entries.
		if (m_pUIButtonMessage != null && m_pUIButtonMessage.name == strKey && m_pUIButtonMessage.trigger == trigger) {
			return true;
		}
		m_pUIButtonMessage = null;
		if (m_dicUIButtonMessage.ContainsKey(strKey) && m_dicUIButtonMessage[strKey].ContainsKey(trigger)) {
			m_pUIButtonMessage = m_dicUIButtonMessage[strKey][trigger];
			return true;
		}
		return false;
	}

	private Animation GetAnimation(string strKey) {
		if (m_dicAnimation.ContainsKey(strKey)) {
			return m_dicAnimation[strKey];
		}
		return null;
	}

	private bool SetAnimation(string strKey) {
		if (m_pAnimation != null && m_pAnimation.name == strKey) {
			return true;
		}
		m_pAnimation = null;
		if (m_dicAnimation.ContainsKey(strKey)) {
			m_pAnimation = m_dicAnimation[strKey];
			return true;
		}
		return false;
	}

	public void SetAudioSourceMute(string strKey, bool bMute) {
		// GetAudioSource fills m_pAudioSource through SetAudioSource, which the next line then
		// uses.
		if (GetAudioSource(strKey) == null) {
			return;
		}
		m_pAudioSource.mute = bMute;
	}

	public void SetAllAudioSourceMute(bool bMute) {
		// Only each value's mute property is changed, so enumerating Keys while doing so is
		// allowed.
		foreach (string strKey in m_dicAudioSource.Keys) {
			if (m_dicAudioSource.ContainsKey(strKey)) {
				m_dicAudioSource[strKey].mute = bMute;
			}
		}
	}
	
	///////////////////////////////////////////////////////////////////
	#endregion
}
