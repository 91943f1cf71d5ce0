/*
 * Builds and runs the ring tab of the shop popup. Start adds the shared shop set once, wires the
 * tab and close buttons to m_CUI, and starts InitScroll with a reset. InitScroll creates one grid
 * row for each system-type shop etc entry and fills it, using MakeItemEtc for prices and for which
 * buy buttons and owned marks to show. Row buttons carry the dictionary key as data: cash buttons
 * go to EH_btn_check, EH_btn_gold or EH_btn_etc, and ruby buttons go to EH_btn_ruby. The gold and
 * ruby paths record the chosen currency in m_bUseRuby and open a confirmation, after which
 * EH_btn_BuyOK deducts the balance and saves, while EH_btn_etc hands the purchase to
 * BillingManager.
 */
using UnityEngine;
using System.Collections;

public class CChildShopRingUI : CChildUI
{
	/// <summary>
	/// Currency chosen for the pending confirmation. EH_btn_ruby sets it true and EH_btn_gold sets
	/// it false just before opening the popup, and EH_btn_BuyOK reads it only for index 601, so the
	/// handler clicked last decides.
	/// </summary>
	bool m_bUseRuby;
	/// <summary>
	/// Removes the row built for every key in dicShopEtc, not just the system-type ones InitScroll
	/// fills, using the same name-plus-key lookup that created them.
	/// </summary>
	void OnDestroy ()
	{
		CShopControl pShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		if(pShopControl != null)
		{
			foreach(int i in pShopControl.dicShopEtc.Keys)
			{
				m_CUI.RemoveDynamicUI (m_CUI.SbString("shop_ring_element(Clone)",i));	
			}			
		}
	}
	// Use this for initialization
	void Awake ()
	{
		
	}
	
	void Start ()
	{	
		// The shop set is instantiated only when no clone of it exists yet; the popup is
		// registered under the shopRing id either way.
		if(m_CUI.GetUI ("demong_shop_set(Clone)") == null)
		{
			GameObject pObj = (GameObject)Object.Instantiate((GameObject)ResourceSwitcher.Load("Prefabs/demong_ui/demong_shop_set")); 
			m_CUI.AddDynamicUI (pObj.transform,"Anchor",string.Empty);
		}
		m_CUI.AddPopupUI ("demong_shop_set(Clone)",CChildUI.EChildID.shopRing);
		CSingleton<CGlobalUI>.Instance.eShopTab = CGlobalUI.e_ShopTab.ring;		
		
		// Close and the three tab buttons call handlers on m_CUI, not on this component.
		m_CUI.EditButtonLinkScript ("Btt_close",m_CUI,UIButtonMessage.Trigger.OnClick);
		m_CUI.EditButtonLinkFunction ("Btt_close","RemovePopupUI",UIButtonMessage.Trigger.OnClick);

		m_CUI.EditButtonLinkScript ("Btt_shop_main_gacha",m_CUI,UIButtonMessage.Trigger.OnClick);
		m_CUI.EditButtonLinkFunction ("Btt_shop_main_gacha","EH_btn_GoShopGacha",UIButtonMessage.Trigger.OnClick);				
		
		m_CUI.EditButtonLinkScript ("Btt_shop_main_gold",m_CUI,UIButtonMessage.Trigger.OnClick);
		m_CUI.EditButtonLinkFunction ("Btt_shop_main_gold","EH_btn_GoShopGold",UIButtonMessage.Trigger.OnClick);
		
		m_CUI.EditButtonLinkScript ("Btt_shop_main_ring",m_CUI,UIButtonMessage.Trigger.OnClick);
		m_CUI.EditButtonLinkFunction ("Btt_shop_main_ring","EH_btn_GoShopRing",UIButtonMessage.Trigger.OnClick);			
		
		m_CUI.EditUILabelText ("txt_tag","부적 구매");	
			
		m_CUI.ActiveUI("pet_set",false,true);
		m_CUI.ActiveUI("Ad_back",true,true);
		
		// Of the three selection marks, only the ring one is turned on.
		m_CUI.ActiveUI("seleted_tab_gacha",false,true);
		m_CUI.ActiveUI("seleted_tab_gold",false,true);
		m_CUI.ActiveUI("seleted_tab_ring",true,true);		
		
		// Zero delay and a reset, so rows are rebuilt from the current dicShopEtc.
		StartCoroutine(InitScroll(0.0f,true));
	}
	
