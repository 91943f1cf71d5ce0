/*
 * Runs the character selection scene. Start builds up to three preview models per character from
 * the character table. It grays out characters that are locked behind an uncleared stage and
 * applies each owned character's saved skin. Prev and Next pick the neighbouring character index,
 * wrapping at the ends, and Update slides the outgoing and incoming models sideways until the
 * incoming one crosses x = 0; swap_character then refreshes stats, skills and skin buttons. The
 * skin1 to skin3 methods choose which model is visible and call BuyButtonProcess, which decides
 * which buy or select buttons show for the current iCharacter and m_btSkin. Buying goes either
 * through a confirmation popup that calls a Buy* method by name or straight to BillingManager for
 * real-money entries.
 */
using System.Collections.Generic;

using UnityEngine;

public class CCharacterUI : CUI {
	//==========================================================================
	// private variable
	private CAnimatorController.e_State					m_ePrevState;

	/// <summary>
	/// Character index mapped to its preview units, built in Start from lstModel slots 0 to 2 with
	/// empty names skipped. m_btSkin is used directly as an index into the list of iCharacter.
	/// </summary>
	private Dictionary<int, List<CUnit>>				m_DicUnit						= new Dictionary<int, List<CUnit>>();
	
	/// <summary>
	/// Indices of the characters the user owned when the scene opened, filled once by
	/// SetInfoCharacter and searched by CheckHaveCharacter.
	/// </summary>
	private List<int>									lstHaveIndex					= new List<int>();
	
	/// <summary>
	/// Starts at 999 so that the first smaller character index in Start replaces it. iMaxKey starts
	/// at 0 and grows the same way. Prev and Next wrap to these two bounds.
	/// </summary>
	private int											iMinKey = 999;
	private int											iMaxKey;
	/// <summary>
	/// Character whose models slide out during a swap. Update moves its units together with the
	/// incoming ones.
	/// </summary>
	private int											iCharacterPrev					= 1;
	/// <summary>
	/// Slide speed in units per second. At 10 and 60 frames per second, a model starting at x =
	/// -2.5 reaches 0 in about 15 frames.
	/// </summary>
	private float										fSpeed							= 10.0f;
	/// <summary>
	/// Resting position of the shown character. Off-screen models sit at x = -2.5 or 2.5 with the
	/// same y and z.
	/// </summary>
	private Vector3										m_v3SelectPosition				= new Vector3(0.0f, -0.52f, 0.7f);
	/// <summary>
	/// Multiplier for drag and axis rotation input. Only the x component is read.
	/// </summary>
	private Vector2										speed							= new Vector2(1.0f, 1.0f);
	/// <summary>
	/// Index of the character currently shown, used as the key into m_DicUnit by almost every
	/// method.
	/// </summary>
	public int											iCharacter;
	/// <summary>
	/// Selected skin slot, 0 to 2. It is set only by skin1, skin2 and skin3.
	/// </summary>
	private byte 										m_btSkin;
	
	private int											iCharacterCount;
	
	/// <summary>
	/// bSwapMove is true while a slide is running. bNextMove true means the models move toward +x
	/// (Next), false toward -x (Prev).
	/// </summary>
	private bool										bSwapMove;
	private bool										bNextMove;
	/// <summary>
	/// Cleared by skin1 to skin3 and in Start. On the next Update every unit's animation state is
	/// reset once and the flag is set again. Rotation and lobby motion run only while it is true.
	/// </summary>
	private bool										m_bLayerUpdate;

	/// <summary>
	/// Hold-to-view info popups. While any flag is set, no new info popup opens, and Update removes
	/// the popup once its button is released.
	/// </summary>
	private bool										m_bSkillInfo					= false;
	private bool										m_bPassiveInfo					= false;
	private bool										m_bPotionInfo					= false;
	/// <summary>
	/// Touch start position seen in the previous frame, and whether the current touch began on an
	/// object named like Btt_comment. Only such a touch rotates the model.
	/// </summary>
	private Vector2										m_v2DragCharacter				= Vector2.zero;
	private bool										m_bDragCharacter				= false;
	/// <summary>
	/// Rotation velocity in degrees per frame, shrunk every frame in Update.
	/// </summary>
	private float										x;
	
	//==========================================================================
	// unity-function
	private void										OnDestroy						() {
		// Only the units of the shown character are reset to state Max and have their visuals
		// destroyed here. After that the whole dictionary is cleared.
		baseOnDestroy();

		if (m_DicUnit.ContainsKey(iCharacter)) {
			for (int i = 0 ; i < m_DicUnit[iCharacter].Count ; ++i) {
				m_DicUnit[iCharacter][i].SetAnimState(CAnimatorController.e_State.Max, false);
				m_DicUnit[iCharacter][i].SetAnimSubState(0.0f);
			
				Destroy(m_DicUnit[iCharacter][i].pVisual.pGameObject);
			}
		}

		m_DicUnit.Clear();
	}

	private void										Awake							() {
		m_strThisScene = CDefine.strSceneCharacter;
		// The client singleton is initialised before InitUI and Init3DUI, because Start and the UI
		// code read controls and user data through it.
		CSingleton<CClient>.Instance.Init();

		InitUI();
		Init3DUI();
		
		Partytrack.sendEvent("select_character");
	}

