/*
 * Builds the relic panel of a popup. On start it clears the main character's mission-mark alarm,
 * loads and registers the popup prefab if needed, wires its buttons, and opens the normal or hard
 * tab according to the global difficulty. Each tab switch stores the tab in m_usDisplay.
 * ResetRelic then returns every slot to locked and empty, and DisplayRelic walks the relic maps of
 * that zone and fills the slots in order. Slot state comes from map clear records, except map
 * 10117, whose grade comes from summed skill levels, and the eighth slot, whose stars do.
 */
using UnityEngine;

/// <summary>
/// (공용) 업적 버튼
/// </summary>
public class CChildMissionMarkUI : CChildUI 
{
    // UI 분기 변수
    // 1 - 노말 1 / 2 - 하드
    private ushort m_usDisplay;

    // Content Variable =================================

    public CChildMissionMarkUI() { }


    private void OnDestroy() { }
    private void Awake() { }
    private void Start() 
    {
        CUser user = CSingleton<CClient>.Instance.pUser;
        CCharacter mainCharacter = user.pUserInfo.pMainCharacter;

        // The flag is cleared and saved before it is read below, so the ActiveUI call that follows
        // always receives false and the new-mission mark is hidden whenever this panel starts.
        if (mainCharacter.bOnAlarmMissionMark)
        {
            mainCharacter.bOnAlarmMissionMark = false;
            CSingleton<CFileControl>.Instance.SaveFile(false, true);
        }

        m_CUI.ActiveUI("new_mark_mission", mainCharacter.bOnAlarmMissionMark, true);

        // The prefab is created only when no copy with Unity's (Clone) suffix is present, so
        // reopening does not stack a second popup. It is placed under Anchor and registered as a
        // popup under the mission-mark child id.
        if (m_CUI.GetUI("popup_hunter_mark_Panel(Clone)") == null)
        {
            GameObject hunterMark = (GameObject)Instantiate(ResourceSwitcher.Load("Prefabs/UI/popup_hunter_mark_Panel"));
            m_CUI.AddDynamicUI(hunterMark.transform, "Anchor", string.Empty);
            m_CUI.AddPopupUI(hunterMark.name, EChildID.missionMark);
        }

        // Close goes to the m_CUI object's RemovePopupUI, while the tab buttons call this object's
        // private methods by name, so renaming DisplayNormal or DisplayHard would break the links.
        m_CUI.EditButtonLinkScript("Btt_close", m_CUI, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("Btt_close", "RemovePopupUI", UIButtonMessage.Trigger.OnClick);

        m_CUI.EditButtonLinkScript("Btt_relic_normal", this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("Btt_relic_normal", "DisplayNormal", UIButtonMessage.Trigger.OnClick);

        m_CUI.EditButtonLinkScript("Btt_relic_hard", this, UIButtonMessage.Trigger.OnClick);
        m_CUI.EditButtonLinkFunction("Btt_relic_hard", "DisplayHard", UIButtonMessage.Trigger.OnClick);

        // m_usDisplay is still 0 here, so whichever tab is picked passes its early-return guard
        // and draws.
        if (CSingleton<CGlobalUI>.Instance.eDifficult == CGlobalUI.E_DIFFICULT.normal)
        {
            DisplayNormal();
        }
        else
        {
            DisplayHard();
        }
        
    }
    private void Update() { }



    /// <summary>
    /// Switches to the normal tab, zone 1. The guard makes a repeated click on the active tab do
    /// nothing. The field must be set before ResetRelic and DisplayRelic run, because both read it.
    /// </summary>
    private void DisplayNormal()
    {
        if (m_usDisplay == 1)
        {
            return;
        }

        m_usDisplay = 1;

        m_CUI.ActiveUI("seleted_tab_normal", true, true);
        m_CUI.ActiveUI("seleted_tab_hard", false, true);

        ResetRelic();
        DisplayRelic();
    }

    /// <summary>
    /// Hard counterpart of DisplayNormal, using zone 2.
    /// </summary>
    private void DisplayHard()
    {
        if (m_usDisplay == 2)
        {
            return;
        }

        m_usDisplay = 2;

        m_CUI.ActiveUI("seleted_tab_normal", false, true);
        m_CUI.ActiveUI("seleted_tab_hard", true, true);

        ResetRelic();
        DisplayRelic();
    }

    /// <summary>
    /// Returns every slot of the current tab to its locked, empty look: lock and slot back on, and
    /// option text, badge, stars and star backs off. The eighth slot exists only on the normal tab
    /// for characters other than index 4; otherwise relic8 is hidden and seven slots are reset.
    /// Example: normal tab with character 2 gives isLeftPanel true and eight slots.
    /// </summary>
    private void ResetRelic()
    {
        byte numberOfIcons = 7;
        bool isLeftPanel = !(m_usDisplay == 2 || CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex == 4);
        m_CUI.ActiveUI(m_CUI.SbString("relic", 8), isLeftPanel, true);

        if (isLeftPanel)
        {
            numberOfIcons = 8;
        }
        
        for (byte relicNumber = 1; relicNumber <= numberOfIcons; relicNumber++)
        {
            m_CUI.ActiveUI(m_CUI.SbString("Rank_lock_", relicNumber), true, true);
            m_CUI.ActiveUI(m_CUI.SbString("slot_back", relicNumber), true, true);

            m_CUI.ActiveUI(m_CUI.SbString("item_option_", relicNumber), false, true);
            m_CUI.ActiveUI(m_CUI.SbString("Rank_badge_", relicNumber), false, true);

            // Each slot has three star and three star-back objects, and all start hidden so that
            // only earned stars are turned on later.
            for (int starNumber = 1; starNumber <= 3; starNumber++)
            {
                m_CUI.ActiveUI(m_CUI.SbString("relic0", relicNumber, "_star0", starNumber), false, true);
                m_CUI.ActiveUI(m_CUI.SbString("relic0", relicNumber, "_starback0", starNumber), false, true);
            }
        }
    }

    /// <summary>
    /// Fills slots in the order of dicRelicItem's keys, counting only maps of the current zone, so
    /// the n-th matching map lands in slot n. Slots left untouched keep the locked look from
    /// ResetRelic, which must run first.
    /// </summary>
    private void DisplayRelic()
    {
        CItemControl itemControl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ITEM_CONTROL);
        CMapControl mapControl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        CLanguageControl languageControl = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
        CCharacter character = CSingleton<CClient>.Instance.pUser.pUserInfo.pMainCharacter;

        string hardAppendeWord = string.Empty;
        // Prefix text for the eighth slot's name and option, chosen by character index. Index 4
        // and any unlisted index leave it empty.
        switch (CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex)
        {
            case 0: hardAppendeWord = languageControl.GetText(10000023); break;
            case 1: hardAppendeWord = languageControl.GetText(10000024); break;
            case 2: hardAppendeWord = languageControl.GetText(10000025); break;
            case 3: hardAppendeWord = languageControl.GetText(10000172); break;
            case 5: hardAppendeWord = languageControl.GetText(10000291); break;
        }

        // Slot number, starting at 1. It advances for every map that passes the filters, including
        // locked ones, so slots stay tied to map order.
        int iconIndex = 1;

        // Hard 맵씩이나 있기 때문에 달리 처리한다.
        // dicRelicItem는 Normal MapIndex, Hard MapIndex 다 갖고 있다.
        foreach (int mapIndex in itemControl.dicRelicItem.Keys)
        {
            stMapInfo mapInfo = mapControl.GetMapInfo(mapIndex);

            // A map info with index 0 is skipped without using a slot.
            if (mapInfo.iIndex == 0)
            {
                continue;
            }

            // Maps from the other tab's zone are skipped the same way, also without using a slot.
            if (mapInfo.usZoneNo != m_usDisplay)
            {
                continue;
            }

            // 클리어 정보 밎 클리어 슬롯 표시 수정.
            bool clear = false;
            byte rank = 0;

            // Only slot 8 joins the character prefix to the localized name; the other slots pass
            // the name code straight to the label.
            if (iconIndex == 8)
            {
                m_CUI.EditUILabelText(m_CUI.SbString("item_name_", iconIndex), m_CUI.SbString(hardAppendeWord, languageControl.GetText(itemControl.dicRelicItem[mapIndex][(byte)CUserInfo.e_MapResult.A].iCodeName)));
            }
            else 
            {
                m_CUI.EditUILabelText(m_CUI.SbString("item_name_", iconIndex), itemControl.dicRelicItem[mapIndex][(byte)CUserInfo.e_MapResult.A].iCodeName);
            }
            
            // Map 10117 takes its result from the sum of all skill levels, with default levels set
            // first if the table is null. Example: levels 1 and 1 sum to 2, which means cleared
            // with grade S. A sum of 0, or a sum above 3, leaves the slot locked and still uses it
            // up.
            if (mapIndex == 10117)
            {
                if (character.dicSkillLevel == null)
                {
                    character.SetDefaultSkillLevel();
                }

                byte totalSkillLevel = 0;

                foreach (int skillIndex in character.dicSkillLevel.Keys)
                {
                    totalSkillLevel += character.dicSkillLevel[skillIndex];
                }

                switch (totalSkillLevel)
                {
                    case 3: clear = true; rank = (byte)CUserInfo.e_MapResult.SS; break;
                    case 2: clear = true; rank = (byte)CUserInfo.e_MapResult.S; break;
                    case 1: clear = true; rank = (byte)CUserInfo.e_MapResult.A; break;
                }

                if (clear == false)
                {
                    iconIndex++;
                    continue;
                }
            }

            if (mapControl.dicClearMapInfo.ContainsKey(mapIndex) || mapIndex == 10117)
            {
                // Map 10117 also enters this block when it has no clear record, so it keeps the
                // clear and rank worked out from its skill total.
                clear = mapIndex == 10117 ? clear : mapControl.dicClearMapInfo[mapIndex].bMapClear;
                rank = mapIndex == 10117 ? rank : (byte)mapControl.dicClearMapInfo[mapIndex].eMapResult;

                // Grades that rank numerically below A count as not earned: the slot stays locked
                // and its index is consumed.
                if (rank < (byte)CUserInfo.e_MapResult.A)
                {
                    iconIndex++;
                    continue;
                }

                // Badge and lock are exclusive, so a record with bMapClear false shows the lock
                // even at grade A or better.
                m_CUI.ActiveUI(m_CUI.SbString("Rank_badge_", iconIndex), clear, true);
                m_CUI.ActiveUI(m_CUI.SbString("Rank_lock_", iconIndex), !clear, true);

                // Details appear only when the relic table has an entry for this exact grade;
                // otherwise the badge shows without option text or stars.
                if (clear && itemControl.dicRelicItem[mapIndex].ContainsKey(rank))
                {
                    m_CUI.ActiveUI(m_CUI.SbString("relic0", iconIndex, "_starback01"), true, true);
                    m_CUI.ActiveUI(m_CUI.SbString("relic0", iconIndex, "_starback02"), true, true);
                    m_CUI.ActiveUI(m_CUI.SbString("relic0", iconIndex, "_starback03"), true, true);

                    m_CUI.ActiveUI(m_CUI.SbString("item_option_", iconIndex), true, true);

                    // Slot 8 uses a per-character badge sprite named relic_cha_ plus the character
                    // index, and its stars ignore the map grade.
                    if (iconIndex == 8)
                    {
                        m_CUI.EditUILabelText(m_CUI.SbString("item_option_", iconIndex), m_CUI.SbString(hardAppendeWord, languageControl.GetText(itemControl.dicRelicItem[mapIndex][rank].iCodeOption)));
                        m_CUI.EditUISprite(m_CUI.SbString("Rank_badge_", iconIndex), m_CUI.SbString("relic_cha_", CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex));

                        //Rank정보는 8번째에서 읽는다. 맵 Rank를 직접읽으면 결과를 정확히 감지하지 못하므로, 재계산하여 등급을 정한다.
                        CCharacterControl hardControl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
                        // Unlike map 10117 above, only skills in the character's active skill list
                        // are summed here, and skills missing from dicSkillLevel add nothing.
                        stCharacterInfo info = hardControl.GetCharacterInfo(character.iCharacterIndex);
                        byte totalSkillLevel = 0;
                        for (int i = 0; i < info.lstSkillActive.Count; i++)
                        {
                            if (character.dicSkillLevel.ContainsKey(info.lstSkillActive[i]))
                            {
                                totalSkillLevel += character.dicSkillLevel[info.lstSkillActive[i]];
                            }
                        }

                        // Sums outside 1 to 3 keep F, which no case below matches, so all three
                        // stars stay hidden from the reset.
                        CUserInfo.e_MapResult resultSkill = CUserInfo.e_MapResult.F;
                        if (totalSkillLevel == 1)
                        {
                            resultSkill = CUserInfo.e_MapResult.A;
                        }
                        else if (totalSkillLevel == 2)
                        {
                            resultSkill = CUserInfo.e_MapResult.S;
                        }
                        else if (totalSkillLevel == 3)
                        {
                            resultSkill = CUserInfo.e_MapResult.SS;
                        }

                        switch (resultSkill)
                        {
                            case CUserInfo.e_MapResult.SS:
                                m_CUI.ActiveUI(m_CUI.SbString("relic0", iconIndex, "_star01"), true, true);
                                m_CUI.ActiveUI(m_CUI.SbString("relic0", iconIndex, "_star02"), true, true);
                                m_CUI.ActiveUI(m_CUI.SbString("relic0", iconIndex, "_star03"), true, true);
                                break;

                            case CUserInfo.e_MapResult.S:
                                m_CUI.ActiveUI(m_CUI.SbString("relic0", iconIndex, "_star01"), true, true);
                                m_CUI.ActiveUI(m_CUI.SbString("relic0", iconIndex, "_star02"), true, true);
                                m_CUI.ActiveUI(m_CUI.SbString("relic0", iconIndex, "_star03"), false, true);
                                break;

                            case CUserInfo.e_MapResult.A:
                                m_CUI.ActiveUI(m_CUI.SbString("relic0", iconIndex, "_star01"), true, true);
                                m_CUI.ActiveUI(m_CUI.SbString("relic0", iconIndex, "_star02"), false, true);
                                m_CUI.ActiveUI(m_CUI.SbString("relic0", iconIndex, "_star03"), false, true);
                                break;
                        }
                    }
                    else
                    {
                        // Other slots take their option text and badge icon from the relic entry
                        // for the earned grade. Star one is always lit, and the grade decides the
                        // rest: A shows one star, S two, SS three.
                        m_CUI.EditUILabelText(m_CUI.SbString("item_option_", iconIndex), languageControl.GetText(itemControl.dicRelicItem[mapIndex][rank].iCodeOption));
                        m_CUI.EditUISprite(m_CUI.SbString("Rank_badge_", iconIndex), itemControl.dicRelicItem[mapIndex][rank].strIcon);

                        m_CUI.ActiveUI(m_CUI.SbString("relic0", iconIndex, "_star01"), true, true);

                        switch ((CUserInfo.e_MapResult)rank)
                        {
                            case CUserInfo.e_MapResult.SS:
                                m_CUI.ActiveUI(m_CUI.SbString("relic0", iconIndex, "_star02"), true, true);
                                m_CUI.ActiveUI(m_CUI.SbString("relic0", iconIndex, "_star03"), true, true);
                                break;

                            case CUserInfo.e_MapResult.S:
                                m_CUI.ActiveUI(m_CUI.SbString("relic0", iconIndex, "_star02"), true, true);
                                m_CUI.ActiveUI(m_CUI.SbString("relic0", iconIndex, "_star03"), false, true);
                                break;

                            case CUserInfo.e_MapResult.A:
                                m_CUI.ActiveUI(m_CUI.SbString("relic0", iconIndex, "_star02"), false, true);
                                m_CUI.ActiveUI(m_CUI.SbString("relic0", iconIndex, "_star03"), false, true);
                                break;
                        }
                    }
                }
            }

            // Also reached when a map has no clear record, which leaves its slot locked. Every
            // skip path above increments on its own before continuing.
            iconIndex++;
        }
    }
}