	/// <summary>
	/// Returns true only when a nickname popup exists and the shop set is the last popup opened;
	/// otherwise it returns false, as the base class does.
	/// </summary>
	public override bool Escape ()
	{
		if(m_CUI.GetUI ("popup_nickname_Panel(Clone)") && m_CUI.GetLastPopupUIName().Contains("demong_shop_set"))
		{
			return true;
		}
		
		return false;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// Starts loading the main scene with no delay, run as a coroutine of this component.
	/// </summary>
	void EH_btn_GoBack ()
	{
		StartCoroutine(m_CUI.LoadScene(CDefine.strSceneMain,0.0f));
	}
	
	/// <summary>
	/// Waits fDelay seconds, then rebuilds or refreshes the shop rows. With bReset true, the row
	/// named after each dicShopEtc key is removed first, and a new row is instantiated into
	/// select_shop_grid for each system entry. With bReset false, as BuyAfterProcess calls it, no
	/// row is created or removed, and only rows that already exist are filled again. Each row's
	/// widgets are found by SbString combining a child name with the key given to AddDynamicUI.
	/// </summary>
	IEnumerator InitScroll (float fDelay,bool bReset = false)
	{
		yield return new WaitForSeconds (fDelay);
		
		GameObject pGo = (GameObject)ResourceSwitcher.Load("Prefabs/UI/shop_ring_element");
		GameObject newColume = null;
		CShopControl pShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		// Sorting is turned off before rows are added, and the grid is repositioned at the end
		// once all rows exist.
		m_CUI.SetUIGridSorted("select_shop_grid",false);	
			
		if(bReset)
		{
			foreach(int iIndex in pShopControl.dicShopEtc.Keys)
			{
				m_CUI.RemoveDynamicUI (m_CUI.SbString("shop_ring_element(Clone)",iIndex));
			}
		}
		
		// Only entries whose eEtcType is system (the etc items) get a row; all other kinds are skipped.
		foreach(int iIndex in pShopControl.dicShopEtc.Keys)
		{
			stShopPrice sShopPrice = pShopControl.dicShopEtc[iIndex];
			if(sShopPrice.eEtcType != stShopPrice.e_EtcType.system)
			{
				continue;
			}
			
			if(bReset && m_CUI.GetUI (m_CUI.SbString("shop_ring_element(Clone)",iIndex)) == null)
			{
				newColume = (GameObject)Object.Instantiate(pGo);		
				m_CUI.AddDynamicUI (newColume.transform,"select_shop_grid",iIndex.ToString ());
			}
			
			// Prices and button visibility are filled first; the rest of the row is filled from
			// the same entry below.
			MakeItemEtc(iIndex,sShopPrice);
			m_CUI.EditUISprite (m_CUI.SbString("item_image",iIndex),sShopPrice.strIcon);
			m_CUI.EditUILabelText (m_CUI.SbString("name",iIndex),sShopPrice.iCodeName);
			// The long-press data is the entry's own iIndex, while the buy buttons below carry the
			// dictionary key.
			m_CUI.SetUIData (m_CUI.SbString("item_image",iIndex),sShopPrice.iIndex,UIButtonMessage.Trigger.OnLongPress);
			m_CUI.EditUILabelText (m_CUI.SbString("present",iIndex),sShopPrice.iCodeCaption);
			
			m_CUI.ActiveUI(m_CUI.SbString("havemessage",iIndex),false,true);
			
			m_CUI.EditButtonLinkScript (m_CUI.SbString("Btt_buy_cash",iIndex),this,UIButtonMessage.Trigger.OnClick);
			// The cash button's handler depends on the entry's iIndex: 501 goes to EH_btn_check,
			// 601 to EH_btn_gold, and any other value to EH_btn_etc.
			if(sShopPrice.iIndex == 501)
			{
				m_CUI.EditButtonLinkFunction (m_CUI.SbString("Btt_buy_cash",iIndex),"EH_btn_check",UIButtonMessage.Trigger.OnClick);			
			}
			else if(sShopPrice.iIndex == 601)
			{
				m_CUI.EditButtonLinkFunction (m_CUI.SbString("Btt_buy_cash",iIndex),"EH_btn_gold",UIButtonMessage.Trigger.OnClick);		
			}
			else
			{
				m_CUI.EditButtonLinkFunction (m_CUI.SbString("Btt_buy_cash",iIndex),"EH_btn_etc",UIButtonMessage.Trigger.OnClick);						
			}
			
			m_CUI.SetUIData(m_CUI.SbString("Btt_buy_cash",iIndex),iIndex,UIButtonMessage.Trigger.OnClick);
			
			// Every row gets a ruby handler; MakeItemEtc decides whether that button is shown.
			m_CUI.EditButtonLinkScript (m_CUI.SbString("Btt_buy_ruby",iIndex),this,UIButtonMessage.Trigger.OnClick);
			m_CUI.EditButtonLinkFunction (m_CUI.SbString("Btt_buy_ruby",iIndex),"EH_btn_ruby",UIButtonMessage.Trigger.OnClick);			
			m_CUI.SetUIData(m_CUI.SbString("Btt_buy_ruby",iIndex),iIndex,UIButtonMessage.Trigger.OnClick);
			
			// Event marks share one effect_new sprite: it is hidden for none and otherwise shown
			// with the sale, hot or new image. An event value not listed here leaves the sprite as
			// the prefab or an earlier fill set it.
			switch(sShopPrice.eItemEvent)
			{
				case e_EventType.none:
					m_CUI.ActiveUI(m_CUI.SbString("effect_new",iIndex),false,true);
					break;
				case e_EventType.sale:
					m_CUI.ActiveUI(m_CUI.SbString("effect_new",iIndex),true,true);
					m_CUI.EditUISprite(m_CUI.SbString("effect_new",iIndex),"mark_sale");
					break;
				case e_EventType.popular:
					m_CUI.ActiveUI(m_CUI.SbString("effect_new",iIndex),true,true);
					m_CUI.EditUISprite(m_CUI.SbString("effect_new",iIndex),"mark_hot");
					break;
				case e_EventType.newitem:
					m_CUI.ActiveUI(m_CUI.SbString("effect_new",iIndex),true,true);
					m_CUI.EditUISprite(m_CUI.SbString("effect_new",iIndex),"mark_new");
					break;
			}
		}

		// Runs after the loop, so the draggable panel is clamped to the final set of rows.
		m_CUI.StartCoroutine (m_CUI.UIDraggablePanelRestrictWithinBoundsForce("select_shop_Panel"));

		m_CUI.SetUIGridRepositionNow("select_shop_grid",true);	
	}
	
	/// <summary>
	/// Fills the price area and buy buttons of one row. Sale entries use the three sale prices
	/// instead of the list prices. Gold takes priority over points: a positive gold price shows the
	/// cash image and the comma-formatted gold. A point price, or no price at all, shows
	/// strPriceCode and strPriceMoney instead, and the currency sprite is hidden when neither price
	/// is positive. For example, a sale entry with iSaleGold 1500 gets btType 1, and its cash label
	/// shows 1500 passed through InsertComma.
	/// </summary>
	void MakeItemEtc (int iIndex,stShopPrice sShopPrice)
	{
		bool bPermit = true;
		int iPrice = 0;
		byte btType = 0;
		int iCash = sShopPrice.iPriceCash;
		int iGold = sShopPrice.iPriceGold;
		int iPoint = sShopPrice.iPricePoint;
	
		if(sShopPrice.eItemEvent == e_EventType.sale)
		{
			iCash = sShopPrice.iSaleCash;
			iGold = sShopPrice.iSaleGold;
			iPoint = sShopPrice.iSalePoint;	
		}			
			
		if(iGold > 0)
		{
			btType = 1;
			iPrice = iGold;
			m_CUI.EditUISprite(m_CUI.SbString("Sprite",iIndex),"image_cash");
			m_CUI.ActiveUI(m_CUI.SbString("USD",iIndex),false,true);			
		}
		else if(iPoint > 0)
		{
			btType = 2;
			iPrice = iPoint;
			m_CUI.EditUISprite(m_CUI.SbString("Sprite",iIndex),"AP");
			m_CUI.ActiveUI(m_CUI.SbString("USD",iIndex),false,true);			
		}	
		else
		{
			m_CUI.ActiveUI(m_CUI.SbString("Sprite",iIndex),false,true);
			m_CUI.ActiveUI(m_CUI.SbString("USD",iIndex),true,true);		
		}

		if(btType == 1)
		{
			m_CUI.EditUILabelText(m_CUI.SbString("cash",iIndex),m_CUI.InsertComma(iPrice.ToString()));
		}
		else
		{
			m_CUI.EditUILabelText(m_CUI.SbString("USD",iIndex),sShopPrice.strPriceCode);
			
			m_CUI.EditUILabelText(m_CUI.SbString("cash",iIndex),sShopPrice.strPriceMoney);
		}
		
		m_CUI.ActiveUI(m_CUI.SbString("slot_check",iIndex),false,true);		
		
		// A ruby button can appear only when the cash price in use is above zero and
		// CDefine.CASH_USE_MODE is on, so an entry with iCash 0 never shows one.
		bool bCash = iCash > 0 && CDefine.CASH_USE_MODE;
		
		// This switch uses the dictionary key, not the entry's iIndex. Keys other than 501–504 and
		// 601 leave the buttons, txt_exist and gold as the prefab set them.
		switch(iIndex)
		{
			case 501:				
				CCharacterControl pCharaControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
				CShopControl pShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);				
				
				// Starts true and becomes false at the first character-type entry whose character
				// the user lacks. So true here means every shop character is owned, or no
				// character entry exists.
				bool bCheckItem = true;
				foreach(int iIndex_ in pShopControl.dicShopEtc.Keys)
				{
					if(pShopControl.dicShopEtc[iIndex_].eEtcType == stShopPrice.e_EtcType.character)
					{
						stCharacterInfo sCharaInfo = pCharaControl.GetCharacterInfoByShopCharacter(iIndex_);
						bCheckItem = CSingleton<CClient>.Instance.pUser.pUserInfo.CheckCharacter(sCharaInfo.iIndex);
						
						if(bCheckItem == false)
						{
							break;
						}
					}				
				}
				
				m_CUI.ActiveUI(m_CUI.SbString("Btt_buy_ruby",iIndex),false,true);
				// The cash button stays visible while any of the three flags is off or some
				// character is missing. txt_exist shows only when all three flags are on and every
				// character is owned. This row always hides the ruby button and the gold widget.
				m_CUI.ActiveUI(m_CUI.SbString("Btt_buy_cash",iIndex),
					CSingleton<CClient>.Instance.pUser.pUserInfo.bFlagAdmob == false ||
					CSingleton<CClient>.Instance.pUser.pUserInfo.bGoldUp == false ||
					CSingleton<CClient>.Instance.pUser.pUserInfo.bExpUp == false ||
					bCheckItem == false,
					true);
				m_CUI.ActiveUI(m_CUI.SbString("txt_exist",iIndex),
					CSingleton<CClient>.Instance.pUser.pUserInfo.bFlagAdmob &&
					CSingleton<CClient>.Instance.pUser.pUserInfo.bGoldUp &&
					CSingleton<CClient>.Instance.pUser.pUserInfo.bExpUp &&
					bCheckItem == bPermit,
					true);				
				m_CUI.ActiveUI(m_CUI.SbString("gold",iIndex),false,true);
			break;
			case 502:
				// Each of rows 502–504 follows one user flag. Once the flag is set, both buy
				// buttons hide and txt_exist shows. While it is clear, the cash button shows and
				// the ruby button shows only if bCash. The ruby label gets the cash price in use.
				m_CUI.ActiveUI(m_CUI.SbString("Btt_buy_cash",iIndex),!CSingleton<CClient>.Instance.pUser.pUserInfo.bFlagAdmob,true);
				m_CUI.ActiveUI(m_CUI.SbString("Btt_buy_ruby",iIndex),!CSingleton<CClient>.Instance.pUser.pUserInfo.bFlagAdmob && bCash,true);
				m_CUI.ActiveUI(m_CUI.SbString("txt_exist",iIndex),CSingleton<CClient>.Instance.pUser.pUserInfo.bFlagAdmob == bPermit,true);				
				m_CUI.ActiveUI(m_CUI.SbString("gold",iIndex),false,true);
				m_CUI.EditUILabelText(m_CUI.SbString("ruby",iIndex),m_CUI.InsertComma(iCash.ToString()));
				break;			
			case 503:
				m_CUI.ActiveUI(m_CUI.SbString("Btt_buy_cash",iIndex),!CSingleton<CClient>.Instance.pUser.pUserInfo.bGoldUp,true);
				m_CUI.ActiveUI(m_CUI.SbString("Btt_buy_ruby",iIndex),!CSingleton<CClient>.Instance.pUser.pUserInfo.bGoldUp && bCash,true);
				m_CUI.ActiveUI(m_CUI.SbString("txt_exist",iIndex),CSingleton<CClient>.Instance.pUser.pUserInfo.bGoldUp == bPermit,true);				
				m_CUI.ActiveUI(m_CUI.SbString("gold",iIndex),false,true);
				m_CUI.EditUILabelText(m_CUI.SbString("ruby",iIndex),m_CUI.InsertComma(iCash.ToString()));
				break;	
			case 504:
				m_CUI.ActiveUI(m_CUI.SbString("Btt_buy_cash",iIndex),!CSingleton<CClient>.Instance.pUser.pUserInfo.bExpUp,true);
				m_CUI.ActiveUI(m_CUI.SbString("Btt_buy_ruby",iIndex),!CSingleton<CClient>.Instance.pUser.pUserInfo.bExpUp && bCash,true);
				m_CUI.ActiveUI(m_CUI.SbString("txt_exist",iIndex),CSingleton<CClient>.Instance.pUser.pUserInfo.bExpUp == bPermit,true);				
				m_CUI.ActiveUI(m_CUI.SbString("gold",iIndex),false,true);
				m_CUI.EditUILabelText(m_CUI.SbString("ruby",iIndex),m_CUI.InsertComma(iCash.ToString()));
				break;	
			case 601:
				// Row 601 keeps its cash button, shows the gold widget, and shows the ruby button
				// only if bCash.
				m_CUI.ActiveUI(m_CUI.SbString("Btt_buy_ruby",iIndex),bCash,true);
				m_CUI.EditUILabelText(m_CUI.SbString("ruby",iIndex),m_CUI.InsertComma(iCash.ToString()));
				m_CUI.ActiveUI(m_CUI.SbString("gold",iIndex),true,true);
				break;
		}	
	}
	