	private void										Start							() {
		// Runs first so iCharacter holds the user's current character before Start decides which
		// models go to the centre and which go off-screen.
		SetInfoCharacter();
		
		//------------------
		CCharacterControl i_Control = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		Vector3 v3Pos = Vector3.zero;
		iCharacterCount = 0;
		
		for (int i = 0 ; i < i_Control.GetCharacterCount() ; ++i) {
			stCharacterInfo sInfo = i_Control.GetCharacterInfo(i);
			if (iCharacter == sInfo.iIndex) {
				// The current character is placed in the centre and all others wait off-screen at
				// x = -2.5.
				v3Pos = m_v3SelectPosition;
			}
			else {
				v3Pos = new Vector3(-2.5f, -0.52f, 0.7f);
			}
			
			if (iMinKey > sInfo.iIndex) {
				iMinKey = sInfo.iIndex;
			}
			if (iMaxKey < sInfo.iIndex) {
				iMaxKey = sInfo.iIndex;
			}

			List<CUnit> lstUnit = new List<CUnit>();
			// One unit per non-empty model name in slots 0, 1 and 2, all at the same position and
			// with the same 0.7 value. A character with only two names therefore gets a
			// two-element list.
			if (0 < sInfo.lstModel.Count && false == string.IsNullOrEmpty(sInfo.lstModel[0])) {
				lstUnit.Add(CGlobalUI.MakeUserUnit(this, CSingleton<CClient>.Instance.pUser, v3Pos, sInfo.lstModel[0], sInfo.iIndex, 0.7f));
			}
			if (1 < sInfo.lstModel.Count && false == string.IsNullOrEmpty(sInfo.lstModel[1])) {
				lstUnit.Add(CGlobalUI.MakeUserUnit(this, CSingleton<CClient>.Instance.pUser, v3Pos, sInfo.lstModel[1], sInfo.iIndex, 0.7f));
			}
			if (2 < sInfo.lstModel.Count && false == string.IsNullOrEmpty(sInfo.lstModel[2])) {
				lstUnit.Add(CGlobalUI.MakeUserUnit(this, CSingleton<CClient>.Instance.pUser, v3Pos, sInfo.lstModel[2], sInfo.iIndex, 0.7f));
			}
			// Dictionary.Add throws if the character table returns the same iIndex twice.
			m_DicUnit.Add(sInfo.iIndex, lstUnit);
			
			for (int j = 0 ; j < m_DicUnit[sInfo.iIndex].Count ; ++j) {
				// Every part of each preview model is moved to layer 8.
				SetLayer(string.Empty, 8, true, m_DicUnit[sInfo.iIndex][j].pAnimatorController.gameObject);
			}

			//--------------
			bool bLock = false;
			// Locking is checked only for characters the user does not own. A character is locked
			// when it has a positive stage condition, has get type none and that stage is not
			// cleared. Its models then get the grayscale shader.
			if (false == CSingleton<CClient>.Instance.pUser.pUserInfo.CheckCharacter(sInfo.iIndex)) {
				if (0 < sInfo.iCondition && stCardInfo.e_GetType.none == sInfo.eGetType) {
					CMapControl i_MapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
					bLock = false == i_MapControl.CheckStageClear(sInfo.iCondition);
				}
				if (bLock) {
					for (int j = 0 ; j < m_DicUnit[sInfo.iIndex].Count ; ++j) {
						ChangeShaderColor(m_DicUnit[sInfo.iIndex][j].pVisual, "Mobile/GrayScale", "_Color", Color.white);
					}
				}
			}
			CCharacter i_Character = null;
			// Owned characters show their saved skin: 0 goes to skin1, 1 to skin2 and any other
			// value to skin3. Unowned characters show skin1. Each skin call also sets m_btSkin and
			// runs BuyButtonProcess for that character, so after the loop these reflect the last
			// character processed until swap_character below redraws them for iCharacter.
			foreach (CCharacter character in CSingleton<CClient>.Instance.pUser.pUserInfo.lstCharacter) {
				if (character.iCharacterIndex == sInfo.iIndex) {
					i_Character = character;
					break;
				}
			}
			if (null != i_Character) {
				if (0 == i_Character.btSkin) {
					skin1(i_Character.iCharacterIndex);
				}
				else if (1 == i_Character.btSkin) {
					skin2(i_Character.iCharacterIndex);
				}
				else {
					skin3(i_Character.iCharacterIndex);
				}
			}
			else {
				skin1(sInfo.iIndex);
			}
			// Forces the animation reset in the first Update, after all units exist.
			m_bLayerUpdate = false;
			++iCharacterCount;
		}

		CheckActivePackage();

		// Fills the stat, skill and difficulty widgets for iCharacter and re-applies its skin so
		// the buy buttons match it.
		swap_character();
		
		//------------------
		EditLanguageText();
		CLanguageControl i_LanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		EditUILabelText("label_skin1", i_LanguageControl.GetText(10008510));
		EditUILabelText("label_skin2", SbString(i_LanguageControl.GetText(10000256), "1"));
		EditUILabelText("label_skin3", SbString(i_LanguageControl.GetText(10000256), "2"));

		EditButtonLinkScript("Btt_buy_detail", this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction("Btt_buy_detail", "EH_btn_Detail_SpecialPack", UIButtonMessage.Trigger.OnClick);
	}

	public void EscProcess() {
		// Escape leaves for the main scene only when ExistProcessEscape returns false.
		if (false == ExistProcessEscape()) {
			EH_btn_GoMain();
		}
	}

	private void Update() {
		CSingleton<CClient>.Instance.Update();
		UpdateUI();

		if (Input.GetKeyDown(KeyCode.Escape)) {	
			EscProcess();
		}

		if (bSwapMove) {
			// Both slides follow the first unit of each character. The other skins are copied to
			// the same position in the loop below, so all units of one character move together.
			Vector3 v3Right = m_DicUnit[iCharacter][0].pVisual.pTransform.position;
			Vector3 v3Left = m_DicUnit[iCharacterPrev][0].pVisual.pTransform.position;
			
			if (bNextMove) {
				v3Right.x += fSpeed * Time.deltaTime;
				v3Left.x += fSpeed * Time.deltaTime;
				
				// Next places the incoming model at x = -2.5 and moves it right. The slide stops
				// on the first frame its x reaches or passes 0, then swap_character re-enables the
				// arrows. The small overshoot is snapped to m_v3SelectPosition by the else branch
				// on the next frame.
				if (v3Right.x >= 0.0f) {
					bSwapMove = false;
					swap_character();
				}
			}
			else {
				v3Right.x -= fSpeed * Time.deltaTime;
				v3Left.x -= fSpeed * Time.deltaTime;
				
				if (v3Right.x <= 0.0f) {
					bSwapMove = false;
					swap_character();
				}
			}
			
			// The bound is 3 because a character has at most three units. The count checks skip
			// slots that were not created.
			for (int i = 0 ; i < 3 ; ++i) {
				if (i < m_DicUnit[iCharacter].Count) {
					m_DicUnit[iCharacter][i].pVisual.pTransform.position = v3Right;
				}
				if (i < m_DicUnit[iCharacterPrev].Count) {
					m_DicUnit[iCharacterPrev][i].pVisual.pTransform.position = v3Left;
				}
			}
		}
		else {
			// While idle, all units of the shown character are pinned to the select position every
			// frame.
			for (int i = 0 ; i < m_DicUnit[iCharacter].Count ; ++i) {
				m_DicUnit[iCharacter][i].pVisual.pTransform.position = m_v3SelectPosition;
			}
		}
		
		if (m_bLayerUpdate) {
			// Rotation input is read only while no popup is open. The raycast runs only when the
			// touch start position changes, so a drag is accepted only when it began on a hit
			// whose name contains Btt_comment.
			if (false == RestPopupUI()) {
				if (CSingleton<CInput>.Instance.IsCanScreen()) {
					Vector2 v2StartTouchPos = CSingleton<CInput>.Instance.GetStartPosition();
					if (m_v2DragCharacter != v2StartTouchPos) {
						RaycastHit hit = new RaycastHit();
						Physics.Raycast(UICamera.currentCamera.ScreenPointToRay(new Vector3(v2StartTouchPos.x, v2StartTouchPos.y)), out hit);
						
						if (hit.transform != null &&  hit.transform.name.Contains("Btt_comment"))
							m_bDragCharacter = true;
						else
							m_bDragCharacter = false;
					}

					if (m_bDragCharacter) 
						x += Input.GetAxis("Mouse X") * speed.x;

					m_v2DragCharacter = v2StartTouchPos;
				}
				// A controller axis adds to the same velocity, independent of touch.
				x += Input.GetAxis("3rd axis") * speed.x;
			}
			
			// Decays the velocity each frame so a flick coasts to a stop. For example, 6 becomes
			// 5, then about 4.17. The units turn by -x degrees around the up axis.
			x = x / 1.2f;

			for (int i = 0 ; i < m_DicUnit[iCharacter].Count ; ++i) {
				m_DicUnit[iCharacter][i].pAnimatorController.gameObject.transform.Rotate(Vector3.up * -x );
			}
			UpdateLobbyMotion();
		}

		if (!m_bLayerUpdate) {
			// Runs once after a skin or character change. The selected skin of the shown character
			// goes to state Max and every other unit of every character to Select, each with
			// sub-state 0.
			foreach (int key in m_DicUnit.Keys) {
				for (int i = 0 ; i < m_DicUnit[key].Count ; ++i) {
					if (key == iCharacter && m_btSkin == i) {
						m_DicUnit[key][i].SetAnimState(CAnimatorController.e_State.Max, false);
						m_DicUnit[key][i].SetAnimSubState(0.0f);
					}
					else {
						m_DicUnit[key][i].SetAnimState(CAnimatorController.e_State.Select, false);
						m_DicUnit[key][i].SetAnimSubState(0.0f);
					}
				}
			}
			
			m_bLayerUpdate = true;
		}

		if (m_bSkillInfo) {
			// Skill info stays open only while one of the three skill buttons is held. The passive
			// and potion popups below follow the same rule with their own buttons.
			if (!GetUIButtonPressed("skill01") && !GetUIButtonPressed("skill02") && !GetUIButtonPressed("skill03")) {
				RemovePopupUI("popup_skill_ex(Clone)");

				m_bSkillInfo = false;
			}
		}
		
		if (m_bPassiveInfo) {
			if (!GetUIButtonPressed("ability01")) {
				RemovePopupUI("popup_skill_ex(Clone)");

				m_bPassiveInfo = false;
			}
		}
		
		if (m_bPotionInfo) {
			if (!GetUIButtonPressed("potion_bg")) {
				RemovePopupUI("popup_skill_ex(Clone)");

				m_bPotionInfo = false;
			}
		}
	}
	
	//==========================================================================
	// event-handler
	private void										EH_btn_passive1					() {
		popup_passiveInfo(0);
	}
	
	private void										EH_btn_skinoption					() {
		if (m_bSkillInfo || m_bPassiveInfo || m_bPotionInfo) return; // 중복 터치 방지

		// Slot 1 is always the one shown. An entry with index 0 means that slot is empty, and no
		// popup opens.
		byte btSlot = 1;

		CItemControl i_ItemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ITEM_CONTROL);
		stPotion sPotion = i_ItemControl.GetPotionInfo(btSlot);
		if (0 == sPotion.iIndex) return;

		m_bPotionInfo = true;

		// All three info popups reuse one prefab and clone name, pushed to z = -400. The flags
		// above allow only one at a time.
		GameObject objEquip = Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_skill_ex")) as GameObject;
		AddDynamicUI(objEquip.transform, "Anchor", string.Empty);
		AddPopupUI("popup_skill_ex(Clone)", CChildUI.EChildID.none);
		CDefine.v3Temp = GetLocalPosition("popup_skill_ex(Clone)");
		CDefine.v3Temp.z = -400.0f;
		SetLocalPosition("popup_skill_ex(Clone)", CDefine.v3Temp);

		// The label gets the potion's item code, as the skill popup gets a skill code.
		EditUILabelText("txt_skill_ex", sPotion.iItemCode);
	}

