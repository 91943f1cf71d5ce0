/*
 * Builds and runs the shop's equipment gacha tab for the current character. Start attaches the
 * shared shop frame, wires the tab buttons and starts InitScroll. InitScroll creates one grid
 * element for each gacha entry whose iCharacter matches the user's character, and UpdateItemInfo
 * fills each element in. Clicking an element's button runs EH_btn_Gacha, which checks the user's
 * gold against the level-based price and opens the buy popup. The popup's confirm button runs
 * EH_btn_BuyOK, which raises the item's upgrade level, deducts the gold, saves, refreshes the
 * element and plays the upgrade effect. Element and popup names carry a suffix, either the entry
 * key or "_upgrade", and every later lookup must repeat that suffix.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CChildShopGachaUI : CChildUI
{
    /// <summary>
    /// Removes only the elements InitScroll created, using the same character filter and the same
    /// key suffix. If the shop control is gone, nothing is removed.
    /// </summary>
    void OnDestroy()
    {
        CShopControl shopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
        if (shopControl == null)
            return;

        foreach (int Key in shopControl.dicShopGacha.Keys)
        {
            if (shopControl.dicShopGacha[Key].iCharacter == CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex)
            {
                m_CUI.RemoveDynamicUI(m_CUI.SbString("shop_gacha_element(Clone)", Key));
            }
        }
    }

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // The shop frame prefab is shared with the other shop tabs, so it is instantiated only
        // when no clone exists yet. In either case it is then registered as the popup for this
        // tab.
        if (m_CUI.GetUI("demong_inven_set(Clone)") == null)
        {
            GameObject go = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/demong_inven_set"));
            m_CUI.AddDynamicUI(go.transform, "Anchor", string.Empty);
        }

        m_CUI.AddPopupUI("demong_inven_set(Clone)", EChildID.shopGacha);
        CSingleton<CGlobalUI>.Instance.eShopTab = CGlobalUI.e_ShopTab.gacha;
        
        // The close and tab buttons are routed to handlers on m_CUI, not on this component, so
        // switching tabs and closing are handled by the owning UI.
        m_CUI.EditButtonLinkScript("Btt_close", m_CUI, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("Btt_close", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

        m_CUI.EditButtonLinkScript("Btt_shop_main_gacha", m_CUI, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("Btt_shop_main_gacha", "EH_btn_GoShopGacha", UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkScript("Btt_shop_main_gold", m_CUI, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("Btt_shop_main_gold", "EH_btn_GoShopGold", UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkScript("Btt_shop_main_ring", m_CUI, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("Btt_shop_main_ring", "EH_btn_GoShopRing", UIButtonMessage.Trigger.OnClick);

        m_CUI.EditUILabelText("txt_tag", "장비 뽑기");
        // Shows the gacha tab as selected and hides the other two, matching the eShopTab value set
        // above.
        m_CUI.ActiveUI("pet_set", false);
        m_CUI.ActiveUI("Ad_back", true);
        m_CUI.ActiveUI("seleted_tab_gacha", true);
        m_CUI.ActiveUI("seleted_tab_gold", false);
        m_CUI.ActiveUI("seleted_tab_ring", false);
        

        StartCoroutine(InitScroll(0.0f));
    }

    /// <summary>
    /// Returns true while any of the three gacha open popups is present and false otherwise. It
    /// does not close anything itself.
    /// </summary>
    public override bool Escape()
    {
        if (m_CUI.IsExistPopUIName("popup_cash_gacha_open(Clone)") == true)
        {
            return true;
        }
        else if (m_CUI.IsExistPopUIName("popup_gacha_open(Clone)") == true)
        {
            return true;
        }
        else if (m_CUI.IsExistPopUIName("popup_gacha_open_multi(Clone)") == true)
        {
            return true;
        }

        return false;
    }

    // Update is called once per frame
    void Update()
    {
    }

    #region 이벤트함수
    /// <summary>
    /// Loads the main scene with no delay.
    /// </summary>
    void EH_btn_GoBack()
    {
        StartCoroutine(m_CUI.LoadScene(CDefine.strSceneMain, 0f));
    }
    #endregion

    /// <summary>
    /// Waits fDelay seconds, then builds the grid. Grid sorting is turned off, so elements keep the
    /// order in which the dictionary enumerates its keys.
    /// </summary>
    IEnumerator InitScroll(float fDelay)
    {
        yield return new WaitForSeconds(fDelay);

        CShopControl pShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

        GameObject go = (GameObject)ResourceSwitcher.Load("Prefabs/UI/shop_gacha_element");
        GameObject newColume = null;
        m_CUI.SetUIGridSorted("select_shop_grid", false);

        // Entries belonging to other characters are skipped, so only the current character's gacha
        // items get elements.
        foreach (int iIndex in pShopControl.dicShopGacha.Keys)
        {
            if (pShopControl.dicShopGacha[iIndex].iCharacter != CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex)
            {
                continue;
            }

            // An element is created only if none exists under this key's suffixed name. A second
            // run therefore refreshes existing elements through UpdateItemInfo instead of adding
            // duplicates.
            if (m_CUI.GetUI(m_CUI.SbString("shop_gacha_element(Clone)", iIndex)) == null)
            {
                newColume = (GameObject)GameObject.Instantiate(go);
                m_CUI.AddDynamicUI(newColume.transform, "select_shop_grid", iIndex.ToString());
            }

            UpdateItemInfo(iIndex);
        }

        // Once all elements are added, the panel is pulled back within its bounds and the grid is
        // repositioned at once so the new layout takes effect.
        m_CUI.StartCoroutine(m_CUI.UIDraggablePanelRestrictWithinBoundsForce("select_shop_Panel", 0.0f));
        m_CUI.SetUIGridRepositionNow("select_shop_grid", true);
    }

    /// <summary>
    /// Fills one element from the gacha entry stored under iIndex, and returns with no change if
    /// that key is missing.
    /// </summary>
    void UpdateItemInfo(int iIndex)
    {
        CShopControl pShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

        if (pShopControl.dicShopGacha.ContainsKey(iIndex) == false)
        {
            return;
        }

        stShopPrice sShopPrice = pShopControl.dicShopGacha[iIndex];

        byte byUpgradeLevel = CSingleton<CClient>.Instance.pUser.pUserInfo.GetUpgradeLevel(iIndex);

        // Level 99 is the cap. At level 99 or above the label reads Lv.Max, the arrow and the
        // after-level label are hidden, and the buy button is disabled. Below the cap the label
        // shows the next level; for example, level 97 shows Lv.98.
        if (byUpgradeLevel + 1 > 99)
        {
            m_CUI.EditUILabelText(m_CUI.SbString("gacha_Lv", iIndex), "Lv.Max");
            m_CUI.ActiveUI(m_CUI.SbString("Sprite_arrow", iIndex), false);
            m_CUI.ActiveUI(m_CUI.SbString("gacha_Lv_aft", iIndex), false);

            m_CUI.SetUIButtonEnabled(m_CUI.SbString("Btt_shop_gacha", iIndex), false);
        }
        else
        {
            m_CUI.EditUILabelText(m_CUI.SbString("gacha_Lv", iIndex), m_CUI.SbString("Lv.", (uint)(byUpgradeLevel + 1)));
            m_CUI.ActiveUI(m_CUI.SbString("Sprite_arrow", iIndex), true);
            m_CUI.ActiveUI(m_CUI.SbString("gacha_Lv_aft", iIndex), true);

            // 장비뽑기
            m_CUI.EditButtonLinkScript(m_CUI.SbString("Btt_shop_gacha", iIndex), this, UIButtonMessage.Trigger.OnClick);
            m_CUI.EditButtonLinkFunction(m_CUI.SbString("Btt_shop_gacha", iIndex), "EH_btn_Gacha", UIButtonMessage.Trigger.OnClick);
            // Stores the entry key on the button so EH_btn_Gacha can read back which entry was
            // clicked.
            m_CUI.SetUIData(m_CUI.SbString("Btt_shop_gacha", iIndex), iIndex, UIButtonMessage.Trigger.OnClick);

            // The after-upgrade label looks two levels ahead. Level 97 shows Lv.98 then Lv.99,
            // while level 98 shows Lv.99 then Lv.Max.
            if (byUpgradeLevel + 2 > 99)
            {
                m_CUI.EditUILabelText(m_CUI.SbString("gacha_Lv_aft", iIndex), "Lv.Max");
            }
            else
            {
                m_CUI.EditUILabelText(m_CUI.SbString("gacha_Lv_aft", iIndex), m_CUI.SbString("Lv.", (uint)(byUpgradeLevel + 2)));
            }
        }

        // The new-item mark is hidden on every gacha element.
        m_CUI.ActiveUI(m_CUI.SbString("effect_new", iIndex), false);
       

        //---------------------------------------------------------------------------
        // 아이템 타입별로 다르게 처리.
        //---------------------------------------------------------------------------
        e_ItemPart ePart = e_ItemPart.weapon;

        // The last two decimal digits of the entry's iIndex pick the equipment part: 1 weapon, 2
        // armor, 3 glove, 4 shoes, 5 necklace. For example, 1203 gives 3, so glove. Any other
        // remainder keeps the weapon default.
        int iItemPos = sShopPrice.iIndex % 100;
        switch (iItemPos)
        {
            case 1:
                ePart = e_ItemPart.weapon;
                break;
            case 2:
                ePart = e_ItemPart.armor;
                break;
            case 3:
                ePart = e_ItemPart.glove;
                break;
            case 4:
                ePart = e_ItemPart.shoes;
                break;
            case 5:
                ePart = e_ItemPart.necklace;
                break;
        }

        //---------------------------------------------------------------------------
        float fPrice = pShopControl.GetEquipGold(ePart, CSingleton<CClient>.Instance.pUser.pUserInfo.GetUpgradeLevel(sShopPrice.iIndex));
        // The price depends on the part and the item's current upgrade level, so it changes after
        // each purchase. It is passed through InsertComma before it is displayed.
        m_CUI.EditUILabelText(m_CUI.SbString("cash", iIndex), m_CUI.InsertComma(fPrice.ToString()));

        

        m_CUI.EditUILabelText(m_CUI.SbString("gacha_name",iIndex), sShopPrice.iCodeName);
        m_CUI.EditUISprite(m_CUI.SbString("item_image",iIndex), sShopPrice.strItemPackSprite);
        m_CUI.EditUILabelText(m_CUI.SbString("txt_detail", iIndex),sShopPrice.iCodeCaption);
        m_CUI.EditUILabelText(m_CUI.SbString("txt_option", iIndex), sShopPrice.iCodeOption);
    }

    /// <summary>
    /// Click handler for an element's buy button. It reads back the key stored by UpdateItemInfo
    /// and returns if the button carries no data.
    /// </summary>
    void EH_btn_Gacha(object data)
    {
        if (m_CUI.GetUIData(((GameObject)data).name, UIButtonMessage.Trigger.OnClick) == null)
        {
            return;
        }

        int iIndex = (int)m_CUI.GetUIData(((GameObject)data).name, UIButtonMessage.Trigger.OnClick);

        CShopControl pShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

        stShopPrice sShopPrice = pShopControl.GetShopGacha(iIndex);
        // An entry whose iIndex is 0 is treated as missing, and the click is ignored.
        if (sShopPrice.iIndex == 0)
        {
            return;
        }

        int iItemPos = sShopPrice.iIndex % 100;
        e_ItemPart ePart = e_ItemPart.weapon;
        switch (iItemPos)
        {
            case 1:
                ePart = e_ItemPart.weapon;
                break;
            case 2:
                ePart = e_ItemPart.armor;
                break;
            case 3:
                ePart = e_ItemPart.glove;
                break;
            case 4:
                ePart = e_ItemPart.shoes;
                break;
            case 5:
                ePart = e_ItemPart.necklace;
                break;
        }

        // Uses the same part mapping and level-based price as UpdateItemInfo, so this check
        // matches the price shown on the element.
        int iPrice = pShopControl.GetEquipGold(ePart, CSingleton<CClient>.Instance.pUser.pUserInfo.GetUpgradeLevel(sShopPrice.iIndex));

        // If the user has less gold than the price, the need-gold popup opens and no buy popup is
        // shown.
        if (CSingleton<CClient>.Instance.pUser.pUserInfo.iGold < iPrice)
        {
            // 골드 없음
            m_CUI.OpenNeedGoldPopup();
            return;
        }
        
        popup_buy_item_Panel(iIndex);
    }

    /// <summary>
    /// Opens the purchase confirmation popup for the entry. Every child name gets the "_upgrade"
    /// suffix, and RemovePopupUI and EH_btn_BuyOK find the popup through that same suffix.
    /// </summary>
    void popup_buy_item_Panel(int iIndex)
    {
        CShopControl pShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

        stShopPrice sShopPrice = pShopControl.GetShopGacha(iIndex);

        if (sShopPrice.iIndex == 0)
        {
            return;
        }

        GameObject pop = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_buy_item_Panel"));

        string strPostAnchor = "_upgrade";

        m_CUI.AddDynamicUI(pop.transform, "Anchor", strPostAnchor);
        m_CUI.AddPopupUI(m_CUI.SbString("popup_buy_item_Panel(Clone)", strPostAnchor), EChildID.none);

        m_CUI.EditButtonLinkScript(m_CUI.SbString("Btt_shop_buy_item", strPostAnchor),this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction(m_CUI.SbString("Btt_shop_buy_item", strPostAnchor), "EH_btn_BuyOK", UIButtonMessage.Trigger.OnClick);
        // The entry key travels on the confirm button to EH_btn_BuyOK.
        m_CUI.SetUIData(m_CUI.SbString("Btt_shop_buy_item", strPostAnchor), iIndex, UIButtonMessage.Trigger.OnClick);

        m_CUI.EditButtonLinkScript(m_CUI.SbString("Btt_close", strPostAnchor),this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction(m_CUI.SbString("Btt_close", strPostAnchor), "RemovePopupUI", UIButtonMessage.Trigger.OnClick);


        // The cost is shown with the image_cash sprite and the USD label hidden, just as
        // gold-priced entries appear in the gold shop tab.
        m_CUI.EditUISprite(m_CUI.SbString("popup_image_gold", strPostAnchor),"image_cash");
        m_CUI.ActiveUI(m_CUI.SbString("popup_txt_USD", strPostAnchor), false);

        //---------------------------------------------------------------------------
        // 아이템 타입별로 다르게 처리.
        //---------------------------------------------------------------------------
        e_ItemPart ePart = e_ItemPart.weapon;

        int iItemPos = sShopPrice.iIndex % 100;
        switch (iItemPos)
        {
            case 1:
                ePart = e_ItemPart.weapon;
                break;
            case 2:
                ePart = e_ItemPart.armor;
                break;
            case 3:
                ePart = e_ItemPart.glove;
                break;
            case 4:
                ePart = e_ItemPart.shoes;
                break;
            case 5:
                ePart = e_ItemPart.necklace;
                break;
        }

        //---------------------------------------------------------------------------
        float fPrice = pShopControl.GetEquipGold(ePart, CSingleton<CClient>.Instance.pUser.pUserInfo.GetUpgradeLevel(sShopPrice.iIndex));

        // The cost shown here is computed the same way as on the element, from the part and the
        // current upgrade level.
        m_CUI.EditUILabelText(m_CUI.SbString("popup_txt_cost_num", strPostAnchor), m_CUI.InsertComma(fPrice.ToString()));

        m_CUI.EditUISprite(m_CUI.SbString("popup_item", strPostAnchor),sShopPrice.strItemPackSprite);
        m_CUI.EditUILabelText(m_CUI.SbString("popup_item_name", strPostAnchor),sShopPrice.iCodeName);
        m_CUI.ActiveUI(m_CUI.SbString("popup_rarity_num", strPostAnchor), false);

        m_CUI.EditScale(m_CUI.SbString("popup_item", strPostAnchor),new Vector3(64.82555f, 86.14975f, 1f));
        m_CUI.EditUILabelText(m_CUI.SbString("popup_txt_stat01", strPostAnchor), sShopPrice.iCodeCaption);
        m_CUI.ActiveUI(m_CUI.SbString("popup_txt_stat01_num", strPostAnchor), false);
        
        m_CUI.EditUILabelText(m_CUI.SbString("popup_txt_stat02", strPostAnchor),sShopPrice.iCodeOption);
        m_CUI.ActiveUI(m_CUI.SbString("popup_txt_stat02_num", strPostAnchor), false);

        m_CUI.ActiveUI(m_CUI.SbString("popup_txt_stat03", strPostAnchor), false);
    }

    /// <summary>
    /// Closes the buy popup by its suffixed name. The close button inside that popup is linked to
    /// this method.
    /// </summary>
    void RemovePopupUI()
    {
        m_CUI.RemovePopupUI(m_CUI.SbString("popup_buy_item_Panel(Clone)", "_upgrade"));
    }

    /// <summary>
    /// Confirm handler that carries out the upgrade purchase for the key stored on the button,
    /// again ignoring missing data or an entry with iIndex 0.
    /// </summary>
    void EH_btn_BuyOK(object data)
    {
        if (m_CUI.GetUIData(((GameObject)data).name, UIButtonMessage.Trigger.OnClick) == null)
        {
            return;
        }

        int iIndex = (int)m_CUI.GetUIData(((GameObject)data).name, UIButtonMessage.Trigger.OnClick);

        CShopControl pShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

        stShopPrice sShopPrice = pShopControl.GetShopGacha(iIndex);
        if (sShopPrice.iIndex == 0)
        {
            return;
        }

        int iItemPos = sShopPrice.iIndex % 100;
        e_ItemPart ePart = e_ItemPart.weapon;
        switch (iItemPos)
        {
            case 1:
                ePart = e_ItemPart.weapon;
                break;
            case 2:
                ePart = e_ItemPart.armor;
                break;
            case 3:
                ePart = e_ItemPart.glove;
                break;
            case 4:
                ePart = e_ItemPart.shoes;
                break;
            case 5:
                ePart = e_ItemPart.necklace;
                break;
        }

        // The price is read before SetUpgradeItem, so the gold deducted is the cost at the level
        // before the purchase.
        int iPrice = pShopControl.GetEquipGold(ePart, CSingleton<CClient>.Instance.pUser.pUserInfo.GetUpgradeLevel(sShopPrice.iIndex));
        
        // Order matters here. The level is raised and the gold deducted before saving and before
        // UpdateItemInfo, so the saved file and the refreshed element both show the new level and
        // the next price.
        CSingleton<CClient>.Instance.pUser.pUserInfo.SetUpgradeItem(sShopPrice.iIndex, true);
        CSingleton<CClient>.Instance.pUser.pUserInfo.iGold -= iPrice;
        CSingleton<CGlobalUI>.Instance.SetMainUI(m_CUI);
        m_CUI.RemovePopupUI(m_CUI.SbString("popup_buy_item_Panel(Clone)", "_upgrade"));
        CSingleton<CClient>.Instance.pUser.pUserInfo.pMainCharacter.ResetStatsPoint();
        CSingleton<CFileControl>.Instance.SaveFile(false, false);

        // The selection effect is attached to this entry's item_set child.
        string key = m_CUI.SbString("item_set", iIndex);
        CSingleton<CGlobalUI>.Instance.AddSelectCardEffect(m_CUI, data, key);

        UpdateItemInfo(iIndex);
        
        // The upgrade effect popup is created only once and then reused, and each purchase
        // restarts its tween.
        if (m_CUI.GetUI("Equipment_up_set(Clone)") == null)
        {
            GameObject pop = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/FX/Equipment_up_set"));
            m_CUI.AddDynamicUI(pop.transform, "Anchor", string.Empty);
            m_CUI.AddPopupUI(pop.name, EChildID.none);
        }

        float fTime = m_CUI.GetTweenTime("Equipment_up_set(Clone)");
        // Stopping the named coroutine before starting it again resets the removal timer. Without
        // this, the timer from an earlier purchase could remove the effect while the latest one is
        // still showing.
        m_CUI.StopCoroutine("DestroyEquipment_up_set");
        m_CUI.StartCoroutine("DestroyEquipment_up_set", fTime);
        m_CUI.SetTweenerEnable("Equipment_up_set(Clone)",true);

        CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);

        m_CUI.EditUISprite("Equipment_up_image", sShopPrice.strItemPackSprite);

        // Both effect texts multiply the new level by the entry's fValue1 and fValue2; for
        // example, level 3 with fValue1 5 shows 15. For weapon, the second value is rounded to two
        // places with a % sign. For armor, it is rounded to one place with no sign. For glove,
        // shoes and necklace, it is multiplied by 100 and rounded to one place with a % sign.
        switch (ePart)
        {
            case e_ItemPart.weapon:
                m_CUI.EditUILabelText("txt_Equipment_up", m_CUI.SbString(pLangControl.GetText(10006031), " ", CSingleton<CClient>.Instance.pUser.pUserInfo.GetUpgradeLevel(sShopPrice.iIndex) * sShopPrice.fValue1));
                m_CUI.EditUILabelText("txt_Equipment_up02", m_CUI.SbString(pLangControl.GetText(10006034), " ", CDefine.ToHalfAdjust((CSingleton<CClient>.Instance.pUser.pUserInfo.GetUpgradeLevel(sShopPrice.iIndex) * sShopPrice.fValue2), 2), "%"));
                break;
            case e_ItemPart.armor:
                m_CUI.EditUILabelText("txt_Equipment_up", m_CUI.SbString(pLangControl.GetText(10006032), " ", CSingleton<CClient>.Instance.pUser.pUserInfo.GetUpgradeLevel(sShopPrice.iIndex) * sShopPrice.fValue1));
                m_CUI.EditUILabelText("txt_Equipment_up02", m_CUI.SbString(pLangControl.GetText(10006035), " ", CDefine.ToHalfAdjust((CSingleton<CClient>.Instance.pUser.pUserInfo.GetUpgradeLevel(sShopPrice.iIndex) * sShopPrice.fValue2), 1)));
                break;
            case e_ItemPart.glove:
                m_CUI.EditUILabelText("txt_Equipment_up", m_CUI.SbString(pLangControl.GetText(10006032), " ", CSingleton<CClient>.Instance.pUser.pUserInfo.GetUpgradeLevel(sShopPrice.iIndex) * sShopPrice.fValue1));
                m_CUI.EditUILabelText("txt_Equipment_up02", m_CUI.SbString(pLangControl.GetText(10006036), " ", CDefine.ToHalfAdjust((CSingleton<CClient>.Instance.pUser.pUserInfo.GetUpgradeLevel(sShopPrice.iIndex) * sShopPrice.fValue2 * 100), 1), "%"));
                break;
            case e_ItemPart.shoes:
                m_CUI.EditUILabelText("txt_Equipment_up", m_CUI.SbString(pLangControl.GetText(10006032), " ", CSingleton<CClient>.Instance.pUser.pUserInfo.GetUpgradeLevel(sShopPrice.iIndex) * sShopPrice.fValue1));
                m_CUI.EditUILabelText("txt_Equipment_up02", m_CUI.SbString(pLangControl.GetText(10006037), " ", CDefine.ToHalfAdjust((CSingleton<CClient>.Instance.pUser.pUserInfo.GetUpgradeLevel(sShopPrice.iIndex) * sShopPrice.fValue2 * 100), 1), "%"));
                break;
            case e_ItemPart.necklace:
                m_CUI.EditUILabelText("txt_Equipment_up", m_CUI.SbString(pLangControl.GetText(10006033), " ", CSingleton<CClient>.Instance.pUser.pUserInfo.GetUpgradeLevel(sShopPrice.iIndex) * sShopPrice.fValue1));
                m_CUI.EditUILabelText("txt_Equipment_up02", m_CUI.SbString(pLangControl.GetText(10006038), " ", CDefine.ToHalfAdjust((CSingleton<CClient>.Instance.pUser.pUserInfo.GetUpgradeLevel(sShopPrice.iIndex) * sShopPrice.fValue2 * 100), 1), "%"));
                break;
        }

        // 아이템 업그레이드 완료.
        byte byLevel = CSingleton<CClient>.Instance.pUser.pUserInfo.GetUpgradeLevel(sShopPrice.iIndex);

        // Adbrix 전송
        IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("item_upgrade_" + ePart.ToString());
        // The retention events carry the new level, which is read after SetUpgradeItem.
        IgaworksUnityPluginAOS.Adbrix.retention("item_upgrade_" + ePart.ToString(), byLevel.ToString());
		
		// AdbrixIos 전송
        CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixFirstTimeExperience("item_upgrade_" + ePart.ToString());
        CSingletonMono<IgaworksADPluginIOS>.newInstance.AdbrixRetentionWithParam("item_upgrade_" + ePart.ToString(), byLevel.ToString());
		
        Partytrack.sendEvent("item_upgrade");
        
        // Achievements are reported only when the social user is signed in. The ID is looked up
        // from the part, the character index and byLevel + 1. An empty ID means no achievement
        // applies at that level, so no alarm flag is set and nothing is reported.
        if (CSingleton<CClient>.Instance.IsSociallocalUserauthenticated() == true)
        {
            CAchieveControl pAchieveControl = (CAchieveControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ACHIEVE_CONTROL);
            string strAchieveID = pAchieveControl.GetAchieveID(pAchieveControl.ItemPartToAchieveType(ePart), (byte)CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex, byLevel + 1);
            if (string.IsNullOrEmpty(strAchieveID) == false)
            {
                CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmGoogle = true;
                CSingleton<CClient>.Instance.pUser.pUserInfo.bOnAlarmAchieve = true;
                CSingleton<CClient>.Instance.SocialReportProgress(strAchieveID, 100);
            }
        }
    }
}