	/// <summary>
	/// Handler for the 501 cash button; it returns when the button has no data or the entry is not
	/// 501. Here bCheckItem starts false and becomes true at the first owned shop character, the
	/// opposite sense of the check in MakeItemEtc. When none of the three flags is set and no shop
	/// character is owned, it buys at once through EH_btn_etc. Otherwise it asks first with an
	/// OK/No popup.
	/// </summary>
	void EH_btn_check (object data)
	{		
		if(m_CUI.GetUIData(((GameObject)data).name,UIButtonMessage.Trigger.OnClick) == null)
		{
			return;
		}
		int iIndex =  (int)m_CUI.GetUIData(((GameObject)data).name,UIButtonMessage.Trigger.OnClick);
		CShopControl pShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		stShopPrice sShopPrice = pShopControl.GetShopEtc(iIndex);
		
		if(sShopPrice.iIndex != 501)
		{
			return;
		}		
		
		CCharacterControl pCharaControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
		
		bool bCheckItem = false;
		foreach(int iIndex_ in pShopControl.dicShopEtc.Keys)
		{
			if(pShopControl.dicShopEtc[iIndex_].eEtcType == stShopPrice.e_EtcType.character)
			{
				stCharacterInfo sCharaInfo = pCharaControl.GetCharacterInfoByShopCharacter(iIndex_);
				bCheckItem = CSingleton<CClient>.Instance.pUser.pUserInfo.CheckCharacter(sCharaInfo.iIndex);
				
				if(bCheckItem == true)
				{
					break;
				}
			}				
		}			
		
		if(!CSingleton<CClient>.Instance.pUser.pUserInfo.bFlagAdmob &&
			!CSingleton<CClient>.Instance.pUser.pUserInfo.bGoldUp &&
			!CSingleton<CClient>.Instance.pUser.pUserInfo.bExpUp &&
			!bCheckItem)
		{
			EH_btn_etc(data);
		}
		else
		{		
			CLanguageControl pLang = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
			// The popup gets iIndex, with EH_btn_etc on this component as its OK handler, so
			// confirming reaches the same purchase path as a direct buy.
			CSingleton<CGlobalUI>.Instance.NGUIPopupSetOkNo(pLang.GetText(10000139),iIndex,"EH_btn_etc","RemovePopupUI",this,m_CUI,m_CUI);				
		}
	}	
	
