/*
 * Builds the shop's gold purchase tab. Start attaches the shared shop frame, wires the tab buttons
 * and starts InitScroll. InitScroll rebuilds one grid element for each dicShopGold entry, showing
 * its bonus, event mark and price. Clicking an element's button runs EH_btn_Buy, which starts a
 * billing purchase for the entry's SKU code. BuyAfterProcess is public for outside callers; it
 * closes the buy popup and shows an OK popup naming the item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CChildShopGoldUI : CChildUI
{
    /// <summary>
    /// Removes an element for every gold entry with no character filter, matching InitScroll, which
    /// creates one element per entry.
    /// </summary>
    void OnDestroy()
    {
        CShopControl shopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
        if (shopControl == null)
            return;

        foreach (int Key in shopControl.dicShopGold.Keys)
        {
            m_CUI.RemoveDynamicUI(m_CUI.SbString("shop_gold_element(Clone)", Key));
        }
    }

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // The shared shop frame is instantiated only when no clone exists, then registered as the
        // popup for this tab.
        if (m_CUI.GetUI("demong_shop_set(Clone)") == null)
        {
            GameObject go = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/demong_ui/demong_shop_set"));
            m_CUI.AddDynamicUI(go.transform, "Anchor", string.Empty);
        }

        m_CUI.AddPopupUI("demong_shop_set(Clone)", EChildID.shopGold);
        CSingleton<CGlobalUI>.Instance.eShopTab = CGlobalUI.e_ShopTab.gold;
        
        m_CUI.EditButtonLinkScript("Btt_close", m_CUI, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("Btt_close", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

        m_CUI.EditButtonLinkScript("Btt_shop_main_gacha", m_CUI, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("Btt_shop_main_gacha", "EH_btn_GoShopGacha", UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkScript("Btt_shop_main_gold", m_CUI, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("Btt_shop_main_gold", "EH_btn_GoShopGold", UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkScript("Btt_shop_main_ring", m_CUI, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("Btt_shop_main_ring", "EH_btn_GoShopRing", UIButtonMessage.Trigger.OnClick);

        // Shows the gold tab as selected and hides the gacha and ring tabs.
        m_CUI.EditUILabelText("txt_tag", "골드 구매");
        m_CUI.ActiveUI("pet_set", false);
        m_CUI.ActiveUI("Ad_back", true);
        m_CUI.ActiveUI("seleted_tab_gacha", false);
        m_CUI.ActiveUI("seleted_tab_gold", true);
        m_CUI.ActiveUI("seleted_tab_ring", false);

        StartCoroutine(InitScroll(0.0f));
    }

    /// <summary>
    /// Always returns false, because this tab checks for no popups of its own.
    /// </summary>
    public override bool Escape()
    {
        return false;
    }

    // Update is called once per frame
    void Update()
    {
    }

    IEnumerator InitScroll(float fDelay)
    {
        yield return new WaitForSeconds(fDelay);

        CShopControl pShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

        GameObject go = (GameObject)ResourceSwitcher.Load("Prefabs/UI/shop_gold_element");
        GameObject newColume = null;
        // Unlike the gacha tab, grid sorting is enabled here.
        m_CUI.SetUIGridSorted("select_shop_grid", true);

        // All existing elements are removed first, so each call rebuilds the grid from the current
        // dictionary.
        foreach (int iIndex in pShopControl.dicShopGold.Keys)
        {
            m_CUI.RemoveDynamicUI(m_CUI.SbString("shop_gold_element(Clone)", iIndex));
        }

        foreach (int iIndex in pShopControl.dicShopGold.Keys)
        {
            stShopPrice sShopPrice = pShopControl.dicShopGold[iIndex];

            if (m_CUI.GetUI(m_CUI.SbString("shop_gold_element(Clone)", iIndex)) == null)
            {
                newColume = (GameObject)GameObject.Instantiate(go);
                m_CUI.AddDynamicUI(newColume.transform, "select_shop_grid", iIndex.ToString());
            }

            // A bonus of 0 clears the label. Otherwise the amount is shown after a plus sign,
            // passed through InsertComma, with a second line of text below it.
            if (sShopPrice.iBonus == 0)
            {
                m_CUI.EditUILabelText(m_CUI.SbString("bonus", iIndex), string.Empty);
            }
            else
            {
                m_CUI.EditUILabelText(m_CUI.SbString("bonus", iIndex), m_CUI.SbString("+", m_CUI.InsertComma(sShopPrice.iBonus.ToString()), "\n보너스 추가"));
            }

            m_CUI.EditButtonLinkScript(m_CUI.SbString("Btt_shop_cash", iIndex), this, UIButtonMessage.Trigger.OnClick);
            m_CUI.EditButtonLinkFunction(m_CUI.SbString("Btt_shop_cash", iIndex), "EH_btn_Buy", UIButtonMessage.Trigger.OnClick);
            // Stores the entry key on the button so EH_btn_Buy can tell which entry was clicked.
            m_CUI.SetUIData(m_CUI.SbString("Btt_shop_cash", iIndex), iIndex, UIButtonMessage.Trigger.OnClick);
            m_CUI.EditUILabelText(m_CUI.SbString("num",iIndex), sShopPrice.iCodeName);
            m_CUI.EditUILabelText(m_CUI.SbString("present", iIndex), m_CUI.SbString("명예 포인트\n+ ",sShopPrice.iPresentPoint));

            // The event type picks the corner mark sprite, and none hides the mark. Any event type
            // not listed here leaves the mark as it was.
            switch (sShopPrice.eItemEvent)
            {
                case e_EventType.none:
                    m_CUI.ActiveUI(m_CUI.SbString("effect_new", iIndex), false);
                    break;
                case e_EventType.sale:
                    m_CUI.ActiveUI(m_CUI.SbString("effect_new", iIndex), true);
                    m_CUI.EditUISprite(m_CUI.SbString("effect_new", iIndex),"mark_sale");
                    break;
                case e_EventType.popular:
                    m_CUI.ActiveUI(m_CUI.SbString("effect_new", iIndex), true);
                    m_CUI.EditUISprite(m_CUI.SbString("effect_new", iIndex), "mark_hot");
                    break;
                case e_EventType.newitem:
                    m_CUI.ActiveUI(m_CUI.SbString("effect_new", iIndex), true);
                    m_CUI.EditUISprite(m_CUI.SbString("effect_new", iIndex), "mark_new");
                    break;
            }

            int iPrice = 0;
            int iPriceCash = sShopPrice.iPriceCash;
            int iPriceGold = sShopPrice.iPriceGold;
            int iPricePoint = sShopPrice.iPricePoint;

            // During a sale, the three sale prices replace the regular ones before a currency is
            // chosen.
            if (sShopPrice.eItemEvent == e_EventType.sale)
            {
                iPriceCash = sShopPrice.iSaleCash;
                iPriceGold = sShopPrice.iSaleGold;
                iPricePoint = sShopPrice.iSalePoint;
            }

            // The first positive price, checked in the order cash, gold, point, picks the currency
            // sprite; for example, cash 0 and gold 500 shows image_cash. If all three are 0, the
            // sprite is hidden and the USD label is shown instead.
            if (iPriceCash > 0)
            {
                iPrice = iPriceCash;
                m_CUI.EditUISprite(m_CUI.SbString("Sprite", iIndex),"image_won");
                m_CUI.ActiveUI(m_CUI.SbString("USD", iIndex), false);
            }
            else if (iPriceGold > 0)
            {
                iPrice = iPriceGold;
                m_CUI.EditUISprite(m_CUI.SbString("Sprite", iIndex), "image_cash");
                m_CUI.ActiveUI(m_CUI.SbString("USD", iIndex), false);
            }
            else if (iPricePoint > 0)
            {
                iPrice = iPricePoint;
                m_CUI.EditUISprite(m_CUI.SbString("Sprite", iIndex), "AP");
                m_CUI.ActiveUI(m_CUI.SbString("USD", iIndex), false);
            }
            else
            {
                m_CUI.ActiveUI(m_CUI.SbString("Sprite",iIndex), false);
                m_CUI.ActiveUI(m_CUI.SbString("USD",iIndex), true);
            }

            // Both text labels are written whichever branch ran above, so a hidden label still
            // holds the entry's string.
            m_CUI.EditUILabelText(m_CUI.SbString("USD", iIndex), sShopPrice.strPriceCode);
            m_CUI.EditUILabelText(m_CUI.SbString("cash", iIndex), sShopPrice.strPriceMoney);
        }

        m_CUI.StartCoroutine(m_CUI.UIDraggablePanelRestrictWithinBoundsForce("select_shop_Panel", 0.0f));
        m_CUI.SetUIGridRepositionNow("select_shop_grid", true);
    }

    /// <summary>
    /// Click handler that returns without action if the button has no key or the entry's iIndex is
    /// 0.
    /// </summary>
    void EH_btn_Buy(object data)
    {
        if (m_CUI.GetUIData(((GameObject)data).name, UIButtonMessage.Trigger.OnClick) == null)
        {
            return;
        }

        int iIndex = (int)m_CUI.GetUIData(((GameObject)data).name, UIButtonMessage.Trigger.OnClick);

        CShopControl pShopControl = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);

        stShopPrice sShopPrice = pShopControl.GetShopGold(iIndex);
        if (sShopPrice.iIndex == 0)
        {
            return;
        }

        CDefine.DebugLog("sShopPrice.iIndex : " + sShopPrice.iIndex);
        CDefine.DebugLog("sShopPrice.strSkuCode : " + sShopPrice.strSkuCode);

        // A new Guid is generated for every purchase call.
        BillingManager.Instance.Purchase(sShopPrice.iIndex, sShopPrice.strSkuCode, Guid.NewGuid(), false);

        CSingleton<CGlobalUI>.Instance.AddSelectCardEffect(m_CUI, data, null);
    }

    /// <summary>
    /// Makes m_CUI the main UI again and closes the buy popup by its unsuffixed name. It then opens
    /// an OK popup whose text joins a language entry with the text looked up by the item's
    /// iCodeName, and the OK button routes to RemovePopupUI on m_CUI.
    /// </summary>
    public void BuyAfterProcess(stShopPrice sShopPrice)
    {
        CSingleton<CGlobalUI>.Instance.SetMainUI(m_CUI);
        m_CUI.RemovePopupUI("popup_buy_item_Panel(Clone)");
        CLanguageControl pLangControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CSingleton<CGlobalUI>.Instance.NGUIPopupSetOk(m_CUI.SbString(pLangControl.GetText(10006043), "\n\n", pLangControl.GetText(sShopPrice.iCodeName)), 0, "RemovePopupUI", m_CUI);
    }
}
