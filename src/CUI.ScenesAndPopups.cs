/*
 * Runs the UI controller's scene changes, popup stack and per-element edits. Most methods first
 * resolve an element by name with SetUI and then read or change m_pComponent, so each call works
 * on whatever that lookup left behind. Popups are kept in m_lstPopupUI in opening order: opening
 * pushes an entry and removing destroys its child UI, hides it and drops it, while
 * ExistProcessEscape pops the top one. HideAll saves alphas into m_dicAllActiveUI that ActiveAll
 * later restores, so the two must be called as a pair.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class CUI : MonoBehaviour
{
	/// <summary>
	/// When pGameObject is given, its Transform replaces the name lookup and is left in
	/// m_pComponent for later calls. GetComponentsInChildren(true) also returns the root itself and
	/// inactive descendants. It yields one entry per component, so one object can appear several
	/// times, and the inequality check skips objects already set.
	/// </summary>
	public bool SetLayer(string strUIName , int iLayer , bool bChild = true , GameObject pGameObject = null)
	{
		if(pGameObject != null)
		{
			m_pComponent = pGameObject.GetComponent( typeof(Transform) );
		}
		else
		{
			if(SetUI(strUIName) == false) return false;
		}
		
		m_pComponent.gameObject.layer = iLayer;
		if(bChild == true)
		{
			Component[] pComponents = m_pComponent.GetComponentsInChildren<Component>(true);
			for(int i=0;i<pComponents.Length;i++)
			{
				if(pComponents[i].gameObject.layer != iLayer)
				{
					pComponents[i].gameObject.layer = iLayer;
				}
			}
		}
		
		return true;
	}

	/// <summary>
	/// Returns Vector3.zero when the name does not resolve, which callers cannot tell apart from a
	/// real zero scale.
	/// </summary>
	public Vector3 GetLocalScale(string strUIName)
	{
		if(true != SetUI(strUIName)) return Vector3.zero;
		return m_pComponent.gameObject.transform.localScale;
	}

	/// <summary>
	/// SetUIButtonMessage selects the message for this trigger, and data is only stored when that
	/// succeeds. An element with no message for the trigger is ignored without any error.
	/// </summary>
	public void SetUIData(string strUIName , object data , UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick)
	{
		if(SetUIButtonMessage(strUIName , trigger) == true)
		{
			m_pUIButtonMessage.data = data;
		}
	}
	
	/// <summary>
	/// Returns null both when nothing matches and when the stored data is null.
	/// </summary>
	public object GetUIData(string strUIName , UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick)
	{
		if(SetUIButtonMessage(strUIName , trigger) == true)
		{
			return m_pUIButtonMessage.data;
		}
		return null;
	}
	/// <summary>
	/// Only NGUI widgets take the colour. With bChild the root is visited again by
	/// GetComponentsInChildren, which repeats the same assignment without harm.
	/// </summary>
	public void SetColor(string strUIName , Color color , bool bChild = false)
	{
		if(true != SetUI(strUIName)) return;
		
		if(IsNGUIWidget(m_pComponent) == true)
		{
			((UIWidget)m_pComponent).color = color;
		}
		if(bChild == true)
		{
			Component[] pComponents = m_pComponent.GetComponentsInChildren<Component>(true);
			for(int i=0;i<pComponents.Length;i++)
			{
				if(IsNGUIWidget(pComponents[i]) == true)
				{
					((UIWidget)pComponents[i]).color = color;
				}
			}
		}
	}
	/// <summary>
	/// Falls back to white (alpha 1) for names that do not resolve and for components that are not
	/// widgets.
	/// </summary>
	public Color GetColor(string strUIName)
	{
		if(true != SetUI(strUIName)) return Color.white;
		if(IsNGUIWidget(m_pComponent) == true)
		{
			return ((UIWidget)(m_pComponent)).color;
		}
		return Color.white;
	}
	/// <summary>
	/// Panels carry alpha separately from widget colour, so they are handled by EditUIPanelAlpha.
	/// That method looks the panel up again by its object name through SetUI. Widgets keep their
	/// RGB, and only the alpha channel is replaced.
	/// </summary>
	public void SetAlpha(string strUIName , float fAlpha , bool bChild = false)
	{
		if(true != SetUI(strUIName)) return;

		if(IsNGUIPanel(m_pComponent) == true)
		{
			EditUIPanelAlpha(m_pComponent.name , fAlpha);
		}
		else if(IsNGUIWidget(m_pComponent) == true)
		{
			Color color = ((UIWidget)(m_pComponent)).color;
			color.a = fAlpha;
			((UIWidget)(m_pComponent)).color = color;
		}
		// Child panels are also reached by object name through EditUIPanelAlpha, which calls SetUI
		// and so reassigns m_pComponent while this array is being walked.
		if(bChild == true)
		{
			Component[] pComponents = m_pComponent.GetComponentsInChildren<Component>(true);
			for(int i=0;i<pComponents.Length;i++)
			{
				if(IsNGUIPanel(pComponents[i]) == true)
				{
					EditUIPanelAlpha(pComponents[i].name , fAlpha);
				}											  
				else if(IsNGUIWidget(pComponents[i]) == true)
				{
					Color color = ((UIWidget)(pComponents[i])).color;
					color.a = fAlpha;
					((UIWidget)(pComponents[i])).color = color;
				}
			}
		}
	}

	/// <summary>
	/// Both names must already be registered in m_dicUI, otherwise nothing moves. After
	/// reparenting, the local transform is reset, so the child sits at the parent's origin with no
	/// rotation and unit scale.
	/// </summary>
	public void Attach(string strParent, string strChild)
	{
		if (!m_dicUI.ContainsKey(strParent)) return;
		Component parent = m_dicUI[strParent];

		if (!m_dicUI.ContainsKey(strChild)) return;
		Component child = m_dicUI[strChild];
		
		child.gameObject.transform.parent = parent.gameObject.transform;
		child.gameObject.transform.localPosition = Vector3.zero;
		child.gameObject.transform.localRotation = Quaternion.identity;
		child.gameObject.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Marks every active registered element as hidden by zeroing its alpha, except
	/// "dynamicUIShadow", and saves the previous alpha for ActiveAll. The ContainsKey check keeps a
	/// second HideAll from overwriting a saved alpha with 0. When GetColor falls back to white, the
	/// saved alpha is 1.
	/// </summary>
	public void HideAll()
	{
		foreach(string name in m_dicUI.Keys)
		{
			if(true == m_dicUI[name].gameObject.activeInHierarchy)
			{
				if(name.Equals("dynamicUIShadow"))
				{
					continue;
				}
				
				if(false == m_dicAllActiveUI.ContainsKey(name))
				{
					m_dicAllActiveUI.Add(name , GetColor(name).a);
					SetAlpha(name, 0f);
					// Trails are switched off as well, because alpha alone does not hide a
					// TrailRenderer.
					TrailRenderer trail = (TrailRenderer)m_dicUI[name].gameObject.GetComponent( typeof(TrailRenderer) );
					if(trail != null)
					{
						trail.enabled = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Coroutine form of ActiveAll that waits fDelay seconds first. It has no effect unless started
	/// with StartCoroutine.
	/// </summary>
	public IEnumerator ActiveAll(float fDelay)
	{
		yield return new WaitForSeconds (fDelay);
		ActiveAll ();
	}

	/// <summary>
	/// Restores each alpha saved by HideAll and re-enables trails. Clearing at the end lets the
	/// next HideAll record fresh values.
	/// </summary>
	public void ActiveAll()
	{
		foreach(string name in m_dicAllActiveUI.Keys)
		{
			SetAlpha(name, m_dicAllActiveUI[name]);
			if(m_dicUI.ContainsKey(name))
			{
				TrailRenderer trail = (TrailRenderer)m_dicUI[name].gameObject.GetComponent( typeof(TrailRenderer) );
				if(trail != null)
				{
					trail.enabled = true;
				}
			}
		}


		
		m_dicAllActiveUI.Clear();
	}

	/// <summary>
	/// Records position, scale and colour for later lookup by object name. Panels store white with
	/// the panel's alpha. Dictionary.Add throws if the same name is recorded twice.
	/// </summary>
	public void AddOriginalUIInfo(Component component)
	{
		if(IsNGUIPanel (component))
		{
			m_dicOriginalUIInfo.Add(component.name , new COriginalUIInfo(component.transform.localPosition , component.transform.localScale , new Color(1,1,1,((UIPanel)component).alpha)));
		}
		else if(IsNGUIWidget (component))
		{
			m_dicOriginalUIInfo.Add(component.name , new COriginalUIInfo(component.transform.localPosition , component.transform.localScale , ((UIWidget)component).color));
		}
		else
		{
			m_dicOriginalUIInfo.Add(component.name , new COriginalUIInfo(component.transform.localPosition , component.transform.localScale , Color.white));
		}
	}

	
	public void InitUIPosZ(ref Dictionary<string , float> dic , Component component)
	{

	}
	
	/// <summary>
	/// Returns Vector3.zero for names never passed to AddOriginalUIInfo.
	/// </summary>
	public Vector3 GetOriginalUIPosition(string strName)
	{
		if(m_dicOriginalUIInfo.ContainsKey(strName) == true)
		{
			return m_dicOriginalUIInfo[strName].v3Position;
		}
		return Vector3.zero;
	}
	
	/// <summary>
	/// Like the position lookup, an unknown name yields Vector3.zero, which is a zero scale rather
	/// than unit scale.
	/// </summary>
	public Vector3 GetOriginalUIScale(string strName)
	{
		if(m_dicOriginalUIInfo.ContainsKey(strName) == true)
		{
			return m_dicOriginalUIInfo[strName].v3Scale;
		}
		return Vector3.zero;
	}
	
	public Color GetOriginalUIColor(string strName)
	{
		if(m_dicOriginalUIInfo.ContainsKey(strName) == true)
		{
			return m_dicOriginalUIInfo[strName].color;
		}
		return Color.white;
	}
	
	/// <summary>
	/// Returns the latest finish time among all tweeners under the element, counting inactive ones.
	/// Example: tweeners with delay 0.5 and duration 1.0, and delay 0 and duration 1.2, give
	/// max(1.5, 1.2) = 1.5. It returns 0 when there are no tweeners or the name does not resolve.
	/// </summary>
	public float GetTweenTime(string strUIName)
	{
		if(SetUI(strUIName) == false) return 0f;
		
		float fDelay = 0f;
		Component[] pComponents = m_pComponent.GetComponentsInChildren<Component>(true);
		for(int i=0;i<pComponents.Length;i++)
		{
			if(IsUITweenerType(pComponents[i]) == true)
			{
				UITweener pUITweener = (UITweener)pComponents[i];
				if(fDelay < (pUITweener.delay + pUITweener.duration))
				{
					fDelay = (pUITweener.delay + pUITweener.duration);
				}
			}
		}
		return fDelay;
	}
	
	/// <summary>
	/// The same flag is passed to enabled, Reset and Play for every tweener under the element,
	/// including inactive ones.
	/// </summary>
	public void SetTweenerEnable(string strUIName , bool bEnable)
	{
		if(SetUI(strUIName) == false) return;
		
		Component[] pComponents = m_pComponent.GetComponentsInChildren<Component>(true);
		for(int i=0;i<pComponents.Length;i++)
		{
			if(IsUITweenerType(pComponents[i]) == true)
			{
				UITweener pUITweener = (UITweener)pComponents[i];
				pUITweener.enabled = bEnable;
				pUITweener.Reset(bEnable);
				pUITweener.Play(bEnable);
			}
		}
	}
	
	public void SetTweenerStyle(string strUIName , UITweener.Style eStyle)
	{
		if(SetUI(strUIName) == false) return;
		
		Component[] pComponents = m_pComponent.GetComponentsInChildren<Component>(true);
		for(int i=0;i<pComponents.Length;i++)
		{
			if(IsUITweenerType(pComponents[i]) == true)
			{
				UITweener pUITweener = (UITweener)pComponents[i];
				pUITweener.style = eStyle;
			}
		}
	}

	#region Scene관련 이벤트 핸들러
	/// <summary>
	/// Waits fDelay seconds, then starts an async load only when four conditions hold. The scene
	/// must differ from the current scene and from the last requested one. No earlier load may
	/// still be running. The global disconnection flag must be false. Otherwise the request is
	/// dropped silently.
	/// </summary>
	public IEnumerator LoadScene(string scene, float fDelay = 0f)
	{
		yield return new WaitForSeconds(fDelay);

		if(m_strThisScene != scene
		&& m_strInputScene != scene)
		{
			//비동기 로딩 중첩 방지
			if(async == null || async.isDone == true)
			{						
				if(CSingleton<CGlobalUI>.Instance.bDissconnectionApp == false)
				{
					// Recorded before the load starts, so a repeated request for the same scene is
					// rejected by the check above.
					m_strInputScene = scene;
					
					ClearParticle();

					ResourceSwitcher.CheckSceneInvalid(scene);
					async = Application.LoadLevelAsync(scene);
					CSingleton<CGlobalUI>.Instance.LoadingNumber(this);
					// Saving the current scene here is what EH_btn_GoBack later loads.
					CSingleton<CGlobalUI>.Instance.strPrevScene = m_strThisScene;
					
					CSingleton<CRandomTable>.Instance.CreateSeed();
				}
			}
		}
		
	}
	
	//프로그램 종료
	protected void EH_btn_Quit_OK()
	{
		Application.Quit();
	}
	
	/// <summary>
	/// Goes to the scene stored in strPrevScene by the last LoadScene that passed all of its
	/// checks.
	/// </summary>
	protected void EH_btn_GoBack()
	{
		StartCoroutine(LoadScene(CSingleton<CGlobalUI>.Instance.strPrevScene));
	}
	
	protected void EH_btn_GoTitle()
	{
		StartCoroutine(LoadScene(CDefine.strSceneTitle));
	}
	protected void EH_btn_GoMain()
	{
		StartCoroutine(LoadScene(CDefine.strSceneMain));
	}
	/// <summary>
	/// Sets the mission-select flag on the global UI before loading the main scene.
	/// EH_btn_NextMission does exactly the same.
	/// </summary>
	protected void EH_btn_OneMore()
	{
		CSingleton<CGlobalUI>.Instance.bSelectMissionLoad = true;
		StartCoroutine(LoadScene(CDefine.strSceneMain));
	}
	protected void EH_btn_NextMission()
	{
		CSingleton<CGlobalUI>.Instance.bSelectMissionLoad = true;
		StartCoroutine(LoadScene(CDefine.strSceneMain));
	}
	/// <summary>
	/// Closes the skill-learn popup before opening the option child UI.
	/// </summary>
	protected void EH_btn_GoOption()
	{
		RemovePopupUI("popup_skill_learn");
		AddChildUI(CChildUI.EChildID.option);
	}
	
	protected void EH_btn_GoResult()
	{
		CDefine.DebugLog("EH_btn_GoResult");
		
		StartCoroutine(LoadScene(CDefine.strSceneResult));
	}
	//상점열기
	protected void EH_btn_GoShopGacha()
	{
		if(GetChildUI(CChildUI.EChildID.shopGacha) != null) return;	
		AddChildUI(CChildUI.EChildID.shopGacha);
	}
	
	/// <summary>
	/// Returns if the gold shop is already open. Otherwise it closes the popups that can lead here
	/// before opening the shop, so they do not stay stacked under it.
	/// </summary>
	protected void EH_btn_GoShopGold()
	{
		if(GetChildUI(CChildUI.EChildID.shopGold) != null) return;	
		RemovePopupUI("popup_need_gold_Panel");
		RemovePopupUI("popup_skill_learn");
		RemovePopupUI("demong_inven_set");
		AddChildUI(CChildUI.EChildID.shopGold);
	}
	
	protected void EH_btn_GoShopRing()
	{
		if(GetChildUI(CChildUI.EChildID.shopRing) != null) return;	
		RemovePopupUI("popup_need_gold_Panel");
		RemovePopupUI("popup_skill_learn");
		RemovePopupUI("demong_inven_set");
		AddChildUI(CChildUI.EChildID.shopRing);
	}
	
	

	protected void EH_btn_GoEnding()
	{
		StartCoroutine(LoadScene(CDefine.strSceneEnding));
	}
	
	protected void EH_btn_GoSelectCharacter()
	{
		StartCoroutine(LoadScene(CDefine.strSceneCharacter));
	}
	
	protected void EH_btn_GoSelectMission()
	{
		AddChildUI(CChildUI.EChildID.selectMission);
	}
	protected void EH_btn_GoMissionMark()
	{
		AddChildUI(CChildUI.EChildID.missionMark);
	}

	#endregion

	#region 팝업관련
	/// <summary>
	/// Each popup opener in this region follows the same steps: instantiate the prefab, read the
	/// popup count, pass it to AddDynamicUI, push the popup, then link its buttons to this
	/// component. The count is read before AddPopupUI adds an entry, and the same string is
	/// appended to the button names, so the names here must match the ones AddDynamicUI registers.
	/// </summary>
	public void OpenNeedCashPopup()
	{
		//캐쉬 팝업 오픈
		GameObject popup_cash = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_need_cash_Panel"));
		string popupcount = PopupUICount().ToString();		
		AddDynamicUI(popup_cash.transform , "Anchor" , popupcount);
		AddPopupUI(popup_cash.name); 

		EditButtonLinkScript("Btt_need_cash_cancel" + popupcount , this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_need_cash_cancel" + popupcount, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
	}
	
	public void OpenNeedPointPopup()
	{
		GameObject popup_need_point_Panel = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_need_point_Panel"));
		string popupcount = PopupUICount().ToString();		
		AddDynamicUI(popup_need_point_Panel.transform , "Anchor" , popupcount);
		AddPopupUI(popup_need_point_Panel.name);

		EditButtonLinkScript("Btt_need_point_cancel" + popupcount , this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_need_point_cancel" + popupcount, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
	}
	
	/// <summary>
	/// The OK button is linked to EH_btn_GoShopGold, which removes this popup by name before
	/// opening the gold shop.
	/// </summary>
	public void OpenNeedGoldPopup()
	{
		//골드 획득 유도 팝업
		GameObject popup_gold = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_need_gold_Panel"));
		string popupcount = PopupUICount().ToString();		
		AddDynamicUI(popup_gold.transform , "Anchor" , popupcount);
		AddPopupUI(popup_gold.name);
		
		EditButtonLinkScript("Btt_buy_gold_ok"+popupcount , this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_buy_gold_ok"+popupcount, "EH_btn_GoShopGold", UIButtonMessage.Trigger.OnClick);
		
		EditButtonLinkScript("Btt_need_gold_cancel"+popupcount , this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_need_gold_cancel"+popupcount, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
	}
	
	public void OpenNeedLifePopup()
	{
		//라이프 획득 유도 팝업
		GameObject popup_life = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_need_life_Panel"));
		string popupcount = PopupUICount().ToString();		
		AddDynamicUI(popup_life.transform , "Anchor" , popupcount);
		AddPopupUI(popup_life.name);
		
		EditButtonLinkScript("Btt_buy_life_ok"+popupcount , this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_buy_life_ok"+popupcount, "EH_btn_GoShopLife", UIButtonMessage.Trigger.OnClick);
		
		EditButtonLinkScript("Btt_need_life_cancel"+popupcount , this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_need_life_cancel"+popupcount, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
	}
	
	/// <summary>
	/// Any earlier level-up popup is removed and its timer stopped before a new one opens. The fail
	/// popup's name does not contain "popup_equipment_levelup(Clone)", so it is not matched.
	/// Returns the tween time so callers can wait for the effect.
	/// </summary>
	public float OpenPopup_equipment_levelup()
	{
		RemovePopupUI("popup_equipment_levelup(Clone)");
		// StopCoroutine with a name only stops coroutines started with the string overload, which
		// is why the timer is started with StartCoroutine("DestroyCopytxtLvUp", fTime).
		StopCoroutine("DestroyCopytxtLvUp");
		//강화 성공 팝업
		GameObject popup_equgradesuccess = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_equipment_levelup"));
		string popupcount = PopupUICount().ToString();
		AddDynamicUI(popup_equgradesuccess.transform , "Anchor" , popupcount);
		// The pushed name carries the count suffix, while RemovePopupUI matches by substring, so
		// the unsuffixed name used for removal still finds it.
		AddPopupUI(string.Format("popup_equipment_levelup(Clone){0}", popupcount));		
						
		//효과 지속시간 뒤 팝업 제거
		float fTime = GetTweenTime(string.Format("popup_equipment_levelup(Clone){0}", popupcount));
		StartCoroutine("DestroyCopytxtLvUp" , fTime);
		return fTime;
	}
	
	/// <summary>
	/// Mirrors OpenPopup_equipment_levelup for the failure popup, with its own named timer so the
	/// two can run side by side.
	/// </summary>
	protected float OpenPopup_equipment_levelupfail()
	{
		//팝업 제거
		RemovePopupUI("popup_equipment_levelup_fail(Clone)");
		StopCoroutine("DestroyCopytxtLvUpfail");
		
		//강화 실패 팝업
		GameObject popup_equgradefail = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_equipment_levelup_fail"));
		string popupcount = PopupUICount().ToString();
		AddDynamicUI(popup_equgradefail.transform , "Anchor" , popupcount);
		AddPopupUI(string.Format("popup_equipment_levelup_fail(Clone){0}", popupcount));

		//효과 지속시간 뒤 팝업 제거
		float fTime = GetTweenTime(string.Format("popup_equipment_levelup_fail(Clone){0}", popupcount));
		StartCoroutine("DestroyCopytxtLvUpfail" , fTime);
		return fTime;
	}
	
	IEnumerator DestroyCopytxtLvUp(float fDelay)
	{
		yield return new WaitForSeconds (fDelay);
		RemovePopupUI("popup_equipment_levelup(Clone)");
	}
	
	IEnumerator DestroyCopytxtLvUpfail(float fDelay)
	{
		yield return new WaitForSeconds (fDelay);
		RemovePopupUI("popup_equipment_levelup_fail(Clone)");
	}
	
	//도전 스테이지
	public void OpenWarningStagePopup( string strMessage)
	{
		
		GameObject popupstage = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_warning_stage"));
		string popupcount = PopupUICount().ToString();
		AddDynamicUI(popupstage.transform , "Anchor" , popupcount);
		AddPopupUI(string.Format("popup_warning_stage(Clone){0}", popupcount));
		
		
		EditButtonLinkScript("Btt_ready_stage"+popupcount , this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_ready_stage"+popupcount, "EH_btn_GoPlayReadyScene", UIButtonMessage.Trigger.OnClick);
		
		EditButtonLinkScript("Btt_cancel_stage"+popupcount , this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_cancel_stage"+popupcount, "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
		
	} 

	//종료
	public IEnumerator DelayRemovePopupUI(float fDelay , string strPopup)
	{
		
		yield return new WaitForSeconds (fDelay);
		RemovePopupUI(strPopup);
	}
	//타이밍 조절
	public IEnumerator DelayActiveEffect(float fDelay , string strEffect , bool bActive)
	{
		yield return new WaitForSeconds (fDelay);
		ActiveUI(strEffect , bActive , true);
	}

	//전역 이펙트 제거
	public IEnumerator DelayRemoveEffect(float fDelay , GameObject obj)
	{
		yield return new WaitForSeconds (fDelay);

		Destroy (obj);
	}
	public IEnumerator DestroyEquipment_up_set(float fDelay)
	{
		yield return new WaitForSeconds (fDelay);
		RemovePopupUI("Equipment_up_set(Clone)");
	}
	
	/// <summary>
	/// Does nothing if the name does not resolve. An existing entry found by substring match is not
	/// moved or reordered: its previous child UI is destroyed and the new child ID is stored in its
	/// place.
	/// </summary>
	public void AddPopupUI(string strUI , CChildUI.EChildID eChildID = CChildUI.EChildID.none)
	{
		Component pComponent = GetUI(strUI);
		if(pComponent == null) return;
		
		cPopupUI pPopupUI = GetPopupUI(strUI);
		if(pPopupUI != null)
		{
			DestroyChildUI(pPopupUI.eChildID);
			pPopupUI.eChildID = eChildID;
		}
		else
		{
			CDefine.v3Temp = pComponent.transform.localPosition;
			// Each new popup is pushed further toward the camera than the ones below it. Example:
			// with two popups already listed, the third gets z = -200 × 3 = -600.
			CDefine.v3Temp.z = -200 * (m_lstPopupUI.Count+1);
			pComponent.transform.localPosition = CDefine.v3Temp;
			
			m_lstPopupUI.Add(new cPopupUI(strUI , eChildID ));
		}
	}
	
	/// <summary>
	/// True while at least one popup is on the stack.
	/// </summary>
	public bool RestPopupUI()
	{
		return 0 < m_lstPopupUI.Count;
	}
	
	public int PopupUICount()
	{
		return m_lstPopupUI.Count;
	}
	
	/// <summary>
	/// 팝업 UI계층 판단 
	/// </summary>
	/// <param name="eChildID"></param>
	/// <returns>
	///  0: 없다 1부터 순서 대로
	/// </returns>
	public int PopupChildUISequence(CChildUI.EChildID eChildID)
	{
		cPopupUI pPopupUI = null;
		for(int i=0;i<m_lstPopupUI.Count;i++)
		{
			pPopupUI = m_lstPopupUI[i];
			if(pPopupUI != null && pPopupUI.eChildID == eChildID) return i+1;
		}
		return 0;
	}
	
	//가장 마지막 팝업 인지 판단(문자열 비교) : 문자열중 가장 뒤에 있는 녀석을 리턴
	public string PopupUICompareLast(string str1 , string str2)
	{
		cPopupUI pPopupUI = null;
		int iStr1 = -1;
		int iStr2 = -1;
		for(int i=0;i<m_lstPopupUI.Count;i++)
		{
			pPopupUI = m_lstPopupUI[i];
			if(pPopupUI != null)
			{
				if(pPopupUI.strName.Contains(str1) == true)
				{
					iStr1 = i;
				}
				else if(pPopupUI.strName.Contains(str2) == true)
				{
					iStr2 = i;
				}
			}
		}
		if(iStr1 != -1 && iStr2 != -1)
		{
			return (iStr1 > iStr2)?str1:str2;
		}
		else if(iStr1 != -1)
		{
			return str1;
		}
		else if(iStr2 != -1)
		{
			return str2;
		}
		return string.Empty;
	}
	
	/// <summary>
	/// The last list entry is the most recently pushed popup, which is the one on top.
	/// </summary>
	public string GetLastPopupUIName()
	{
		if(0 < m_lstPopupUI.Count)
		{
			return m_lstPopupUI[m_lstPopupUI.Count-1].strName;
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Returns the first entry whose name contains strName, so a short name can match a longer
	/// popup name opened earlier.
	/// </summary>
	public cPopupUI GetPopupUI(string strName)
	{
		for(int i=0;i<m_lstPopupUI.Count;i++)
		{
			if(m_lstPopupUI[i].strName.Contains(strName) == true) 
			{
				return m_lstPopupUI[i];
			}
		}
		return null;
	}
	public bool IsExistPopUIName(string strName)
	{
		for(int i=0;i<m_lstPopupUI.Count;i++)
		{
			if(m_lstPopupUI[i].strName.Contains(strName) == true) 
			{
				return true;
			}
		}
		return false;
	}
		
	/// <summary>
	/// Pops the top popup. For shop child UIs it also resets the global shop tab to none. The child
	/// ID and name are read before RemoveAt, because afterwards the last index points to a
	/// different entry.
	/// </summary>
	public void RemovePopupUI()
	{
		
		if(0 < m_lstPopupUI.Count)
		{
			CChildUI.EChildID eChildID = m_lstPopupUI[m_lstPopupUI.Count-1].eChildID;
			if(	eChildID == CChildUI.EChildID.shopGacha
			 || eChildID == CChildUI.EChildID.shopGold
			 || eChildID == CChildUI.EChildID.shopRing)
			{
				CSingleton<CGlobalUI>.Instance.eShopTab = CGlobalUI.e_ShopTab.none;
			}
			
			DestroyChildUI(eChildID);
			ActiveUI(m_lstPopupUI[m_lstPopupUI.Count-1].strName , false , true);
			RemoveDynamicUI(m_lstPopupUI[m_lstPopupUI.Count-1].strName);
			m_lstPopupUI.RemoveAt(m_lstPopupUI.Count-1);
		}
	}
	
	/// <summary>
	/// Removes only the first substring match. Popups further up the stack keep their order and z
	/// offsets.
	/// </summary>
	public void RemovePopupUI(string strUI)
	{
		if(0 < m_lstPopupUI.Count)
		{
			cPopupUI pPopupUI = GetPopupUI(strUI);
			if(pPopupUI != null)
			{
				DestroyChildUI(pPopupUI.eChildID);
				ActiveUI(pPopupUI.strName , false , true);
				RemoveDynamicUI(pPopupUI.strName);
				m_lstPopupUI.Remove(pPopupUI);
			}
		}
	}
	
	/// <summary>
	/// Handles a back or escape press. A true result means the press was used. Some popups block it
	/// and are left open: the wait panel, the empty and review popups, and the OK and OK/No popups
	/// when their button is linked to something other than RemovePopupUI. With none of those
	/// present, the top popup is popped. False means no popup was open.
	/// </summary>
	public bool ExistProcessEscape()
	{
		if(IsExistPopUIName("pvp_wait_panel(Clone)") == true)
		{
			return true;
		}

		// The button name uses a fixed numeric suffix rather than the popup count used elsewhere
		// in this region.
		if(IsExistPopUIName("popup_set_ok_no(Clone)") == true
		&& GetButtonLinkFunction("Btt_popup_set_ok_no_no"+(9999) , UIButtonMessage.Trigger.OnClick) != "RemovePopupUI")
		{
			return true;
		}

		if(IsExistPopUIName("popup_set_ok(Clone)") == true
		&& GetButtonLinkFunction("Btt_popup_set_ok"+(9999) , UIButtonMessage.Trigger.OnClick) != "RemovePopupUI")
		{
			return true;
		}
		
		if(IsExistPopUIName("popup_set_empty(Clone)") == true)
		{
			return true;
		}

		if(IsExistPopUIName("popup_review_ok(Clone)") == true)
		{
			return true;
		}

		if(RestPopupUI() == true)
		{
			RemovePopupUI();
			return true;
		}

		
		
		return false;
	}

	#endregion

	/// <summary>
	/// Exposes the live dictionary, so callers that change it change this component's state.
	/// </summary>
	public Dictionary<string , Dictionary<UIButtonMessage.Trigger , UIButtonMessage>> dicUIButtonMessage
	{
		get
		{
			return m_dicUIButtonMessage;
		}
	}
	
	public string strThisScene
	{
		get
		{
			return m_strThisScene;
		}
	}

	#region 데이터 편집 관련

	#region EditData
	/// <summary>
	/// Sets up a CMessageProcess on the named label, clears the label's text and queues strValue.
	/// With the update period at 0, the while loop keeps calling UpdateMessage until it returns
	/// false, so the whole message is processed before this method returns.
	/// </summary>
	public CMessageProcess EditUILabelTextMessageProcess(string strUIName , string strValue , float fMaxWidth = 0f)
	{
		CMessageProcess pMessageProcess = new CMessageProcess();
		pMessageProcess.SetFontInterval(Screen.width, 20, 1);
		
		pMessageProcess.pUILabel = (UILabel)GetUI(strUIName);
		pMessageProcess.pUILabel.text = string.Empty;
		pMessageProcess.textParent = pMessageProcess.pUILabel.transform.parent;
		
		pMessageProcess.strText = strValue;
		pMessageProcess.iTextCount = 0;
		pMessageProcess.ResetMessageText(false);
		pMessageProcess.pMessageText = pMessageProcess.GetEmptyMessageText(null);		
		pMessageProcess.btProgresLine = 1;
		
		pMessageProcess.pPeriodUpdate.iUpdatePeriod = 0;
		
		pMessageProcess.fMaxWidth = fMaxWidth;
		while(pMessageProcess.UpdateMessage() == true);
		
		return pMessageProcess;
	}
	
	public void EditUILabelText(string strUIName , string strValue)
	{
		if(SetUI(strUIName) == false) return;
		((UILabel)m_pComponent).text = strValue;
	}
	
	/// <summary>
	/// Sets the language code even when no text is found. The font replacement and the text change
	/// only happen for a non-empty string. Thai takes its own dynamic font, and every other
	/// language takes the other one.
	/// </summary>
	public void EditUILabelText(string strUIName , int iCodeString)
	{
		if(SetUI(strUIName) == false) return;
		
		UILabel label = (UILabel)m_pComponent;
		label.languageCode = iCodeString;
		CLanguageControl languageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		string strValue = languageControl.GetText(iCodeString);
				
		if(string.IsNullOrEmpty(strValue) == false)
		{
			if(languageControl.GetDefaultLang() == COptionControl.E_LANG.LANG_THA)
			{
				if(label.font != null)
				{
					label.font.replacement = ResourceSwitcher.Load("font/GarudaBoldDynamic" , typeof(UIFont)) as UIFont;
				}
			}
			else
			{
				if(label.font != null)
				{
					label.font.replacement = ResourceSwitcher.Load("font/NanumGothicBoldDynamic" , typeof(UIFont)) as UIFont;
				}
			}
			
			label.text = strValue;
		}
	}
	
	/// <summary>
	/// Returns the same value as GetLabelText.
	/// </summary>
	public string GetUILabelText(string strUIName)
	{
		if(SetUI(strUIName) == false) return string.Empty;
		return ((UILabel)m_pComponent).text;
	}
	public void SetUILabelFont(string strUIName , UIFont font)
	{
		if(SetUI(strUIName) == false) return;
		((UILabel)m_pComponent).font = font;
	}
	public UIFont GetUILabelFont(string strUIName)
	{
		if(SetUI(strUIName) == false) return null;
		return ((UILabel)m_pComponent).font;
	}
	public string GetLabelText(string strUIName)
	{
		if(SetUI(strUIName) == false) return string.Empty;
		return ((UILabel)m_pComponent).text;
	}
	
	public float GetUILabelWidth(string strUIName)
	{
		if(SetUI(strUIName) == false) return 0;
		return ((UILabel)m_pComponent).width;
	}
	/// <summary>
	/// Unlike the other label getters, an unresolved name returns 1 here instead of 0.
	/// </summary>
	public float GetUILabelY(string strUIName)
	{
		if(SetUI(strUIName) == false) return 1;
		return ((UILabel)m_pComponent).relativeSize.y;
	}
	
	public float GetUILabelHeight(string strUIName)
	{
		if(SetUI(strUIName) == false) return 0;
		return ((UILabel)m_pComponent).height;
	}
	
	/// <summary>
	/// Casts to UIWidget, so this works for any widget, not only sprites.
	/// </summary>
	public Color GetUISpriteColor(string strUIName)
	{
		if(SetUI(strUIName) == false) return Color.white;
		return ((UIWidget)m_pComponent).color;
	}
	
	public void SetUISpriteColor(string strUIName, Color color)
	{
		if (SetUI(strUIName) == false) return;
		((UIWidget)m_pComponent).color = color;
	}
	
	public void SetUICheckbox(string strUIName, bool bValue)
	{
		if (SetUI(strUIName) == false) return;
		((UICheckbox)m_pComponent).isChecked = bValue;
	}
	
	public bool GetUICheckbox(string strUIName)
	{
		if (SetUI(strUIName) == false) return false;
		return ((UICheckbox)m_pComponent).isChecked;
	}
	
	public void SetUICheckboxTweenTime(string strUIName, float fValue)
	{
		if (SetUI(strUIName) == false) return;
		((UICheckbox)m_pComponent).checkSpriteTweenTime = fValue;
	}
	
	public void EditUISpriteAtlas(string strUIName , UIAtlas pAtlas)
	{
		if (SetUI(strUIName) == false) return;
		((UISprite)m_pComponent).atlas = pAtlas;
	}
	
	public void EditUISprite(string strUIName, string strName)
	{
		if (SetUI(strUIName) == false) return;
		((UISprite)m_pComponent).spriteName = strName;
	}
	
	public void EditUISpriteType(string strUIName, UISprite.Type type)
	{
		if (SetUI(strUIName) == false) return;
		((UISprite)m_pComponent).type = type;
	}
	
	public void EditUISpriteFillDirection(string strUIName, UISprite.FillDirection direction)
	{
		if (SetUI(strUIName) == false) return;
		((UISprite)m_pComponent).fillDirection = direction;
	}
	
	public void EditUISpriteInvert(string strUIName, bool bValue)
	{
		if (SetUI(strUIName) == false) return;
		((UISprite)m_pComponent).invert = bValue;
	}
	
	public void EditUISpriteFillAmount(string strUIName, float fPercent)
	{
		if (SetUI(strUIName) == false) return;
		((UISprite)m_pComponent).fillAmount = fPercent;
	}
	
	/// <summary>
	/// Reads the size of the sprite's main texture, not the size of the widget.
	/// </summary>
	public float GetUISpriteWidth(string strUIName)
	{
		if (SetUI(strUIName) == false) return 0;
		return ((UISprite)m_pComponent).mainTexture.width;
	}
	
	public float GetUISpriteHeight(string strUIName)
	{
		if (SetUI(strUIName) == false) return 0;
		return ((UISprite)m_pComponent).mainTexture.height;
	}
	
	public void EditUIPanelAlpha(string strUIName, float fValue)
	{
		if (SetUI(strUIName) == false) return;
		((UIPanel)m_pComponent).alpha = fValue;
	}
	
	/// <summary>
	/// These grid setters assign the flag on UIGrid, which acts on it when it next updates.
	/// </summary>
	public void SetUIGridSorted(string strUIName, bool bValue)
	{
		if (SetUI(strUIName) == false) return;
		((UIGrid)m_pComponent).sorted = bValue;
	}
	
	public void SetUIGridRepositionNow(string strUIName, bool bValue)
	{
		if (SetUI(strUIName) == false) return;
		((UIGrid)m_pComponent).repositionNow = bValue;
	}
	
	public float GetUIGridCellWidth(string strUIName)
	{
		if (SetUI(strUIName) == false) return 0;
		return ((UIGrid)m_pComponent).cellWidth;
	}
	
	#endregion
	#endregion
}