	/// <summary>
	/// Hands a purchase to BillingManager with the entry's index, its SKU code, a new Guid and
	/// false. An entry whose iIndex is 0 stops the handler. The ok/no popup close call runs before
	/// the purchase on both the direct and the confirmed path.
	/// </summary>
	void EH_btn_etc (object data)
	{		
		if(m_CUI.GetUIData(((GameObject)data).name,UIButtonMessage.Trigger.OnClick) == null)
		{
			return;
		}
		
		int iIndex =  (int)m_CUI.GetUIData(((GameObject)data).name,UIButtonMessage.Trigger.OnClick);
		CShopControl pShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		stShopPrice sShopPrice = pShopControl.GetShopEtc(iIndex);
		
		if(sShopPrice.iIndex == 0)
		{
			return;
		}
		
		m_CUI.EH_btn_popup_set_ok_no_NO();
		
		CDefine.DebugLog("sShopPrice.iIndex : " + sShopPrice.iIndex);
		CDefine.DebugLog("sShopPrice.strSkuCode : " + sShopPrice.strSkuCode);
		 			
		BillingManager.Instance.Purchase(sShopPrice.iIndex,sShopPrice.strSkuCode,System.Guid.NewGuid(),false);
		
		CSingleton<CGlobalUI>.Instance.AddSelectCardEffect(m_CUI,data);
	}
	