	private void										EH_btn_skillinfo1				() {
		// Each skill button opens only while neither of the other two is held.
		if (!(GetUIButtonPressed("skill02") || GetUIButtonPressed("skill03"))) // 여러개 보는걸 방지.
			popup_SkillInfo(0);
	}
	
	private void										EH_btn_skillinfo2				() {
		if (!(GetUIButtonPressed("skill01") || GetUIButtonPressed("skill03"))) // 여러개 보는걸 방지.
			popup_SkillInfo(1);
	}

	private void										EH_btn_skillinfo3				() {
		if (!(GetUIButtonPressed("skill01") || GetUIButtonPressed("skill02"))) // 여러개 보는걸 방지.
			popup_SkillInfo(2);
	}

	private void										popup_SkillInfo					(byte btSlot) {
		if (m_bSkillInfo || m_bPassiveInfo || m_bPotionInfo) return; // 중복 터치 방지

		CCharacterControl i_Control = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		CSkillControl i_SkillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
		
		stCharacterInfo sInfo = i_Control.GetCharacterInfo(iCharacter);
		// Slots beyond the character's active skill list open nothing and leave m_bSkillInfo
		// false.
		if (btSlot < sInfo.lstSkillActive.Count) {
			m_bSkillInfo = true;
			
			GameObject objEquip = Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_skill_ex")) as GameObject;
			AddDynamicUI(objEquip.transform, "Anchor", string.Empty);
			AddPopupUI("popup_skill_ex(Clone)", CChildUI.EChildID.none);
			CDefine.v3Temp = GetLocalPosition("popup_skill_ex(Clone)");
			CDefine.v3Temp.z = -400.0f;
			SetLocalPosition("popup_skill_ex(Clone)", CDefine.v3Temp);
			
			stSkillInfo sSkillInfo = i_SkillControl.GetSkillInfo(sInfo.lstSkillActive[btSlot]);
			EditUILabelText("txt_skill_ex", sSkillInfo.iSkillCode);
		}
	}
	
	private void										popup_passiveInfo					(byte btSlot) {
		if (m_bSkillInfo || m_bPassiveInfo || m_bPotionInfo) return; // 중복 터치 방지
		
		CCharacter i_Character = CSingleton<CClient>.Instance.pUser.pUserInfo.GetCharacter(iCharacter);
		// Passives come from the user's owned character, so unowned characters never show this
		// popup.
		if (null == i_Character) {
			return;
		}

		if (btSlot < i_Character.lstPassive.Count) {
			m_bPassiveInfo = true;
		
			GameObject objEquip = Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_skill_ex")) as GameObject;
			AddDynamicUI(objEquip.transform, "Anchor", string.Empty);
			AddPopupUI("popup_skill_ex(Clone)", CChildUI.EChildID.none);
			CDefine.v3Temp = GetLocalPosition("popup_skill_ex(Clone)");
			CDefine.v3Temp.z = -400.0f;
			SetLocalPosition("popup_skill_ex(Clone)", CDefine.v3Temp);
		
			CLanguageControl i_LanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
			// Name and description text are joined with a blank line between them.
			string strText = SbString(i_LanguageControl.GetText(i_Character.lstPassive[btSlot].iCodeName), "\n\n", i_LanguageControl.GetText(i_Character.lstPassive[btSlot].iCodeComment));

			EditUILabelText("txt_skill_ex", strText);
		}
	}

	private void										EH_btn_Prev						() {
		// Navigation and select are disabled during the slide. swap_character re-enables the
		// arrows when it ends; Btt_select comes back through BuyButtonProcess.
		SetUIButtonEnabled("Btt_next", false);
		SetUIButtonEnabled("Btt_prev", false);
		ActiveUI("Btt_select", false);
		
		iCharacterPrev = iCharacter;
		
		// Finds the largest key below the current one by starting at iMinKey and climbing. For
		// keys 1, 2, 3 and current 2 the result is 1. For current 1 nothing is found, the result
		// equals the previous index, and it wraps to iMaxKey 3.
		iCharacter = iMinKey;
		foreach (int v in m_DicUnit.Keys) {
			if (v < iCharacterPrev && v > iCharacter)
				iCharacter = v;
		}
		
		if (iCharacterPrev == iCharacter)
			iCharacter = iMaxKey;
		
		for (int i = 0 ; i < m_DicUnit[iCharacter].Count ; ++i) {
			// Prev starts the incoming models off-screen on the right. Update then moves them
			// left.
			m_DicUnit[iCharacter][i].pVisual.pTransform.position = new Vector3(2.5f, -0.52f, 0.7f);
		}
		
		bSwapMove = true;
		bNextMove = false;
	}
	
	private void										EH_btn_Next						() {
		SetUIButtonEnabled("Btt_next", false);
		SetUIButtonEnabled("Btt_prev", false);
		ActiveUI("Btt_select", false);
		
		iCharacterPrev = iCharacter;
		
		// Mirror of EH_btn_Prev. It takes the smallest key above the current one and wraps to
		// iMinKey after the largest. For keys 1, 2, 3 and current 3 the result is 1.
		iCharacter = iMaxKey;
		foreach (int v in m_DicUnit.Keys) {
			if (v > iCharacterPrev && v < iCharacter)
				iCharacter = v;
		}
		
		if (iCharacterPrev == iCharacter)
			iCharacter = iMinKey;
		
		for (int i = 0 ; i < m_DicUnit[iCharacter].Count ; ++i) {
			// The incoming models start on the left and Update moves them right.
			m_DicUnit[iCharacter][i].pVisual.pTransform.position = new Vector3(-2.5f, -0.52f, 0.7f);
		}

		bSwapMove = true;
		bNextMove = true;
	}
	
