/*
 * Runs the tutorial sequence from a table in streaming assets. LoadFromFile decrypts and parses it
 * into m_dicTutorial by index, CheckTutorialEvent picks the first unfinished entry for the current
 * scene, and ActiveTutorialEvent shows its prefab or arms a condition that Update polls on each
 * pass. Finished indices are kept in the user's lstTutorial and saved through CFileControl.
 * NextTutorialEvent closes the current entry, restores Time.timeScale where the event paused the
 * game, saves it and looks for the next one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class CTutorialControl : CControl
{
    /// <summary>
    /// Table rows keyed by their index attribute. A duplicate index makes Add throw during loading.
    /// </summary>
    Dictionary<int, stTutorial> m_dicTutorial = new Dictionary<int, stTutorial>();
    /// <summary>
    /// Key of the entry activated last; ending and saving both act on this key.
    /// </summary>
    private int iTutorialIndex = 0;
    /// <summary>
    /// CClock.ProcessTime when the current prefab appeared, used to ignore dismissals within one
    /// second.
    /// </summary>
    private float fClockTime;
    /// <summary>
    /// Condition Update is waiting for; none means nothing is pending.
    /// </summary>
    private eTutorialEvent eEventProcess;

    public CTutorialControl(EControlID eControlID, float fUpdateTime)
        : base(eControlID, fUpdateTime)
    {

    }

    public override void OnDestroy()
    {

    }

    public override void Init()
    {

    }

    /// <summary>
    /// Runs once; later calls return at once.
    /// </summary>
    public override IEnumerator LoadFromFile()
    {
        if (GetLoadFromFileComplete() == true) yield break;

        TryLoadFromFile();

        // 튜토리얼 테이블 읽기
        string strFilePath = ResourceSwitcher.STREAMING_ASSETS_PATH + "demong_tutorial_table.lkt";
        string strFile = Path.GetFileNameWithoutExtension(strFilePath);

        XmlDocument Xmldoc = new XmlDocument();

        // On Android the streaming-assets path lies inside the package and cannot be read as a
        // plain file, so it is fetched with WWW; other platforms read the file directly. The
        // decryption key is a fixed prefix plus the file name without its extension.
        if (Application.platform == RuntimePlatform.Android)
        {
            using (WWW wwwUrl = new WWW(strFilePath))
            {
                yield return wwwUrl;
                // A download error is only logged; decryption and parsing still run on whatever
                // bytes arrived.
                if (wwwUrl.error != null)
                {
                    CDefine.DebugLog("error : " + wwwUrl.error);
                }

                Stream stream = new MemoryStream(CEncryptor.DecryptByteToByte(wwwUrl.bytes, "calmetro" + Path.GetFileName(strFile)));

                Xmldoc.Load(stream);
            }
        }
        else
        {
            Stream stream = new MemoryStream(CEncryptor.DecryptFileToByte(strFilePath, "calmetro" + Path.GetFileName(strFile)));
			Xmldoc.Load(stream);
        }

        LoadTutorialTable(Xmldoc);

        // 완료
        LoadFromFileComplete();
    }

    /// <summary>
    /// Reads each child row of every tutorial element under the document root. Rows without a
    /// non-empty index are skipped, and other missing attributes keep the struct's defaults. child
    /// and event are integers cast to their enums.
    /// </summary>
    private void LoadTutorialTable(XmlDocument Xmldoc)
    {
        XmlElement root = Xmldoc.DocumentElement;
        XmlNodeList nodes = root.ChildNodes;

        for (int cnt = 0; cnt < nodes.Count; cnt++)
        {
            switch (nodes[cnt].Name)
            {
                case "tutorial":
                    XmlNodeList nodesChild = nodes[cnt].ChildNodes;
                    XmlAttributeCollection attrs = null;
                    string atrStr = string.Empty;
                    for (int i = 0; i < nodesChild.Count; i++)
                    {
                        attrs = nodesChild[i].Attributes;

                        atrStr = "index";
                        if (attrs[atrStr] == null || attrs[atrStr].Value == string.Empty) continue;

                        stTutorial newStat = new stTutorial();

                        atrStr = "index";
                        if (attrs[atrStr] != null && attrs[atrStr].Value != string.Empty) newStat.iIndex = int.Parse(attrs[atrStr].Value);

                        atrStr = "scene";
                        if (attrs[atrStr] != null && attrs[atrStr].Value != string.Empty) newStat.strScene = attrs[atrStr].Value;

						atrStr = "child";
						if (attrs[atrStr] != null && attrs[atrStr].Value != string.Empty)  newStat.eChild = (CChildUI.EChildID)int.Parse(attrs[atrStr].Value);

                        atrStr = "prefab";
                        if (attrs[atrStr] != null && attrs[atrStr].Value != string.Empty) newStat.strPrefab = attrs[atrStr].Value;

                        atrStr = "lines";
                        if (attrs[atrStr] != null && attrs[atrStr].Value != string.Empty) newStat.iLineIndex = int.Parse(attrs[atrStr].Value);

                        atrStr = "event";
                        if (attrs[atrStr] != null && attrs[atrStr].Value != string.Empty) newStat.eEvent = (eTutorialEvent)int.Parse(attrs[atrStr].Value);

                        atrStr = "root";
                        if (attrs[atrStr] != null && attrs[atrStr].Value != string.Empty) newStat.strRoot = attrs[atrStr].Value;

                        atrStr = "button";
                        if (attrs[atrStr] != null && attrs[atrStr].Value != string.Empty) newStat.strButton = attrs[atrStr].Value;

                        m_dicTutorial.Add(newStat.iIndex, newStat);
                    }
                    break;
            }
        }

        // Empties the document after parsing; only m_dicTutorial keeps the data.
        Xmldoc.RemoveAll();
        Xmldoc = null;
    }

    /// <summary>
    /// Polls the condition armed by ActiveTutorialEvent. Each branch sets eEventProcess to none
    /// before firing, so the prefab loads once. It returns early while the unit manager, user unit
    /// or player info is missing, and tries again on the next pass.
    /// </summary>
    public override void Update()
    {
        switch (eEventProcess)
        {
            case eTutorialEvent.explain_skill:
                {
                    CUnitManager pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
                    if (pUnitManager == null) return;
                    if (pUnitManager.GetUserUnit() == null || pUnitManager.GetUserUnit().pPlayerInfo == null) return;

                    for (byte cnt = 0; cnt < pUnitManager.GetUserUnit().pPlayerInfo.lstEquipSkill.Count; ++cnt)
                    {
                        CPlayerInfo.cEquipSkill pSkillInfo = pUnitManager.GetUserUnit().pPlayerInfo.lstEquipSkill[(int)cnt];
                        // Fires when any equipped skill's gauge has reached its maximum.
                        if (pSkillInfo != null && pSkillInfo.fMaxSkillGage <= pSkillInfo.fSkillGage)
                        {
                            eEventProcess = eTutorialEvent.none;
                            proc_explain_skill();
                            break;
                        }
                    }
                }
                break;
            case eTutorialEvent.explain_evade:
                {
                    CUnitManager pUnitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
                    if (pUnitManager == null) return;
                    if (pUnitManager.GetUserUnit() == null) return;

                    {
                        CPlayerInfo pPlayerInfo = pUnitManager.GetUserUnit().pPlayerInfo;
                        if (pPlayerInfo == null) return;
                        // Fires on the first pass where HP differs from max HP, showing the prefab
                        // 0.2 s later through a coroutine run on pUI.
                        if (pPlayerInfo.fHP != pPlayerInfo.fMaxHP)
                        {
                            eEventProcess = eTutorialEvent.none;
                            pUI.StartCoroutine(proc_explain_evade(0.2f));
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Clears any pending condition, then activates the first entry, in dictionary order, whose
    /// scene matches and whose index is not in lstTutorial. The scene match is a substring test:
    /// strScene Battle matches a scene named Battle_01. If that entry fails to activate (shop with
    /// too little gold), the method returns false without trying later entries.
    /// </summary>
    public bool CheckTutorialEvent()
    {
        eEventProcess = eTutorialEvent.none;

        // Early exit when the user has as many finished entries as the table has entries.
        if (m_dicTutorial.Count == CSingleton<CClient>.Instance.pUser.pUserInfo.lstTutorial.Count) return false;

        foreach (int key in m_dicTutorial.Keys)
        {
            string strSceneName = pUI.strThisScene;
            if (strSceneName.Contains(m_dicTutorial[key].strScene) == true)
            {
				if(m_dicTutorial[key].eChild != CChildUI.EChildID.none)
				{
					// 자식 UI 가 생성되었는지 확인하고 처리한다. 아직 없으면 다음에 처리한다.
					if(pUI.GetChildUI(m_dicTutorial[key].eChild) == false) continue;
				}

                bool bDone = false;
                for (int j = 0; j < CSingleton<CClient>.Instance.pUser.pUserInfo.lstTutorial.Count; j++)
                {
                    if (CSingleton<CClient>.Instance.pUser.pUserInfo.lstTutorial[j] == key)
                    {
                        bDone = true;
                        break;
                    }
                }

                if (bDone == false)
                {
                    return ActiveTutorialEvent(key);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Ignores calls within 1 s of the prefab appearing. Loaded at ProcessTime 10.0, a call at 10.8
    /// does nothing and a call at 11.2 ends the entry.
    /// </summary>
    public void NextTutorialEvent()
    {
        if (CSingleton<CClock>.Instance.ProcessTime() - fClockTime <= 1.0f) return;

        EndTutorialEvent();
    }

    private void EndTutorialEvent()
    {
        if (m_dicTutorial == null) return;
        if (m_dicTutorial.ContainsKey(iTutorialIndex) == false) return;

        if (string.IsNullOrEmpty(m_dicTutorial[iTutorialIndex].strPrefab) == false)
        {
            // The last path segment plus (Clone) is the name Unity gives an instantiated copy:
            // Prefabs/UI/tut_a becomes tut_a(Clone).
            string[] split = m_dicTutorial[iTutorialIndex].strPrefab.Split(new char[] { '/' });
            string strName = split[split.Length - 1] + "(Clone)";

            if(pUI.GetUI(strName)) pUI.RemoveDynamicUI(strName);
        }

        // These events set timeScale to 0 when shown, so ending them resumes the game.
        if (m_dicTutorial[iTutorialIndex].eEvent == eTutorialEvent.explain_move || m_dicTutorial[iTutorialIndex].eEvent == eTutorialEvent.explain_skill
            || m_dicTutorial[iTutorialIndex].eEvent == eTutorialEvent.explain_evade)
        {
            Time.timeScale = 1f;
        }

        SaveTutorialEvent();

        // CheckTutorialEvent may activate the next entry and change iTutorialIndex. The
        // explain_start check below then reads the newly active entry if one was found, and the
        // ended one otherwise.
        CheckTutorialEvent();

        if (m_dicTutorial[iTutorialIndex].eEvent == eTutorialEvent.explain_start && CSingletonMono<CMainUI>.Instance != null)
        {
                CSingletonMono<CMainUI>.Instance.ShowAttentionPanel();
        }
    }

    /// <summary>
    /// Only the first entry found with the given event counts: returns whether its index is in
    /// lstTutorial, and false if no entry has that event.
    /// </summary>
    public bool CheckDoneTutorial(eTutorialEvent e_TutorialEvent)
    {
        foreach (int key in m_dicTutorial.Keys)
        {
            if (m_dicTutorial.ContainsKey(key))
            {
                if (m_dicTutorial[key].eEvent == e_TutorialEvent)
                {
                    for (int j = 0; j < CSingleton<CClient>.Instance.pUser.pUserInfo.lstTutorial.Count; j++)
                    {
                        if (CSingleton<CClient>.Instance.pUser.pUserInfo.lstTutorial[j] == key) return true;
                    }
                    break;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Coroutine that removes the named UI after fDelay seconds of scaled time.
    /// </summary>
    IEnumerator RemoveTutorialPrefab(float fDelay, string strUI)
    {
        yield return new WaitForSeconds(fDelay);
        pUI.RemoveDynamicUI(strUI);

        yield break;
    }

    /// <summary>
    /// Records iTutorialIndex as finished and writes the save file, but only when it is not already
    /// listed, so repeated calls neither duplicate nor re-save. It also clears any pending
    /// condition.
    /// </summary>
    private void SaveTutorialEvent()
    {
        eEventProcess = eTutorialEvent.none;
        bool bDone = false;
        for (int i = 0; i < CSingleton<CClient>.Instance.pUser.pUserInfo.lstTutorial.Count; i++)
        {
            if (CSingleton<CClient>.Instance.pUser.pUserInfo.lstTutorial[i] == iTutorialIndex)
            {
                bDone = true;
                break;
            }
        }

        if (bDone == false)
        {
            CSingleton<CClient>.Instance.pUser.pUserInfo.lstTutorial.Add(iTutorialIndex);
            CSingleton<CFileControl>.Instance.SaveFile(false, false);
        }
    }

    /// <summary>
    /// Makes iKey current and starts it by event type. Main and start show the prefab at once; shop
    /// shows it only when gold exceeds 50, so 50 returns false and 51 shows. Move shows it and
    /// pauses time, while skill and evade arm a condition for Update. Other event types make the
    /// entry current without showing anything and still return true.
    /// </summary>
    private bool ActiveTutorialEvent(int iKey)
    {
        iTutorialIndex = iKey;

        switch (m_dicTutorial[iKey].eEvent)
        {
            case eTutorialEvent.explain_main:
			case eTutorialEvent.explain_start:
                LoadTutorialPrefab();
                break;
            case eTutorialEvent.explain_shop:
                {
                    if (CSingleton<CClient>.Instance.pUser.pUserInfo.iGold > 50)
                    {
                        LoadTutorialPrefab();
                    }
                    else
                    {
                        return false;
                    }
                }
                break;
            case eTutorialEvent.explain_move:
                {
                    LoadTutorialPrefab();
                    Time.timeScale = 0;
                }
                break;
            case eTutorialEvent.explain_skill:
                {
                    eEventProcess = eTutorialEvent.explain_skill;
                }
                break;
            case eTutorialEvent.explain_evade:
                {
                    eEventProcess = eTutorialEvent.explain_evade;
                }
                break;
        }

        // explain_start is marked finished at once, so it counts as done even if it is never
        // dismissed.
        if (m_dicTutorial[iKey].eEvent == eTutorialEvent.explain_start)
        {
            SaveTutorialEvent();
        }

        return true;
    }

    /// <summary>
    /// Instantiates the current entry's prefab under its root. If a button is named, its OnClick is
    /// linked to pUI's tutorial_touch. It stamps fClockTime for the one-second guard in
    /// NextTutorialEvent.
    /// </summary>
    private void LoadTutorialPrefab()
    {
        GameObject goUI = (GameObject)(GameObject.Instantiate(ResourceSwitcher.Load(m_dicTutorial[iTutorialIndex].strPrefab)));
        pUI.AddDynamicUI(goUI.transform, m_dicTutorial[iTutorialIndex].strRoot, string.Empty);

        if (string.IsNullOrEmpty(m_dicTutorial[iTutorialIndex].strButton) == false)
        {
            pUI.EditButtonLinkScript(m_dicTutorial[iTutorialIndex].strButton, pUI, UIButtonMessage.Trigger.OnClick);
            pUI.EditButtonLinkFunction(m_dicTutorial[iTutorialIndex].strButton, "tutorial_touch", UIButtonMessage.Trigger.OnClick);
        }

        fClockTime = CSingleton<CClock>.Instance.ProcessTime();
    }

    private void proc_explain_skill()
    {
        LoadTutorialPrefab();
        Time.timeScale = 0;
    }

    /// <summary>
    /// The game pauses only after the delay has passed and the prefab is shown.
    /// </summary>
    IEnumerator proc_explain_evade(float fDelay)
    {
        yield return new WaitForSeconds(fDelay);

        LoadTutorialPrefab();
        Time.timeScale = 0;
    }

    /// <summary>
    /// Returns null when no CGamePlay instance exists; Update treats that as nothing to check yet.
    /// </summary>
    private CManager Manager(CManager.EManagerID eManagerID)
    {
        if (CSingletonMono<CGamePlay>.Instance == null) return null;

        return CSingletonMono<CGamePlay>.Instance.Manager(eManagerID);
    }
}