	/// <summary>
	/// Gold path for a row's cash button, used for entry 601. The balance is compared with
	/// iPriceGold, the list price, and a shortfall opens the need-gold popup instead of the
	/// confirmation. On success, the gold choice is stored in m_bUseRuby before the popup opens.
	/// </summary>
	void EH_btn_gold (object data)
	{
		if(m_CUI.GetUIData(((GameObject)data).name,UIButtonMessage.Trigger.OnClick) == null)
		{
			return;
		}
		
		int iIndex =  (int)m_CUI.GetUIData(((GameObject)data).name,UIButtonMessage.Trigger.OnClick);
		CShopControl pShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		stShopPrice sShopPrice = pShopControl.GetShopEtc(iIndex);
		
		if(sShopPrice.iIndex == 0)
		{
			return;
		}
		
		int iGold = sShopPrice.iPriceGold;
		
		if(CSingleton<CClient>.Instance.pUser.pUserInfo.iGold < iGold)
		{
			m_CUI.OpenNeedGoldPopup();
			return;
		}	
		
		m_bUseRuby = false;
		popup_buy_item_Panel(iIndex);
	}
	
	/// <summary>
	/// Ruby path: once the balance check passes, it stores the ruby choice in m_bUseRuby and opens
	/// the same confirmation as the gold path.
	/// </summary>
	void EH_btn_ruby (object data)
	{
		if(m_CUI.GetUIData(((GameObject)data).name,UIButtonMessage.Trigger.OnClick) == null)
		{
			return;
		}
		
		int iIndex =  (int)m_CUI.GetUIData(((GameObject)data).name,UIButtonMessage.Trigger.OnClick);
		CShopControl pShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		stShopPrice sShopPrice = pShopControl.GetShopEtc(iIndex);
		
		if(sShopPrice.iIndex == 0)
		{
			return;
		}
				
		// The check uses the cash price the row shows: the sale price while the item is on sale.
		if(CSingleton<CClient>.Instance.pUser.pUserInfo.iCash < (sShopPrice.eItemEvent == e_EventType.sale ? sShopPrice.iSaleCash : sShopPrice.iPriceCash))
		{
			m_CUI.OpenNeedCashPopup();
			return;
		}	
		
		m_bUseRuby = true;
		popup_buy_item_Panel(iIndex);
	}
	