	private void										EH_btn_Select					() {
		// Selection needs ownership of the character only. The button itself is hidden by
		// BuyButtonProcess when the chosen skin is not owned.
		if (CheckHaveCharacter(iCharacter)) {
			if (CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex != iCharacter || 
			    CSingleton<CClient>.Instance.pUser.pUserInfo.btCharacterSkin != m_btSkin) {
				// The save runs only when the character or skin actually changes. Both branches
				// end in the main scene.
				CSingleton<CClient>.Instance.pUser.pUserInfo.ChangeCharacter(iCharacter, m_btSkin);
				CSingleton<CClient>.Instance.pUser.pUserInfo.ResetStatsPoint();

				CSingleton<CFileControl>.Instance.SaveFile(false);
				
				EH_btn_GoMain();
			}
			else {
				EH_btn_GoMain();
			}
		}
	}
	
	private void										EH_btn_buyPrice					() {
		CCharacterControl i_CharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		stCharacterInfo sCharacterInfo = i_CharacterControl.GetCharacterInfo(iCharacter);
		
		// For the base skin, real-money purchase is allowed only for get types price, priceNgold
		// and priceNcash.
		if (0 == m_btSkin && stCardInfo.e_GetType.price != sCharacterInfo.eGetType && 
		    stCardInfo.e_GetType.priceNgold != sCharacterInfo.eGetType && 
			stCardInfo.e_GetType.priceNcash != sCharacterInfo.eGetType) {
			return;
		}
		
		CShopControl i_ShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		stShopPrice sShopPrice = i_ShopControl.GetShopEtc(sCharacterInfo.iShopIndex);

		// For a skin, the price entry comes from lstShopSkin when the slot is in range. Otherwise
		// the character's own shop entry stays in use.
		if (0 != m_btSkin) {
			if (m_btSkin < sCharacterInfo.lstShopSkin.Count) {
				sShopPrice = i_ShopControl.GetShopEtc(sCharacterInfo.lstShopSkin[m_btSkin]);
			}
		}

		// An entry whose index is 0 is treated as missing, and nothing is bought.
		if (0 == sShopPrice.iIndex) return;

		CDefine.DebugLog("sShopPrice.iIndex : " + sShopPrice.iIndex);
		CDefine.DebugLog("sShopPrice.strSkuCode : " + sShopPrice.strSkuCode);

		// Each purchase request carries a newly generated Guid.
		BillingManager.Instance.Purchase(sShopPrice.iIndex, sShopPrice.strSkuCode, System.Guid.NewGuid());
	}

	private void										EH_btn_buyGold					() {
		CCharacterControl i_CharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		stCharacterInfo sCharacterInfo = i_CharacterControl.GetCharacterInfo(iCharacter);
		CLanguageControl i_LanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		
		if (0 == m_btSkin) {
			if (stCardInfo.e_GetType.gold != sCharacterInfo.eGetType && 
				stCardInfo.e_GetType.priceNgold != sCharacterInfo.eGetType) {
				return;
			}

			// The OK and No callbacks are method names on this object, so BuyGoldCharacter and
			// RemovePopupUI must keep these exact names.
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(i_LanguageControl.GetText(sCharacterInfo.iBuyCode), null, "BuyGoldCharacter", "RemovePopupUI", this, this, this);
		}
		else {
			// The skin text index is guarded by the length of lstShopSkin, not lstSkinCode, so
			// both lists are expected to line up.
			if (m_btSkin < sCharacterInfo.lstShopSkin.Count) {
				CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(i_LanguageControl.GetText(sCharacterInfo.lstSkinCode[m_btSkin]), null, "BuyGoldSkin", "RemovePopupUI", this, this, this);
			}
		}
	}

	private void										EH_btn_buyCash					() {
		CCharacterControl i_CharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		stCharacterInfo sCharacterInfo = i_CharacterControl.GetCharacterInfo(iCharacter);
		CLanguageControl i_LanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

		if (0 == m_btSkin) {
			// For the base skin, only priceNcash characters can be bought with cash.
			if (stCardInfo.e_GetType.priceNcash != sCharacterInfo.eGetType) {
				return;
			}

			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(i_LanguageControl.GetText(sCharacterInfo.iBuyCode), null, "BuyCashCharacter", "RemovePopupUI", this, this, this);
		}
		else {
			if (m_btSkin < sCharacterInfo.lstShopSkin.Count) {
				CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(i_LanguageControl.GetText(sCharacterInfo.lstSkinCode[m_btSkin]), null, "BuyCashSkin", "RemovePopupUI", this, this, this);
			}
		}
	}
	
	private void										CheckActivePackage				(){
		CCharacterControl i_CharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		CShopControl i_ShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

		// bCharacter ends false as soon as one character-type shop entry maps to a character the
		// user does not own. With no such entries it stays true.
		bool bCharacter = true;
		
		foreach (int key in i_ShopControl.dicShopEtc.Keys) {
			if(i_ShopControl.dicShopEtc[key].eEtcType == stShopPrice.e_EtcType.character){

				stCharacterInfo sPackSecondCharacterInfo = i_CharacterControl.GetCharacterInfoByShopCharacter(key);
				bCharacter = CSingleton<CClient>.Instance.pUser.pUserInfo.CheckCharacter(sPackSecondCharacterInfo.iIndex);
				if(bCharacter == false){
					break;
				}
			}
		}

		bool bSpecialPack = true;

		// The pack detail is shown if any of the three user flags is false or a pack character is
		// missing. It is hidden only when everything is already held.
		if(CSingleton<CClient>.Instance.pUser.pUserInfo.bFlagAdmob == false ||
		   CSingleton<CClient>.Instance.pUser.pUserInfo.bGoldUp == false ||
		   CSingleton<CClient>.Instance.pUser.pUserInfo.bExpUp == false ||
		   bCharacter == false){

			bSpecialPack = true;
		}
		else{
			bSpecialPack = false;
		}

		ActiveUI("buy_pack_detail", bSpecialPack);
	}

	private void										EH_btn_check		(){

		CCharacterControl i_CharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		CShopControl i_ShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

		// Here bCharacter turns true at the first pack character the user owns.
		bool bCharacter = false;
		
		foreach (int key in i_ShopControl.dicShopEtc.Keys) {
			if(i_ShopControl.dicShopEtc[key].eEtcType == stShopPrice.e_EtcType.character){
				
				stCharacterInfo sPackSecondCharacterInfo = i_CharacterControl.GetCharacterInfoByShopCharacter(key);
				bCharacter = CSingleton<CClient>.Instance.pUser.pUserInfo.CheckCharacter(sPackSecondCharacterInfo.iIndex);
				if(bCharacter){
					break;
				}
			}
		}
		

		// The purchase starts at once only when the user holds none of the three flags and none of
		// the pack characters. Otherwise a confirmation popup with text 10000139 asks first, and
		// its OK calls EH_btn_SpecialPack.
		if(CSingleton<CClient>.Instance.pUser.pUserInfo.bFlagAdmob == false &&
		   CSingleton<CClient>.Instance.pUser.pUserInfo.bGoldUp == false &&
		   CSingleton<CClient>.Instance.pUser.pUserInfo.bExpUp == false &&
		   bCharacter == false ){
			
			EH_btn_SpecialPack();
		}
		else{
			CLanguageControl i_LanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
			
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(i_LanguageControl.GetText(10000139), null, "EH_btn_SpecialPack", "RemovePopupUI", this, this, this);
		}
	}
	
