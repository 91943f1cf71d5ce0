/*
 * Drives menu navigation from a gamepad. Update polls which pads are connected, the buttons and
 * the stick axes each frame. A stick flick moves a selection between clickable buttons taken from
 * m_CUI's button-message table, and releasing button 0 sends OnClick to the selected button. When
 * pad mode turns on, InputJoyPadUpdateTry waits, then InputJoyPadUpdateDone rebuilds the candidate
 * list and restores a remembered selection or picks a fresh one. InputJoyPadSelect then attaches a
 * pointer widget to that button and records the choice. These paths use m_CUI without a null
 * check, so SetUI has to run before pad mode can change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

#region class
public class JoypadManager : MonoBehaviour
{
	#region variable
	/// <summary>
	/// Only SetUseInputJoypadMode changes this flag, and every navigation, select and click method
	/// returns early while it is false.
	/// </summary>
	bool m_bUseInputJoypadMode = false;
	/// <summary>
	/// The selection is held by GameObject name, so if two candidates share a name, lookups always
	/// resolve to the first one in m_lstInputJoyPad.
	/// </summary>
	string m_strCurrentInputJoyPad = string.Empty;
	/// <summary>
	/// Holds the selection captured when button 0 goes down. InputJoyPadClick fires only if the
	/// selection is still the same at release, so moving the stick between press and release
	/// cancels the click.
	/// </summary>
	string m_strKeydownInputJoyPad = string.Empty;
	/// <summary>
	/// InputJoyPadUpdateDone rebuilds these candidates. Entries can turn null when their objects
	/// are destroyed, so every loop over the list skips nulls.
	/// </summary>
	List<UIButtonMessage> m_lstInputJoyPad = new List<UIButtonMessage>();
	/// <summary>
	/// Keeps at most one entry per scene and root-UI name pair. InputJoyPadSelect inserts or
	/// updates entries, and InputJoyPadSearchPrev reads them back by scene alone.
	/// </summary>
	List<cInputJoyPadSave> m_lstInputJoyPadSave = new List<cInputJoyPadSave>();
	public class cInputJoyPadSave
	{
		public string strScene = string.Empty;
		public string strUI = string.Empty;
		public string strSelectUI = string.Empty;
	}
	/// <summary>
	/// Realtime deadline of the most recent scheduled refresh. Outside the main scene, a refresh
	/// requested before this time has passed is dropped.
	/// </summary>
	float m_fInputJoyPadUpdate = 0f;
	/// <summary>
	/// Holds the previous frame's quantized axis. A move fires only when the axis goes from zero to
	/// nonzero, so holding the stick moves the selection one step, not one step per frame.
	/// </summary>
	Vector2 m_v2PrevAxis = Vector2.zero;
	CUI m_CUI = null;
	#endregion

	#region basefunc
	public void Init()
	{

	}
	public void SetUI(CUI pUI)
	{
		m_CUI = pUI;
	}
	/// <summary>
	/// The component survives scene loads, so the mode flag and the saved selections carry across
	/// scenes.
	/// </summary>
	void Awake ()
	{
		DontDestroyOnLoad (this);
	}
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Any named slot enables the mode; if every slot is empty the mode is disabled.
		// An empty array leaves the mode unchanged.
		string[] arrJoyNames = Input.GetJoystickNames();
		bool bAnyJoyPad = false;
		for (int i = 0; i < arrJoyNames.Length; ++i)
		{
			if (string.IsNullOrEmpty(arrJoyNames[i]) == false)
			{
				bAnyJoyPad = true;
			}
		}
		if (arrJoyNames.Length > 0)
			SetUseInputJoypadMode(bAnyJoyPad);

		// Remembers what was selected at press time for the release check in InputJoyPadClick.
		if (Input.GetKeyDown (KeyCode.JoystickButton0))
		{
			m_strKeydownInputJoyPad = m_strCurrentInputJoyPad;
		}
		if (Input.GetKeyUp (KeyCode.JoystickButton0))
		{
			InputJoyPadClick ();
		}
		
		// Button 1 acts as escape and is sent to every one of these UI singletons that currently
		// exists, so more than one can react in the same frame.
		if (Input.GetKeyUp (KeyCode.JoystickButton1))
		{
			if (CSingletonMono<CCharacterUI>.Instance != null)
				CSingletonMono<CCharacterUI>.Instance.EscProcess ();
			if( CSingletonMono<CMainUI>.Instance != null )
				CSingletonMono<CMainUI>.Instance.EscProcess ();
			if( CSingletonMono<CResultUI>.Instance != null )
				CSingletonMono<CResultUI>.Instance.EscProcess ();
			if( CSingletonMono<CTitleUI>.Instance != null )
				CSingletonMono<CTitleUI>.Instance.EscProcess ();
		}
		// Buttons 6, 12 and 9 trigger the gameplay stop, pause and screenshot handlers, but only
		// when that UI exists.
		if (Input.GetKeyUp (KeyCode.JoystickButton6))
		{
			if( CSingletonMono<CGamePlayUI>.Instance != null )
				CSingletonMono<CGamePlayUI>.Instance.EH_btn_Stop ();
		}
		if (Input.GetKeyUp (KeyCode.JoystickButton12))
		{
			if( CSingletonMono<CGamePlayUI>.Instance != null )
				CSingletonMono<CGamePlayUI>.Instance.EH_btn_Pause ();
		}
		if (Input.GetKeyUp (KeyCode.JoystickButton9))
		{
			if( CSingletonMono<CGamePlayUI>.Instance != null )
				CSingletonMono<CGamePlayUI>.Instance.EH_btn_ScreenShot ();
		}

		Vector2 v2Axis = Vector2.zero;
		// Floor to tenths rounds toward negative infinity: 0.37 becomes 0.3 and 0.08 becomes 0,
		// but -0.05 becomes -0.1. Small positive drift is therefore ignored, while small negative
		// drift counts as input.
		v2Axis.x = Mathf.Floor (Input.GetAxis ("X axis") * 10f) / 10f;			// l-stick
		v2Axis.y = Mathf.Floor (Input.GetAxis ("Y axis") * 10f) / 10f;
		// The right stick is read only while the left stick is at rest, and its values are
		// negated.
		if (v2Axis == Vector2.zero)
		{
			v2Axis.x = Mathf.Floor (Input.GetAxis ("5th axis") * 10f) / 10f * -1f;	// r-stick
			v2Axis.y = Mathf.Floor (Input.GetAxis ("6th axis") * 10f) / 10f * -1f;
		}
		// Horizontal wins over vertical, so a diagonal flick always moves left or right; positive
		// y means Top.
		if (m_v2PrevAxis == Vector2.zero && v2Axis != Vector2.zero)
		{
			if (v2Axis.x < 0f)
				InputJoyPadSearch (UIWidget.Pivot.Left);
			else if (v2Axis.x > 0f)
				InputJoyPadSearch (UIWidget.Pivot.Right);
			else if (v2Axis.y > 0f)
				InputJoyPadSearch (UIWidget.Pivot.Top);
			else if (v2Axis.y < 0f)
				InputJoyPadSearch (UIWidget.Pivot.Bottom);
		}

		m_v2PrevAxis = v2Axis;
	}

	/// <summary>
	/// Acts only on a real change. Turning the mode on schedules a 0.1 s refresh of type init, and
	/// turning it off removes the pointer widget.
	/// </summary>
	public void SetUseInputJoypadMode(bool bValue)
	{
		if (this.m_bUseInputJoypadMode != bValue)
		{
			this.m_bUseInputJoypadMode = bValue;
			if (bValue)
			{
				StartCoroutine (CSingletonMono <JoypadManager>.newInstance.InputJoyPadUpdateTry (0.1f, JoypadManager.e_TryType.init));
			}
			else
			{
				m_CUI.RemoveDynamicUI ("evlaro_joypad_point(Clone)");
			}
		}
	}

	public bool GetUseInputJoypadMode()
	{
		return this.m_bUseInputJoypadMode;
	}
	#endregion

	#region init
	/// <summary>
	/// Runs a chain of gates in order: mode on, UIs excluded by name, the gameplay-scene rule, then
	/// the refresh throttle. Only after all of them does it wait and rebuild the candidates.
	/// </summary>
	public IEnumerator InputJoyPadUpdateTry(float fDelay, e_TryType eTryType, string strUI = "")
	{
		if (GetUseInputJoypadMode () == false)
			yield break;
		
		if (strUI.Contains ("comment_set"))		// 닉네임 입력시 조이패드 반응 안하게
			yield break;

        if(strUI.Contains("evlaro_joypad_point"))
            yield break;
		
		// In the gameplay scene the refresh goes ahead only when one of the four listed popups is
		// added. Anything else removes the pointer and stops here.
		if (m_CUI.strThisScene == CDefine.strSceneGamePlay)
		{
			if ((eTryType == e_TryType.add &&
				(strUI.Contains ("popup_set_reload02") == false) &&
					(strUI.Contains ("popup_ScreenShot") == false) &&
					(strUI.Contains ("popup_stop_Panel") == false) &&
					(strUI.Contains ("popup_giveup_Panel") == false)) ||
				(eTryType != e_TryType.add))
			{
				m_CUI.RemoveDynamicUI ("evlaro_joypad_point(Clone)");
				yield break;
			}
		}

		// Outside the main scene, a request arriving while an earlier refresh is still pending is
		// dropped. Each request that passes pushes the deadline forward.
		if (m_CUI.strThisScene != CDefine.strSceneMain &&		// 인게임에서 조이패드 마우스 따라가는 현상 방지용
			m_fInputJoyPadUpdate != 0 && Time.realtimeSinceStartup < m_fInputJoyPadUpdate)
			yield break;

		// Waits on realtimeSinceStartup and yields each frame rather than using scaled time, so
		// the wait still finishes while Time.timeScale is 0.
		float fWaitEnd = Time.realtimeSinceStartup + fDelay;
		m_fInputJoyPadUpdate = fWaitEnd;
		while (Time.realtimeSinceStartup < fWaitEnd)
			yield return null;

		InputJoyPadUpdateDone (strUI);

		// After navigation is set up for a gameplay popup other than the reload popup, scaled time
		// is frozen.
		if (m_CUI.strThisScene == CDefine.strSceneGamePlay &&	
			eTryType == e_TryType.add &&
			strUI.Contains ("popup_set_reload02") == false)
		{
			Time.timeScale = 0f;
		}
	}

	/// <summary>
	/// Rebuilds the candidate list from scratch and clears the current selection. It then restores
	/// the saved selection for the scene, or falls back to a fresh pick.
	/// </summary>
	void InputJoyPadUpdateDone(string strUI = "")
	{
		if (GetUseInputJoypadMode () == false)
			return;

		m_strCurrentInputJoyPad = string.Empty;
		m_lstInputJoyPad.Clear ();

		GameObject[] gmr = FindObjectsOfType (typeof(GameObject)) as GameObject[];
		Collider colThis = null;
		List<Collider> lstCloseButton = new List<Collider> ();
		
		for (int i = 0; i < gmr.Length; ++i)
		{
			// Layer-8 objects that have a collider and no UIButton become exclusion zones that
			// hide any buttons lying behind them.
			if (gmr [i].layer == 8)		// close button
			{
				if (gmr [i].GetComponent (typeof(UIButton)) != null)
					continue;

				colThis = (Collider)gmr [i].GetComponent (typeof(Collider));
				if (colThis == null)		// add table 버튼
					continue;
				if (gmr [i].activeInHierarchy == false)		// scene에서 UI가 비활성화일때
					continue;

				lstCloseButton.Add (colThis);
			}
		}
		
		// A button is a candidate only if it has an OnClick entry, is active in the hierarchy, and
		// has an enabled collider.
		foreach (string strKeyUI in m_CUI.dicUIButtonMessage.Keys)
		{
			if (m_CUI.dicUIButtonMessage[strKeyUI].ContainsKey (UIButtonMessage.Trigger.OnClick) == false)
				continue;
			
			if (m_CUI.dicUIButtonMessage [strKeyUI] [UIButtonMessage.Trigger.OnClick].gameObject.activeInHierarchy == false)		// scene에서 UI가 비활성화일때
				continue;
			
			colThis = (Collider)m_CUI.dicUIButtonMessage [strKeyUI] [UIButtonMessage.Trigger.OnClick].GetComponent (typeof(Collider));
			if (colThis == null)		// add table 버튼
				continue;
			
			if (colThis.enabled == false)		// anim_scene_title 또는 합성에서 사용하는 [soul_down_normalized_cmp](hide null true)상태 처리
				continue;
			
			// Turns the bounds into min (LeftTop) and max (RightBot) corners on all three axes.
			Vector3 v3LeftTop = colThis.bounds.center;
			Vector3 v3RightBot = colThis.bounds.center;
			v3LeftTop.x = v3LeftTop.x - colThis.bounds.size.x * 0.5f;
			v3RightBot.x = v3RightBot.x + colThis.bounds.size.x * 0.5f;
			v3LeftTop.y = v3LeftTop.y - colThis.bounds.size.y * 0.5f;
			v3RightBot.y = v3RightBot.y + colThis.bounds.size.y * 0.5f;
			v3LeftTop.z = v3LeftTop.z - colThis.bounds.size.z * 0.5f;
			v3RightBot.z = v3RightBot.z + colThis.bounds.size.z * 0.5f;

			bool bAdd = true;
			for (int i = 0; i < lstCloseButton.Count; ++i)
			{
				Collider colClose = lstCloseButton[i];
				
				if (colClose == null)		// Destroy
					continue;
				if (colClose.enabled == false)		// anim_scene_title 또는 합성에서 사용하는 [soul_down_normalized_cmp](hide null true)상태 처리
					continue;
				
				Vector3 v3ExcludeLeftTop = colClose.bounds.center;
				Vector3 v3ExcludeRightBot = colClose.bounds.center;
				v3ExcludeLeftTop.x = v3ExcludeLeftTop.x - colClose.bounds.size.x * 0.5f;
				v3ExcludeRightBot.x = v3ExcludeRightBot.x + colClose.bounds.size.x * 0.5f;
				v3ExcludeLeftTop.y = v3ExcludeLeftTop.y - colClose.bounds.size.y * 0.5f;
				v3ExcludeRightBot.y = v3ExcludeRightBot.y + colClose.bounds.size.y * 0.5f;
				v3ExcludeLeftTop.z = v3ExcludeLeftTop.z - colClose.bounds.size.z * 0.5f;
				v3ExcludeRightBot.z = v3ExcludeRightBot.z + colClose.bounds.size.z * 0.5f;

				// Excludes the button when its x and y ranges overlap the close button's, and its
				// min z is beyond the close button's max z. For example, a button spanning z 2 to
				// 3 behind a close button spanning z 0 to 1 is excluded.
				if (v3LeftTop.x < v3ExcludeRightBot.x && v3RightBot.x > v3ExcludeLeftTop.x &&
				   v3LeftTop.y < v3ExcludeRightBot.y && v3RightBot.y > v3ExcludeLeftTop.y &&
					v3LeftTop.z > v3ExcludeRightBot.z )
				{
					bAdd = false;
					break;
				}
			}
			if (bAdd)
			{	// for select 
				m_lstInputJoyPad.Add (m_CUI.dicUIButtonMessage [strKeyUI] [UIButtonMessage.Trigger.OnClick]);
			}
		}
		
		if (InputJoyPadSearchPrev( m_CUI.strThisScene) == false )
			InputJoyPadSearch(UIWidget.Pivot.Center, strUI);
	}

	/// <summary>
	/// Walks the saves in list order and ignores their strUI. The first save for this scene whose
	/// button name matches an active candidate wins, and that button is selected without playing a
	/// sound.
	/// </summary>
	bool InputJoyPadSearchPrev(string strScene = "")
	{
		if (GetUseInputJoypadMode () == false)
			return false;
		
		cInputJoyPadSave inSave = null;
		bool bFind = false;
		for (int i = 0; i < m_lstInputJoyPadSave.Count; ++i)
		{
			inSave = m_lstInputJoyPadSave[i];
			if (inSave == null)
				continue;
			
			if (inSave.strScene == strScene)
			{
				UIButtonMessage uiCheck = null;
				for (int j = 0; j < m_lstInputJoyPad.Count; ++j)
				{
					uiCheck = m_lstInputJoyPad[j];
					
					if (uiCheck == null)		// added dynamic
						continue;
					if( !uiCheck.gameObject.activeInHierarchy)
						continue;
				
					if (uiCheck.name == inSave.strSelectUI)
					{
						m_strCurrentInputJoyPad = inSave.strSelectUI;
						bFind = true;
						break;
					}
				}
			}
			if (bFind)
			{
				InputJoyPadSelect(UIWidget.Pivot.Center);
				break;
			}
		}

		return bFind;
	}

	/// <summary>
	/// Works in two modes. With no current selection it picks an initial button whatever the pivot.
	/// Otherwise it moves from the current button toward the pivot direction.
	/// </summary>
	void InputJoyPadSearch(UIWidget.Pivot pivot, string strUI = "")
	{
		if (GetUseInputJoypadMode () == false)
			return;

		UIButtonMessage uiCheck = null;
		string strSlectName = string.Empty;
		if (string.IsNullOrEmpty(m_strCurrentInputJoyPad))
		{
			// Picks the button whose center has the largest x+y, which is the top-right-most. For
			// example, a center at (1, 2) with sum 3 beats one at (2, 0.5) with sum 2.5.
			float fPivotMax = float.MinValue;
			for (int i = 0; i < m_lstInputJoyPad.Count; ++i)
			{
				uiCheck = m_lstInputJoyPad[i];
				
				if (uiCheck == null)		// added dynamic
					continue;
				if( !uiCheck.gameObject.activeInHierarchy)
					continue;
				
				Collider col = (Collider)uiCheck.GetComponent(typeof(Collider));
				if (col == null)		// add table 버튼
					continue;
				
				if (col.enabled == false)		// anim_scene_title 또는 합성에서 사용하는 [soul_down_normalized_cmp](hide null true)상태 처리
					continue;
				
				Vector3 v3 = col.bounds.center;
				float fPivot = v3.x + v3.y;
				if (fPivotMax < fPivot)
				{
					fPivotMax = fPivot;
					strSlectName = uiCheck.name;
				}
			}

			m_strCurrentInputJoyPad = strSlectName;

			// These overrides set the name even if that button is not a candidate. In that case
			// InputJoyPadSelect finds no match and nothing is shown.
			if( m_CUI.strThisScene == CDefine.strSceneMain &&
				strUI == "UI Root (2D)")
				m_strCurrentInputJoyPad = "Btt_select_mission";
			else
			if( m_CUI.strThisScene == CDefine.strSceneResult &&
			   strUI == "UI Root (2D)")
				m_strCurrentInputJoyPad = "Btt_reward_onemore";

			InputJoyPadSelect(UIWidget.Pivot.Center);
			return;
		}

		// If the current button is no longer an active candidate or its collider is disabled, the
		// stick does nothing until a refresh.
		UIButtonMessage uiCurrent = null;
		for (int i = 0; i < m_lstInputJoyPad.Count; ++i)
		{
			uiCheck = m_lstInputJoyPad[i];
			
			if (uiCheck == null)		// added dynamic
				continue;
			if( !uiCheck.gameObject.activeInHierarchy)
				continue;
			
			if (uiCheck.name == m_strCurrentInputJoyPad)
			{
				uiCurrent = uiCheck;
				break;
			}
		}
		if (uiCurrent == null)
			return;
		
		Collider col_current = (Collider)uiCurrent.GetComponent(typeof(Collider));
		if (col_current == null)
			return;
		
		if (col_current.enabled == false)		// anim_scene_title 또는 합성에서 사용하는 [soul_down_normalized_cmp](hide null true)상태 처리
			return;

		strSlectName = string.Empty;
		float fMin = float.MaxValue;
		Vector3 v3_current = col_current.bounds.center;

		for (int i = 0; i < m_lstInputJoyPad.Count; ++i)
		{
			uiCheck = m_lstInputJoyPad[i];

			if (uiCheck == null)		// added dynamic
				continue;
			// Skips every candidate sharing the current button's name, not just the current object
			// itself.
			if (uiCheck.name == col_current.name)		// 본인 제외
				continue;
			if( !uiCheck.gameObject.activeInHierarchy)
				continue;
			
			Collider colOther = (Collider)uiCheck.GetComponent(typeof(Collider));
			if (colOther == null)		// add table 버튼
				continue;

			
			if (colOther.enabled == false)		// anim_scene_title 또는 합성에서 사용하는 [soul_down_normalized_cmp](hide null true)상태 처리
				continue;
			
			Vector3 v3_other = colOther.bounds.center;
			// For the Center pivot no case matches and the distance stays at MaxValue. The strict
			// comparison then never selects anything, so a Center search with an existing
			// selection leaves it unchanged.
			float fDistance= float.MaxValue;
			
			switch (pivot)
			{
			// A candidate must lie at least 0.1 to the left and within 1.5 vertically; cost is dx
			// plus 3 times dy. For example, dx 1.0 with dy 0.2 costs 1.6 and beats dx 0.5 with dy
			// 0.4, which costs 1.7.
			case UIWidget.Pivot.Left:
				if( v3_current.x < v3_other.x)
					continue;
				if (0.1f > Mathf.Abs (v3_current.x - v3_other.x))
					continue;
				if (1.5f < Mathf.Abs (v3_current.y - v3_other.y))
					continue;
				// 상하 이동보다 좌우로 움직이기 쉽게 y축에 가중치 중
				fDistance = Mathf.Abs (v3_current.x - v3_other.x) + 
					(Mathf.Abs (v3_current.y - v3_other.y) * 3f);
				break;
			case UIWidget.Pivot.Right:
				if( v3_current.x > v3_other.x)
					continue;
				if (0.1f > Mathf.Abs (v3_current.x - v3_other.x))
					continue;
				if (1.5f < Mathf.Abs (v3_current.y - v3_other.y))
					continue;
				
				fDistance = Mathf.Abs (v3_current.x - v3_other.x) + 
					(Mathf.Abs (v3_current.y - v3_other.y) * 3f);
				break;
			// Top mirrors the horizontal cases with the axes swapped, so cost is 3 times dx plus
			// dy and stays within 1.5 horizontally.
			case UIWidget.Pivot.Top:
				if( v3_current.y > v3_other.y)
					continue;
				if (0.1f > Mathf.Abs (v3_current.y - v3_other.y))
					continue;
				if (1.5f < Mathf.Abs (v3_current.x - v3_other.x))
					continue;
				// 좌우 이동보다 상하로 움직이기 쉽게 x축에 가중치 중
				fDistance = Mathf.Abs (v3_current.x - v3_other.x) * 3f + 
					(Mathf.Abs (v3_current.y - v3_other.y));		
                break;
			case UIWidget.Pivot.Bottom:
				if( v3_current.y < v3_other.y)
					continue;
				if (0.1f > Mathf.Abs (v3_current.y - v3_other.y))
					continue;
				if (1.5f < Mathf.Abs (v3_current.x - v3_other.x))
					continue;
					
				fDistance = Mathf.Abs (v3_current.x - v3_other.x) * 3f + 
					(Mathf.Abs (v3_current.y - v3_other.y));
				break;
			}
			
			// Ties keep the candidate met first in list order.
			if (fDistance < fMin)
			{
				fMin = fDistance;
				strSlectName = uiCheck.name;
			}
		}
		if (string.IsNullOrEmpty(strSlectName))
			return;
		
		m_strCurrentInputJoyPad = strSlectName;
		InputJoyPadSelect (pivot);
	}

	/// <summary>
	/// WaitForSeconds runs on scaled time, so this never finishes while Time.timeScale is 0.
	/// </summary>
	public IEnumerator InputJoyPadSelectForce(float fDelay, string strValue)
	{
		if (GetUseInputJoypadMode () == false)
			yield break;

		yield return new WaitForSeconds (fDelay);
		m_strCurrentInputJoyPad = strValue;
		InputJoyPadSelect (UIWidget.Pivot.Center);
	}

	/// <summary>
	/// Acts on the first candidate with the current name. It creates the pointer widget once,
	/// attaches and shows it, and plays a sound only for directional moves. It then scrolls a
	/// draggable list if needed and records the choice.
	/// </summary>
	public void InputJoyPadSelect(UIWidget.Pivot pivot = UIWidget.Pivot.Center)
	{
		if (GetUseInputJoypadMode () == false)
			return;
		
		if (string.IsNullOrEmpty(m_strCurrentInputJoyPad))
			return;
		
		UIButtonMessage uiCheck = null;
		for (int i = 0; i < m_lstInputJoyPad.Count; ++i)
		{
			uiCheck = m_lstInputJoyPad[i];
			
			if (uiCheck == null)		// added dynamic
				continue;
			
			if (uiCheck.name == m_strCurrentInputJoyPad)
			{
				Collider col = (Collider)uiCheck.GetComponent(typeof(Collider));
				if (m_CUI.GetUI ("evlaro_joypad_point(Clone)") == null)
				{
					GameObject gmrTemp = (GameObject)Instantiate (ResourceSwitcher.Load ("Prefabs/evlaro_ui/evlaro_joypad_point"));
					m_CUI.AddDynamicUI (gmrTemp.transform, "Anchor", string.Empty);
				}
				
				m_CUI.Attach (m_strCurrentInputJoyPad, "evlaro_joypad_point(Clone)"); 
				m_CUI.ActiveUI("evlaro_joypad_point(Clone)",true, true);

				if( pivot != UIWidget.Pivot.Center )
				{
					CSoundControl Control;
					Control = (CSoundControl)(CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_SOUND_CONTROL ) );
					Control.Play( "fx_ui_button" );
				}
				
				bool bDraggable = false;
				string strUI = string.Empty;
				UIDragPanelContents pUIDrag = null;
				// Walks up the parents to find the owning root: the first ancestor named like the
				// root or a clone that has no UIDragPanelContents. Matching ancestors that do have
				// UIDragPanelContents only mark the button as being inside a draggable list.
				Transform tr = uiCheck.transform.parent;
				while (tr != null)
				{
					if (tr.name.Contains ("UI Root (2D)") ||
						tr.name.Contains ("(Clone)"))		// dynamic ui
					{
						if (tr.GetComponent (typeof(UIDragPanelContents)) == null)		// DraggablePanel이 아니라면
						{
							strUI = tr.name;
							break;
						}
						pUIDrag = (UIDragPanelContents)tr.GetComponent (typeof(UIDragPanelContents));
						bDraggable = true;
					}
					tr = tr.transform.parent;
				}
				
				// If the item's drag contents are outside the visible panel, the stored position
				// for select_shop_Panel shifts by one grid cell. Left and Top subtract a cell and
				// every other pivot adds one; the panel is then forced back within its bounds.
				if (bDraggable)
				{
					GameObject gmrPanel = null;
					tr = uiCheck.transform.parent;
					while (tr != null)
					{
						if (tr.GetComponent (typeof(UIDraggablePanel)) != null)
						{
							gmrPanel = tr.gameObject;
							break;
						}
						tr = tr.transform.parent;
					}
					
					UIPanel uiPanel = (UIPanel)gmrPanel.GetComponent (typeof(UIPanel));
					UIDraggablePanel uiDragP = (UIDraggablePanel)gmrPanel.GetComponent (typeof(UIDraggablePanel));
					
					if (uiPanel.IsVisible (pUIDrag.transform.position) == false)
					{
						Vector3 v3LastPos = m_CUI.GetUIDraggablePanelLastPos ("select_shop_Panel");
						UIGrid uiGrid = (UIGrid)uiPanel.GetComponentInChildren (typeof(UIGrid));
						switch (uiGrid.arrangement)
						{
						case UIGrid.Arrangement.Horizontal:
							if (pivot == UIWidget.Pivot.Left)
								v3LastPos.x -= uiGrid.cellWidth;
							else
								v3LastPos.x += uiGrid.cellWidth;
							break;
						case UIGrid.Arrangement.Vertical:
							if (pivot == UIWidget.Pivot.Top)
								v3LastPos.y -= uiGrid.cellHeight;
							else
								v3LastPos.y += uiGrid.cellHeight;
							break;
						}
						m_CUI.SetUIDraggablePanelLastPos ("select_shop_Panel", v3LastPos);
						uiDragP.RestrictWithinBoundsForce ();
					}
				}
				
				// Inserts or updates the save keyed by scene and root UI name, so each root
				// remembers its own last selection.
				cInputJoyPadSave inSave = null;
				bool bFind = false;
				for (int j = 0; j < m_lstInputJoyPadSave.Count; ++j)
				{
					inSave = m_lstInputJoyPadSave[j];
					if (inSave == null)
						continue;
					
					if (inSave.strScene == m_CUI.strThisScene &&
					    inSave.strUI == strUI)
					{
						inSave.strSelectUI = m_strCurrentInputJoyPad;
						bFind = true;
						break;
					}
				}
				if (bFind == false)
				{
					inSave = new cInputJoyPadSave();
					inSave.strScene = m_CUI.strThisScene;
					inSave.strUI = strUI;
					inSave.strSelectUI = m_strCurrentInputJoyPad;
					m_lstInputJoyPadSave.Add( inSave);
				}

				break;
			}
		}
	}
	
	/// <summary>
	/// Fires only on a release that matches the press-time selection. It sends OnClick through
	/// UICamera.Notify to the first candidate with that name.
	/// </summary>
	void InputJoyPadClick()
	{
		if (GetUseInputJoypadMode () == false)
			return;
		
		if (string.IsNullOrEmpty(m_strCurrentInputJoyPad))
			return;
		
		if (m_strKeydownInputJoyPad != m_strCurrentInputJoyPad)
			return;
		
		UIButtonMessage uiCheck = null;
		for (int i = 0; i < m_lstInputJoyPad.Count; ++i)
		{
			uiCheck = m_lstInputJoyPad[i];
			
			if (uiCheck == null)		// added dynamic
				continue;
			
			if (uiCheck.name == m_strCurrentInputJoyPad)
			{
				if (uiCheck.gameObject != null)
					UICamera.Notify (uiCheck.gameObject, "OnClick", null);
				break;
			}
		}
	}
	#endregion

    /// <summary>
    /// Only add is tested by the code shown. It gates the gameplay-scene refresh and the time
    /// freeze, while init and remove take the same path.
    /// </summary>
    public enum e_TryType
    {
		init        = 0,
		add         = 1,
		remove      = 2,
    }
}
#endregion