	/// <summary>
	/// Opens the purchase confirmation for one entry. The popup is added under the suffix _upgrade,
	/// so its buttons and label are found as name plus _upgrade, and EH_btn_BuyOK later removes it
	/// by that same name. OK carries iIndex to EH_btn_BuyOK, and cancel calls m_CUI.RemovePopupUI.
	/// </summary>
	void popup_buy_item_Panel (int iIndex)
	{
		CShopControl pShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		stShopPrice sShopPrice = pShopControl.GetShopEtc(iIndex);
		
		if(sShopPrice.iIndex == 0)
		{
			return;
		}		
		
		GameObject pObj = (GameObject)Object.Instantiate((GameObject)ResourceSwitcher.Load("Prefabs/UI/popup_buy_item_Q_Panel")); 
		string strParentName = "_upgrade";
		m_CUI.AddDynamicUI (pObj.transform,"Anchor",strParentName);
		m_CUI.AddPopupUI (m_CUI.SbString("popup_buy_item_Q_Panel(Clone)",strParentName),CChildUI.EChildID.none);		
		
		m_CUI.EditButtonLinkScript (m_CUI.SbString("Btt_buy_item_Q_ok",strParentName),this,UIButtonMessage.Trigger.OnClick);	
		m_CUI.EditButtonLinkFunction (m_CUI.SbString("Btt_buy_item_Q_ok",strParentName),"EH_btn_BuyOK",UIButtonMessage.Trigger.OnClick);
		m_CUI.SetUIData(m_CUI.SbString("Btt_buy_item_Q_ok",strParentName),iIndex,UIButtonMessage.Trigger.OnClick);
		m_CUI.EditButtonLinkScript (m_CUI.SbString("Btt_buy_item_Q_cancel",strParentName),m_CUI,UIButtonMessage.Trigger.OnClick);
		m_CUI.EditButtonLinkFunction (m_CUI.SbString("Btt_buy_item_Q_cancel",strParentName),"RemovePopupUI",UIButtonMessage.Trigger.OnClick);
		m_CUI.EditUILabelText(m_CUI.SbString("popup_txt_goods",strParentName),sShopPrice.iCodeName);
	}
	