	private void										EH_btn_Detail_SpecialPack	(){
		
		// The popup is created only once, but its buttons are rewired on every call.
		if(GetUI("popup_S_pack(Clone)") == null){
			GameObject obj = Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_S_pack")) as GameObject;
			AddDynamicUI(obj.transform, "Anchor", string.Empty);
			
			AddPopupUI(obj.name, CChildUI.EChildID.none);
		}
		
		EditButtonLinkScript		("Btt_buy_pack", this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction		("Btt_buy_pack", "EH_btn_check", UIButtonMessage.Trigger.OnClick);
		
		EditButtonLinkScript		("Btt_close_pack", this, UIButtonMessage.Trigger.OnClick);
		EditButtonLinkFunction		("Btt_close_pack", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);
		
		CShopControl i_ShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		// Entry 501 supplies the displayed price and currency text.
		stShopPrice sPrice = i_ShopControl.GetShopEtc(501);

		int iCurrentSpecialPackIndex = 501; 

		// The last character-type key that the enumeration yields becomes the upper end of the
		// summed range below. It stays 501 if there is none, and then the loop adds nothing.
		foreach (int key in i_ShopControl.dicShopEtc.Keys) {
			if(i_ShopControl.dicShopEtc[key].eEtcType == stShopPrice.e_EtcType.character){
				iCurrentSpecialPackIndex = key;
			}
		}

		EditUILabelText("txt_sale_num", SbString(sPrice.strPriceCode, " ", sPrice.strPriceMoney));
		
		string strSymb = string.Empty;
		if(false == string.IsNullOrEmpty(sPrice.strPriceMoney)){
			// Keeps every character of the 501 price that is not a digit, '.' or ','. For example,
			// "$4.99" gives "$".
			for(int i = 0 ; i < sPrice.strPriceMoney.Length ; ++i){
				if (sPrice.strPriceMoney[i] != '1' &&
				    sPrice.strPriceMoney[i] != '2' &&
				    sPrice.strPriceMoney[i] != '3' &&
				    sPrice.strPriceMoney[i] != '4' &&
				    sPrice.strPriceMoney[i] != '5' &&
				    sPrice.strPriceMoney[i] != '6' &&
				    sPrice.strPriceMoney[i] != '7' &&
				    sPrice.strPriceMoney[i] != '8' &&
				    sPrice.strPriceMoney[i] != '9' &&
				    sPrice.strPriceMoney[i] != '0' &&
				    sPrice.strPriceMoney[i] != '.' &&
				    sPrice.strPriceMoney[i] != ',') {
					strSymb += sPrice.strPriceMoney[i];
				}
			}
		}
		// A backslash in the symbol is swapped for a currency glyph before display.
		strSymb = strSymb.Replace("\\", "￦");

		float fTotalValue = 0.0f;
		string strNum = string.Empty;
		
		// Adds the prices of entries 502 up to that key. Digits and '.' are kept and commas
		// dropped, so "1,200.50" parses as 1200.5, and "$1.99" plus "$2.99" gives 4.98.
		// InvariantCulture keeps '.' as the decimal point on every device locale.
		for(int i = 502 ; i<= iCurrentSpecialPackIndex ; i++){
			strNum = string.Empty;
			sPrice = i_ShopControl.GetShopEtc(i);

			if(string.IsNullOrEmpty(sPrice.strPriceMoney) == false){
				for(int j = 0 ; j < sPrice.strPriceMoney.Length; ++j){					
					if(sPrice.strPriceMoney[j] == '1' ||
					   sPrice.strPriceMoney[j] == '2' ||
					   sPrice.strPriceMoney[j] == '3' ||
					   sPrice.strPriceMoney[j] == '4' ||
					   sPrice.strPriceMoney[j] == '5' ||
					   sPrice.strPriceMoney[j] == '6' ||
					   sPrice.strPriceMoney[j] == '7' ||
					   sPrice.strPriceMoney[j] == '8' ||
					   sPrice.strPriceMoney[j] == '9' ||
					   sPrice.strPriceMoney[j] == '0' ||
					   sPrice.strPriceMoney[j] == '.'){						
						strNum += sPrice.strPriceMoney[j];
					}
				}
			}

			if(false == string.IsNullOrEmpty(strNum)){
				fTotalValue +=float.Parse(strNum, System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		// A total of 0, for example with no entries in range, leaves txt_total_num untouched.
		if (fTotalValue != 0.0f) {	
			EditUILabelText("txt_total_num", SbString(i_ShopControl.GetShopEtc(501).strPriceCode, " ", strSymb, InsertComma(CDefine.FloorPoint(fTotalValue, 1.0f).ToString())));
		}
	}
	
	private void										EH_btn_SpecialPack				() {
		
		CShopControl i_ShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		
		// The special pack is always entry 501, and an index of 0 cancels the purchase.
		stShopPrice sShopPrice = i_ShopControl.GetShopEtc(501);
		if (0 == sShopPrice.iIndex) return;
		
		CDefine.DebugLog("sShopPrice.iIndex : " + sShopPrice.iIndex);
		CDefine.DebugLog("sShopPrice.strSkuCode : " + sShopPrice.strSkuCode);
		
		BillingManager.Instance.Purchase(sShopPrice.iIndex, sShopPrice.strSkuCode, System.Guid.NewGuid());
	}

	public void BuyAfterProcess(stShopPrice sShopPrice){

		// DontDestroyOnLoad keeps the shown character's models alive through the next scene load.
		// OK on the popup goes to the main scene.
		for (int i = 0 ; i < m_DicUnit[iCharacter].Count ; ++i) {
			DontDestroyOnLoad(m_DicUnit[iCharacter][i].pVisual.pGameObject);
		}

		CLanguageControl i_LanguageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(SbString(i_LanguageControl.GetText(10006043), "\n\n", i_LanguageControl.GetText(sShopPrice.iCodeName)), 
		                                              0, "EH_btn_GoMain", this);
	}
	
	//==========================================================================
	// private-function
	private void										swap_character					() {
		SetUIButtonEnabled("Btt_next", true);
		SetUIButtonEnabled("Btt_prev", true);
		
		CCharacterControl i_Control = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		stCharacterInfo sInfo = i_Control.GetCharacterInfo(iCharacter);
		
		// The skin 2 and 3 buttons appear only when the matching model name exists.
		ActiveUI("Btt_skin2", 1 < sInfo.lstModel.Count && false == string.IsNullOrEmpty(sInfo.lstModel[1]));
		ActiveUI("Btt_skin3", 2 < sInfo.lstModel.Count && false == string.IsNullOrEmpty(sInfo.lstModel[2]));
	
		//------------------
		CCharacter i_Character = null;
		foreach (CCharacter character in CSingleton<CClient>.Instance.pUser.pUserInfo.lstCharacter) {
			if (character.iCharacterIndex == iCharacter) {
				i_Character = character;
				break;
			}
		}

		// Shows difficulty icons up to btDifficulty. For example, 2 activates Difficulty01 and
		// Difficulty02 and hides Difficulty03.
		for (byte i = 1 ; i < 4 ; ++i) {
			ActiveUI(SbString("Difficulty0", i), i <= sInfo.btDifficulty);
		}
		ActiveUI("ability01", false);
		ActiveUI("Btt_skinoption", false);
		
		if (null != i_Character) {
			CUnitControl i_UnitControl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
			
			// Stats are recomputed before the main player's values are read for display.
			i_Character.ResetStatsPoint();

			EditUILabelText("txt_baselevel", i_UnitControl.ExpToLevel(i_Character.iExperience).ToString());
		
			EditUILabelText("txt_character", sInfo.iCodeName);

			// Speeds are shown as whole percentages, so 1.25 shows as 125.
			float fAttackSpeed = i_Character.GetMainPlayer().fAttackSpeed * 100.0f;
			float fMoveSpeed = i_Character.GetMainPlayer().fMoveSpeed * 100.0f;

			EditUILabelText("playHP", InsertComma(Mathf.FloorToInt(i_Character.GetMainPlayer().fHP).ToString()));
			EditUILabelText("playAtt", InsertComma(Mathf.FloorToInt(i_Character.GetMainPlayer().fAttack).ToString()));
			EditUILabelText("playDef", InsertComma(Mathf.FloorToInt(i_Character.GetMainPlayer().fDeffence).ToString()));
			EditUILabelText("playAim", Mathf.FloorToInt(fAttackSpeed).ToString());
			EditUILabelText("playMove", Mathf.FloorToInt(fMoveSpeed).ToString());
			EditUILabelText("playCri", SbString(CDefine.ToHalfAdjust(i_Character.GetMainPlayer().fCritical, 2), "%"));
			EditUILabelText("playCool", InsertComma(Mathf.FloorToInt(i_Character.GetMainPlayer().fSkillCoolTimeReduce).ToString()));
			
			// Owned characters re-apply their saved skin. Only skins 1 and 2 show the skin option
			// button.
			if (0 == i_Character.btSkin) {
				skin1(i_Character.iCharacterIndex);
			}
			else if (1 == i_Character.btSkin) {
				skin2(i_Character.iCharacterIndex);
				ActiveUI("Btt_skinoption", true);
			}
			else if (2 == i_Character.btSkin) {
				skin3(i_Character.iCharacterIndex);
				ActiveUI("Btt_skinoption", true);
			}
			
			// The passive icon shows only when the first passive has a non-empty icon name.
			if (0 < i_Character.lstPassive.Count) {
				if (string.Empty != i_Character.lstPassive[0].strIcon) {
					ActiveUI("ability01", true);
					EditUISprite("ability01", i_Character.lstPassive[0].strIcon);
				}
			}
		}
		else {
			EditUILabelText("txt_baselevel", "1");
		
			EditUILabelText("txt_character", sInfo.iCodeName);

			// Unowned characters show the base values of the mob tier, level 1, cooldown 0 and
			// always skin 1.
			float fAttackSpeed = sInfo.dicStatus[CUnit.e_Tier.mob].fAttackSpeed * 100.0f;
			float fMoveSpeed = sInfo.dicStatus[CUnit.e_Tier.mob].fMoveSpeed  * 100.0f;

			EditUILabelText("playHP", InsertComma(Mathf.FloorToInt(sInfo.dicStatus[CUnit.e_Tier.mob].fBaseHP).ToString()));
			EditUILabelText("playAtt", InsertComma(Mathf.FloorToInt(sInfo.dicStatus[CUnit.e_Tier.mob].fBaseAttack).ToString()));
			EditUILabelText("playDef", InsertComma(Mathf.FloorToInt(sInfo.dicStatus[CUnit.e_Tier.mob].fBaseDeffence).ToString()));
			EditUILabelText("playAim", Mathf.FloorToInt(fAttackSpeed).ToString());
			EditUILabelText("playMove", Mathf.FloorToInt(fMoveSpeed).ToString());
			EditUILabelText("playCri", SbString(CDefine.ToHalfAdjust(sInfo.dicStatus[CUnit.e_Tier.mob].fCritical, 2), "%"));
			EditUILabelText("playCool", InsertComma(Mathf.FloorToInt(0.0f).ToString()));
			
			skin1(sInfo.iIndex);
		}

		//------------------
		CSkillControl i_SkillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
		
		// Active skills fill the labels and sprites numbered from 1. Slots beyond the list keep
		// their previous contents.
		for (int i = 0 ; i < sInfo.lstSkillActive.Count ; ++i) {
			stSkillInfo sSkillInfo = i_SkillControl.GetSkillInfo(sInfo.lstSkillActive[i]);
			EditUILabelText(SbString("txt_skill0", i + 1), sSkillInfo.iNameCode);
			EditUISprite(SbString("skill0", i + 1), sSkillInfo.strIcon);
		}
	}

	private void										BuyGoldCharacter				() {
		CCharacterControl i_CharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		stCharacterInfo sCharacterInfo = i_CharacterControl.GetCharacterInfo(iCharacter);
		
		CShopControl i_ShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		stShopPrice sShopPrice = i_ShopControl.GetShopEtc(sCharacterInfo.iShopIndex);

		// Runs as the OK callback of the popup from EH_btn_buyGold. It subtracts the character's
		// gold price and hands the entry to BuySuccess.
		CSingleton<CClient>.Instance.pUser.pUserInfo.iGold -= sShopPrice.iPriceGold;
		BuySuccess(sShopPrice, false);
	}

	private void										BuyCashCharacter				() {
		CCharacterControl i_CharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		stCharacterInfo sCharacterInfo = i_CharacterControl.GetCharacterInfo(iCharacter);
		
		CShopControl i_ShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		stShopPrice sShopPrice = i_ShopControl.GetShopEtc(sCharacterInfo.iShopIndex);

		// OK callback of the popup from EH_btn_buyCash. It subtracts the cash price.
		CSingleton<CClient>.Instance.pUser.pUserInfo.iCash -= sShopPrice.iPriceCash;
		BuySuccess(sShopPrice, false);
	}

	private void										BuyGoldSkin						() {
		CCharacterControl i_CharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		stCharacterInfo sCharacterInfo = i_CharacterControl.GetCharacterInfo(iCharacter);

		CShopControl i_ShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		
		// Uses the shop entry of the selected skin slot and does nothing when the slot is beyond
		// lstShopSkin.
		if (m_btSkin < sCharacterInfo.lstShopSkin.Count) {
			stShopPrice sShopPrice = i_ShopControl.GetShopEtc(sCharacterInfo.lstShopSkin[m_btSkin]);
			
			CSingleton<CClient>.Instance.pUser.pUserInfo.iGold -= sShopPrice.iPriceGold;
			BuySuccess(sShopPrice, false);
		}
	}
	
	private void										BuyCashSkin						() {
		CCharacterControl i_CharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		stCharacterInfo sCharacterInfo = i_CharacterControl.GetCharacterInfo(iCharacter);

		CShopControl i_ShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		
		if (m_btSkin < sCharacterInfo.lstShopSkin.Count) {
			stShopPrice sShopPrice = i_ShopControl.GetShopEtc(sCharacterInfo.lstShopSkin[m_btSkin]);
			
			CSingleton<CClient>.Instance.pUser.pUserInfo.iCash -= sShopPrice.iPriceCash;
			BuySuccess(sShopPrice, false);
		}
	}
	
	private void										SetInfoCharacter				() {
		// With no owned characters, iCharacter keeps its current value and label_have is hidden.
		if (0 < CSingleton<CClient>.Instance.pUser.pUserInfo.lstCharacter.Count) {
			iCharacter = CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex;
				
			foreach (CCharacter character in CSingleton<CClient>.Instance.pUser.pUserInfo.lstCharacter) {
				lstHaveIndex.Add(character.iCharacterIndex);
			}
				
			ActiveUI("label_have", true);
		}
		else {
			ActiveUI("label_have", false);
		}
	}
	
	private bool										CheckHaveCharacter				(int _iCharacter) {
		for (int i = 0 ; i < lstHaveIndex.Count ; ++i) {
			if (lstHaveIndex[i] == _iCharacter) {
				return true;
			}
		}
		
		return false;
	}

	private void										UpdateLobbyMotion				() {
		// Returns early on an empty dictionary; the lookup of iCharacter below still requires that
		// key.
		if (0 == m_DicUnit.Count) {
			return;
		}
		
		CVisualControl i_Control = (CVisualControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_VISUAL_CONTROL);
		
		int iState = -1;
		float fSubState = 0.0f;
		CAnimatorController.e_State eCurrentState = CAnimatorController.e_State.Select;
		// The visual control fills in the state and sub-state. An iState of -1 means the selected
		// skin keeps its current state.
		i_Control.UpdateLobbyMotion(ref iState, ref fSubState);
		
		for (int i = 0 ; i < m_DicUnit[iCharacter].Count ; ++i) {
			if (m_btSkin == i) {
				if (-1 != iState) {
					m_DicUnit[iCharacter][i].SetAnimState((CAnimatorController.e_State)iState, false);
					m_DicUnit[iCharacter][i].SetAnimSubState(fSubState);
				}
				
				// When the shown skin has a sub-state and its state has just become Select this
				// frame, the sub-state is cleared to 0.
				if (0.0f != m_DicUnit[iCharacter][i].GetAnimSubState()) {
					eCurrentState = m_DicUnit[iCharacter][i].GetAnimState();
					if (m_ePrevState != eCurrentState && CAnimatorController.e_State.Select == eCurrentState) {
						m_DicUnit[iCharacter][i].SetAnimSubState(0.0f);
					}
				}
			}
			else {
				// Unselected skins of the shown character are held in Select with sub-state 0.
				m_DicUnit[iCharacter][i].SetAnimState(CAnimatorController.e_State.Select, false);
				m_DicUnit[iCharacter][i].SetAnimSubState(0.0f);
			}
		}
		
		// Stays Select unless the selected skin had a non-zero sub-state this frame.
		m_ePrevState = eCurrentState;
	}

	private void popup_buy_item_Panel() {

	}
	
	private void										EH_btn_Skin1					() {
		skin1(iCharacter);
		// Skin 1 hides the skin option button, while skins 2 and 3 show it.
		ActiveUI("Btt_skinoption", false);
	}
	
	private void										skin1							(int _iCharacter) {
		if (false == m_DicUnit.ContainsKey(_iCharacter)) {
			return;
		}
		
		// Shows model 0 but keeps its child renderer named arrow hidden, and marks label 1 yellow.
		// Other existing skins are hidden with white labels; missing ones get gray labels.
		if (0 < m_DicUnit[_iCharacter].Count) {
			RendererEnableUI(string.Empty, true, m_DicUnit[_iCharacter][0].pVisual.pGameObject);
			Renderer[] arrComponents = m_DicUnit[_iCharacter][0].pVisual.pGameObject.GetComponentsInChildren<Renderer>(true);
			for (int i = 0; i < arrComponents.Length; ++i) {
				if (null != arrComponents[i]) {
					if (arrComponents[i].name == "arrow") {
						RendererEnableUI("arrow", false, arrComponents[i].gameObject);
						break;
					}
				}
			}
			
			SetColor("label_skin1", Color.yellow, false);
		}
		if (1 < m_DicUnit[_iCharacter].Count) {
			RendererEnableUI(string.Empty, false, m_DicUnit[_iCharacter][1].pVisual.pGameObject);
			SetColor("label_skin2", Color.white, false);
		}
		else {
			SetColor("label_skin2", Color.gray, false);
		}
		if (2 < m_DicUnit[_iCharacter].Count) {
			RendererEnableUI(string.Empty, false, m_DicUnit[_iCharacter][2].pVisual.pGameObject);
			SetColor("label_skin3", Color.white, false);
		}
		else {
			SetColor("label_skin3", Color.gray, false);
		}
		
		// The skin index changes even if the character has fewer units. Clearing m_bLayerUpdate
		// makes the next Update reset the animation states.
		m_btSkin = 0;
		m_bLayerUpdate = false;
		
		BuyButtonProcess(_iCharacter);
	}

	private void										EH_btn_Skin2					() {
		skin2(iCharacter);
		ActiveUI("Btt_skinoption", true);
	}
	
	private void										skin2							(int _iCharacter) {
		if (false == m_DicUnit.ContainsKey(_iCharacter)) {
			return;
		}
		
		// Same pattern as skin1, but the visible model is slot 1.
		if (0 < m_DicUnit[_iCharacter].Count) {
			RendererEnableUI(string.Empty, false, m_DicUnit[_iCharacter][0].pVisual.pGameObject);
			SetColor("label_skin1", Color.white, false);
		}
		if (2 < m_DicUnit[_iCharacter].Count) {
			RendererEnableUI(string.Empty, false, m_DicUnit[_iCharacter][2].pVisual.pGameObject);
			SetColor("label_skin3", Color.white, false);
		}
		
		if (1 < m_DicUnit[_iCharacter].Count) {
			RendererEnableUI(string.Empty, true, m_DicUnit[_iCharacter][1].pVisual.pGameObject);
			Renderer[] arrComponents = m_DicUnit[_iCharacter][1].pVisual.pGameObject.GetComponentsInChildren<Renderer>(true);
			for (int i = 0; i < arrComponents.Length; ++i) {
				if (null != arrComponents[i]) {
					if (arrComponents[i].name == "arrow") {
						RendererEnableUI("arrow", false, arrComponents[i].gameObject);
						break;
					}
				}
			}
			
			SetColor("label_skin2", Color.yellow, false);
		}
		else {
			SetColor("label_skin2", Color.gray, false);
		}
		
		m_btSkin = 1;
		m_bLayerUpdate = false;
		
		BuyButtonProcess(_iCharacter);
	}

	private void										EH_btn_Skin3					() {
		skin3(iCharacter);
		ActiveUI("Btt_skinoption", true);
	}
	
	private void										skin3							(int _iCharacter) {
		if (false == m_DicUnit.ContainsKey(_iCharacter)) {
			return;
		}
		
		// Same pattern as skin1, but the visible model is slot 2.
		if (0 < m_DicUnit[_iCharacter].Count) {
			RendererEnableUI(string.Empty, false, m_DicUnit[_iCharacter][0].pVisual.pGameObject);
			SetColor("label_skin1", Color.white, false);
		}
		if (1 < m_DicUnit[_iCharacter].Count) {
			RendererEnableUI(string.Empty, false, m_DicUnit[_iCharacter][1].pVisual.pGameObject);
			SetColor("label_skin2", Color.white, false);
		}
		
		if (2 < m_DicUnit[_iCharacter].Count) {
			RendererEnableUI(string.Empty, true, m_DicUnit[_iCharacter][2].pVisual.pGameObject);
			Renderer[] arrComponents = m_DicUnit[_iCharacter][2].pVisual.pGameObject.GetComponentsInChildren<Renderer>(true);
			for (int i = 0; i < arrComponents.Length; ++i) {
				if (null != arrComponents[i]) {
					if (arrComponents[i].name == "arrow") {
						RendererEnableUI("arrow", false, arrComponents[i].gameObject);
						break;
					}
				}
			}
			
			SetColor("label_skin3", Color.yellow, false);
		}
		else {
			SetColor("label_skin3", Color.gray, false);
		}
		
		m_btSkin = 2;
		m_bLayerUpdate = false;
		
		BuyButtonProcess(_iCharacter);
	}

	private void										BuyButtonProcess				(int _iCharacter) {
		CCharacterControl i_CharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);

		stCharacterInfo sCharacterInfo = i_CharacterControl.GetCharacterInfo(_iCharacter);
		
		// Ownership comes from lstHaveIndex as filled when the scene opened.
		bool bHave = CheckHaveCharacter(_iCharacter);
		
		ActiveUI("label_message", false);
		ActiveUI("label_nogold", false);
		ActiveUI("label_skin_message", false);
		
		// For the base skin, the select button and label_have follow ownership. Buy buttons start
		// hidden and are turned on by get type only for unowned characters.
		if (0 == m_btSkin) {
			ActiveUI("label_have", bHave);
			ActiveUI("Btt_buy", false);
			ActiveUI("Btt_gold", false);
			ActiveUI("Btt_select", bHave);
			
			if (false == bHave) {
				switch (sCharacterInfo.eGetType) {
				case stCardInfo.e_GetType.none:
					// Get type none offers no purchase. A stage condition shows its message
					// instead.
					if (0 < sCharacterInfo.iCondition) {
						ActiveUI("label_message", true);
						EditUILabelText("label_message", sCharacterInfo.iMessageCode);
					}
					break;
					
				case stCardInfo.e_GetType.price:
					ActiveUI("Btt_buy", true);
					
					CShopControl i_PriceCharacter = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
					stShopPrice sPriceCharacter = i_PriceCharacter.GetShopEtc(sCharacterInfo.iShopIndex);
					
					EditUILabelText("USD", sPriceCharacter.strPriceCode);
					EditUILabelText("cash", sPriceCharacter.strPriceMoney);
					break;

				case stCardInfo.e_GetType.gold:
					ActiveUI("Btt_gold", true);
					EditButtonLinkFunction("Btt_gold", "EH_btn_buyGold", UIButtonMessage.Trigger.OnClick);
					
					CShopControl i_GoldCharacter = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
					stShopPrice sGoldCharacter = i_GoldCharacter.GetShopEtc(sCharacterInfo.iShopIndex);
					
					EditUISprite("icon_gold", "image_cash");
					EditUILabelText("label_gold", InsertComma(sGoldCharacter.iPriceGold.ToString()));
					
					EditUILabelText("label_nogold", 10000021);
					// The gold button is disabled and the not-enough label shown when the user's
					// gold is below the price. For example, 900 gold against 1000 disables it.
					bool bEnoughGold = CSingleton<CClient>.Instance.pUser.pUserInfo.iGold >= sGoldCharacter.iPriceGold;
					SetUIButtonEnabled("Btt_gold", bEnoughGold);
					ActiveUI("label_nogold", false == bEnoughGold);
					break;
					
				case stCardInfo.e_GetType.priceNgold:
					ActiveUI("Btt_buy", true);
					ActiveUI("Btt_gold", true);
					EditButtonLinkFunction("Btt_gold", "EH_btn_buyGold", UIButtonMessage.Trigger.OnClick);

					CShopControl i_PnGCharacter = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
					stShopPrice sPnGCharacter = i_PnGCharacter.GetShopEtc(sCharacterInfo.iShopIndex);
					
					EditUILabelText("USD", sPnGCharacter.strPriceCode);
					EditUILabelText("cash", sPnGCharacter.strPriceMoney);
					EditUISprite("icon_gold", "image_cash");
					EditUILabelText("label_gold", InsertComma(sPnGCharacter.iPriceGold.ToString()));
					
					EditUILabelText("label_nogold", 10000021);
					bool bEnoughNGold = CSingleton<CClient>.Instance.pUser.pUserInfo.iGold >= sPnGCharacter.iPriceGold;
					SetUIButtonEnabled("Btt_gold", bEnoughNGold);
					ActiveUI("label_nogold", false == bEnoughNGold);
					break;

				case stCardInfo.e_GetType.priceNcash:
					ActiveUI("Btt_buy", true);
					ActiveUI("Btt_gold", true);
					
					CShopControl i_PnCCharacter = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
					stShopPrice sPnCCharacter = i_PnCCharacter.GetShopEtc(sCharacterInfo.iShopIndex);
					
					EditUILabelText("USD", sPnCCharacter.strPriceCode);
					EditUILabelText("cash", sPnCCharacter.strPriceMoney);
					
					// CASH_USE_MODE decides whether Btt_gold sells for cash or for gold. It also
					// swaps the linked handler, icon and not-enough text.
					if (CDefine.CASH_USE_MODE) {
						EditButtonLinkFunction("Btt_gold", "EH_btn_buyCash", UIButtonMessage.Trigger.OnClick);

						EditUISprite("icon_gold", "cash02");
						EditUILabelText("label_gold", InsertComma(sPnCCharacter.iPriceCash.ToString()));
						
						EditUILabelText("label_nogold", 10008561);
						bool bEnoughCash = CSingleton<CClient>.Instance.pUser.pUserInfo.iCash >= sPnCCharacter.iPriceCash;
						SetUIButtonEnabled("Btt_gold", bEnoughCash);
						ActiveUI("label_nogold", false == bEnoughCash);
					}
					else {
						EditButtonLinkFunction("Btt_gold", "EH_btn_buyGold", UIButtonMessage.Trigger.OnClick);

						EditUISprite("icon_gold", "image_cash");
						EditUILabelText("label_gold", InsertComma(sPnCCharacter.iPriceGold.ToString()));
						
						EditUILabelText("label_nogold", 10000021);
						bEnoughNGold = CSingleton<CClient>.Instance.pUser.pUserInfo.iGold >= sPnCCharacter.iPriceGold;
						SetUIButtonEnabled("Btt_gold", bEnoughNGold);
						ActiveUI("label_nogold", false == bEnoughNGold);
					}

					break;
				}
			}
		}
		else {
			// For skins 2 and 3, the select button needs the skin itself to be purchased. Buy
			// buttons appear only when the character is owned, the skin is not, and the slot has a
			// shop entry.
			ActiveUI("label_skin_message", false == bHave);
		
			bool bHaveSkin = false;
			CShopControl i_SkinCharacter = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
			if (m_btSkin < sCharacterInfo.lstShopSkin.Count) {
				stShopPrice sPriceSkin = i_SkinCharacter.GetShopEtc(sCharacterInfo.lstShopSkin[m_btSkin]);
				
				bHaveSkin = CSingleton<CClient>.Instance.pUser.pUserInfo.ExistPurchaseSkinIndex(sPriceSkin.iIndex);
			}
			
			ActiveUI("label_have", bHaveSkin);
			ActiveUI("Btt_buy", false);
			ActiveUI("Btt_gold", false);
			ActiveUI("Btt_select", bHaveSkin);
			
			if (bHave && false == bHaveSkin && m_btSkin < sCharacterInfo.lstShopSkin.Count) {
				ActiveUI("Btt_buy", true);
				ActiveUI("Btt_gold", true);
				
				stShopPrice sPriceSkin = i_SkinCharacter.GetShopEtc(sCharacterInfo.lstShopSkin[m_btSkin]);
				
				EditUILabelText("USD", sPriceSkin.strPriceCode);
				EditUILabelText("cash", sPriceSkin.strPriceMoney);
				
				if (CDefine.CASH_USE_MODE) {
					EditButtonLinkFunction("Btt_gold", "EH_btn_buyCash", UIButtonMessage.Trigger.OnClick);

					EditUISprite("icon_gold", "cash02");
					EditUILabelText("label_gold", InsertComma(sPriceSkin.iPriceCash.ToString()));
					
					EditUILabelText("label_nogold", 10008561);
					bool bEnoughCash = CSingleton<CClient>.Instance.pUser.pUserInfo.iCash >= sPriceSkin.iPriceCash;
					SetUIButtonEnabled("Btt_gold", bEnoughCash);
					ActiveUI("label_nogold", false == bEnoughCash);
				}
				else {
					EditButtonLinkFunction("Btt_gold", "EH_btn_buyGold", UIButtonMessage.Trigger.OnClick);

					EditUISprite("icon_gold", "image_cash");
					EditUILabelText("label_gold", InsertComma(sPriceSkin.iPriceGold.ToString()));
					
					EditUILabelText("label_nogold", 10000021);
					bool bEnoughNGold = CSingleton<CClient>.Instance.pUser.pUserInfo.iGold >= sPriceSkin.iPriceGold;
					SetUIButtonEnabled("Btt_gold", bEnoughNGold);
					ActiveUI("label_nogold", false == bEnoughNGold);
				}
			}
		}
	}
}