	/// <summary>
	/// Confirms a gold or ruby purchase: it closes the confirmation, deducts the balance, records
	/// the purchase, refreshes the main UI and saves. The balance is not checked again here. For
	/// example, entry 601 on sale with iSaleCash 30 and m_bUseRuby true takes a user from 100 to 70
	/// rubies.
	/// </summary>
	void EH_btn_BuyOK (object data)
	{		
		if(m_CUI.GetUIData(((GameObject)data).name,UIButtonMessage.Trigger.OnClick) == null)
		{
			return;
		}		
		
		int iIndex =  (int)m_CUI.GetUIData(((GameObject)data).name,UIButtonMessage.Trigger.OnClick);
		CShopControl pShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
		stShopPrice sShopPrice = pShopControl.GetShopEtc(iIndex);
		
		if(sShopPrice.iIndex == 0)
		{
			return;
		}
		
		m_CUI.RemovePopupUI(m_CUI.SbString("popup_buy_item_Q_Panel(Clone)","_upgrade"));
		
		// Only 502–504 and 601 take a balance here, and 601 charges ruby or gold depending on
		// m_bUseRuby. Other indexes go straight to BuySuccess without a charge. Rubies are charged
		// at the price the row shows, the sale price while the item is on sale.
		int iCash = sShopPrice.eItemEvent == e_EventType.sale ? sShopPrice.iSaleCash : sShopPrice.iPriceCash;
		switch(sShopPrice.iIndex)
		{
			case 502:
				CSingleton<CClient>.Instance.pUser.pUserInfo.iCash -= iCash;		
				break;
			case 503:
				CSingleton<CClient>.Instance.pUser.pUserInfo.iCash -= iCash;		
				break;
			case 504:
				CSingleton<CClient>.Instance.pUser.pUserInfo.iCash -= iCash;		
				break;	
			case 601:
				if(m_bUseRuby)
				{
					CSingleton<CClient>.Instance.pUser.pUserInfo.iCash -= iCash;		
				}
				else
				{
					CSingleton<CClient>.Instance.pUser.pUserInfo.iGold -= sShopPrice.iPriceGold;		
				}
				break;	
		}
		
		m_CUI.BuySuccess(sShopPrice, false);
		CSingleton<CGlobalUI>.Instance.SetMainUI(m_CUI);		
		CSingleton<CFileControl>.Instance.SaveFile();
	}
	
	/// <summary>
	/// Runs after a purchase completes. It closes popup_buy_item_Panel, refreshes the existing rows
	/// without a reset so owned marks and buy buttons update in place, and shows an OK popup with
	/// text 10006043, two line breaks and then the item's name.
	/// </summary>
	public void BuyAfterProcess (stShopPrice sShopPrice)
	{
		m_CUI.RemovePopupUI ("popup_buy_item_Panel(Clone)");
		StartCoroutine(InitScroll(0.0f));		
		CLanguageControl pLang = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		
		CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(m_CUI.SbString(pLang.GetText (10006043),"\n\n",pLang.GetText(sShopPrice.iCodeName)),0,"RemovePopupUI",m_CUI);
	}
}
