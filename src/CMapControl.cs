/*
 * Loads the stage table from an encrypted XML file into a dictionary of stage records and answers
 * progress queries against it. LoadFromFile decrypts and parses the file and hands the document to
 * LoadMapTable, which rebuilds the dictionary in ascending order of a computed zone/map/sub key.
 * Clear records arrive through AddClearMapInfo or SetClearMap, which keep one record per map index
 * and also add each cleared map to a per-character list. Most query methods scan these
 * collections, and several depend on the dictionary keeping the order that OrderBy built. The
 * current character is read from the client singleton, so those methods assume a logged-in user.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using LibUI;
using System.Xml;
using System.IO;

public class CMapControl : CControl
{
    public int iStageCount;

    static Dictionary<string, int> pf;
    /// <summary>
    /// Stage records keyed by stage index. After loading they are in ascending
    /// iCalcOrderZoneMapSubNo order, because LoadMapTable replaces the dictionary with the result
    /// of OrderBy.
    /// </summary>
    Dictionary<int, stMapInfo> m_dicMapInfo = new Dictionary<int, stMapInfo>();
    public Dictionary<int, stMapInfo> dicMapInfo { get { return m_dicMapInfo; } set { m_dicMapInfo = value; } }

    /// <summary>
    /// One clear record per map index. It is not split by character, so a new record for the same
    /// map replaces the old one, whichever character owns it.
    /// </summary>
    Dictionary<int, stClearMapInfo> m_dicClearMapInfo = new Dictionary<int, stClearMapInfo>();
    public Dictionary<int, stClearMapInfo> dicClearMapInfo { get { return m_dicClearMapInfo; } }

    /// <summary>
    /// Character index mapped to the indices of maps that character has cleared, with no
    /// duplicates. ResetClearMapInfo does not empty it.
    /// </summary>
    Dictionary<int, List<int>> m_dicCharacterMap = new Dictionary<int, List<int>>();
    public Dictionary<int, List<int>> dicCharacterMap { get { return m_dicCharacterMap; } }

    /// <summary>
    /// Each zone number found in the table, once, in the order it first appears.
    /// </summary>
    List<ushort> m_lstZoneNumber = new List<ushort>();
    public List<ushort> lstZoneNumber { get { return m_lstZoneNumber; } }

    public CMapControl(EControlID eControlID, float fUpdateTime) : base(eControlID, fUpdateTime) { }

    /// <summary>
    /// After this the map dictionary is null, so any later call that reads it throws a
    /// NullReferenceException.
    /// </summary>
    public override void OnDestroy()
    {
        ClearMapInfo();
        m_dicMapInfo = null;
    }

    void ClearMapInfo()
    {
        // The keys are copied into a list first because a Dictionary cannot be changed while it is
        // being enumerated.
        List<int> lstIndex = new List<int>();
        foreach (int iKey in m_dicMapInfo.Keys)
        {
            lstIndex.Add(iKey);
        }

        for (int i = 0; i < lstIndex.Count; i++)
        {
            m_dicMapInfo.Remove(lstIndex[i]);
        }

        m_dicMapInfo.Clear();
        lstIndex.Clear();
        lstIndex = null;
    }

    public override void Init()
    {

    }

    /// <summary>
    /// Coroutine that runs at most once, because it exits at once when loading is already marked
    /// complete. If parsing throws, LoadFromFileComplete is never reached.
    /// </summary>
    public override IEnumerator LoadFromFile()
    {
        if (GetLoadFromFileComplete()) yield break;

        TryLoadFromFile();

        string strFilePath = ResourceSwitcher.STREAMING_ASSETS_PATH + "Map/stage_table.lkt";
        // The name without its extension becomes the end of the decryption key. GetFileName leaves
        // it unchanged, since it has no directory part.
        string strFile = System.IO.Path.GetFileNameWithoutExtension(strFilePath);
        XmlDocument Xmldoc = new XmlDocument();
        // With no resolver, XmlDocument does not fetch external DTDs or entities while it loads.
        Xmldoc.XmlResolver = null;

        // On Android, streaming assets sit inside the package and cannot be opened as plain files,
        // so they are read through WWW and the coroutine yields until the download ends.
        if (Application.platform == RuntimePlatform.Android)
        {
            using (WWW wwwUrl = new WWW(strFilePath))
            {
                yield return wwwUrl;
                // An error is only logged. The code then decrypts and loads whatever bytes WWW
                // returned.
                if (wwwUrl.error != null)
                {
                    CDefine.DebugLog("error : " + wwwUrl.error.ToString());
                }
                Stream sStream = new MemoryStream(CEncryptor.DecryptByteToByte(wwwUrl.bytes, "TABLE_PASSWORD_PLACEHOLDER" + Path.GetFileName(strFile)));
                Xmldoc.Load(sStream);
            }
        }
        else
        {
            Stream sStream = new MemoryStream(CEncryptor.DecryptFileToByte(strFilePath, "TABLE_PASSWORD_PLACEHOLDER" + Path.GetFileName(strFile)));
            Xmldoc.Load(sStream);
        }

        // This runs only after Xmldoc has been loaded on either path.
        LoadMapTable(Xmldoc);

        LoadFromFileComplete();
    }

    /// <summary>
    /// Only root children named "stage" are read. Each of their child nodes is one stage row. The
    /// Parse calls throw on malformed numbers or out-of-range values, which stops the whole load.
    /// </summary>
    void LoadMapTable(XmlDocument Xmldoc)
    {
        XmlElement rootElement = Xmldoc.DocumentElement;

        XmlNodeList lstChilds = rootElement.ChildNodes;
        for (int i = 0; i < lstChilds.Count; i++)
        {
            switch (lstChilds[i].Name)
            {
                case "stage":
                    XmlNodeList lstChilds2 = lstChilds[i].ChildNodes;
                    XmlAttributeCollection lstAttributes = null;

                    string strKey = string.Empty;
                    string strMonsterIndex = string.Empty;

                    for (int j = 0; j < lstChilds2.Count; j++)
                    {
                        lstAttributes = lstChilds2[j].Attributes;

                        strKey = "index";
                        strMonsterIndex = string.Empty;
                        // A row without a non-empty index attribute is skipped entirely, so the
                        // index is the one required column. Every other attribute is optional and
                        // keeps its default when it is missing or empty.
                        if (lstAttributes[strKey] == null || lstAttributes[strKey].Value == string.Empty) continue;

                        stMapInfo tInfo = new stMapInfo();

                        tInfo.lstMonsterSprite = new List<string>();
                        tInfo.lstBGM = new List<string>();
                        tInfo.lstMonsterIdx = new List<int>();

                        strKey = "index"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.iIndex = Int32.Parse(lstAttributes[strKey].Value);
                        strKey = "이름"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.strName = lstAttributes[strKey].Value;
                        strKey = "지역번호"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.usZoneNo = UInt16.Parse(lstAttributes[strKey].Value);
                        strKey = "맵번호"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.usMapNo = UInt16.Parse(lstAttributes[strKey].Value);
                        strKey = "서브맵"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.usSubNo = UInt16.Parse(lstAttributes[strKey].Value);
						strKey = "조건맵번호"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.iCondition = Int32.Parse(lstAttributes[strKey].Value);
						strKey = "오픈맵번호"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.iOpenMap = Int32.Parse(lstAttributes[strKey].Value);
						strKey = "맵파일"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.strMapFile = lstAttributes[strKey].Value;
                        strKey = "UISprite"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.strUISprite = lstAttributes[strKey].Value;
                        strKey = "Scene"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.strScene = lstAttributes[strKey].Value;
                        strKey = "타입"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.eType = (stMapInfo.e_Type)(byte.Parse(lstAttributes[strKey].Value));
                        strKey = "난이도"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.eDifficult = (CGlobalUI.E_DIFFICULT)(byte.Parse(lstAttributes[strKey].Value));
                        strKey = "최소레벨"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.sLimitLevel = short.Parse(lstAttributes[strKey].Value);
                        strKey = "행동력"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.btLife = byte.Parse(lstAttributes[strKey].Value);
                        strKey = "pointWin"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.sPVEPointWin = Int16.Parse(lstAttributes[strKey].Value);
                        strKey = "pointLose"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.sPVEPointLose = Int16.Parse(lstAttributes[strKey].Value);
                        strKey = "pointNeed"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.sPVEPointNeed = Int16.Parse(lstAttributes[strKey].Value);
                        strKey = "reward_index"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.iRewardIndex = Int32.Parse(lstAttributes[strKey].Value);
                        strKey = "exp_min"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.iRewardExpMin = Int32.Parse(lstAttributes[strKey].Value);
                        strKey = "exp_max"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.iRewardExpMax = Int32.Parse(lstAttributes[strKey].Value);
                        strKey = "gold_min"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.iRewardGoldMin = Int32.Parse(lstAttributes[strKey].Value);
                        strKey = "gold_max"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.iRewardGoldMax = Int32.Parse(lstAttributes[strKey].Value);
                        strKey = "first_clear"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.iRewardGoldFirstClear = Int32.Parse(lstAttributes[strKey].Value);

                        // Floats use the invariant culture, so "1.5" parses the same way on
                        // devices whose locale uses a decimal comma.
                        strKey = "startX"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.v3StartPosition.x = float.Parse(lstAttributes[strKey].Value, CultureInfo.InvariantCulture);
                        strKey = "startY"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.v3StartPosition.y = float.Parse(lstAttributes[strKey].Value, CultureInfo.InvariantCulture);
                        strKey = "startZ"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.v3StartPosition.z = float.Parse(lstAttributes[strKey].Value, CultureInfo.InvariantCulture);

                        strKey = "startX2"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.v3StartPosition2.x = float.Parse(lstAttributes[strKey].Value, CultureInfo.InvariantCulture);
                        strKey = "startY2"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.v3StartPosition2.y = float.Parse(lstAttributes[strKey].Value, CultureInfo.InvariantCulture);
                        strKey = "startZ2"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.v3StartPosition2.z = float.Parse(lstAttributes[strKey].Value, CultureInfo.InvariantCulture);

                        strKey = "moveL"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.v2MoveLimit.x = float.Parse(lstAttributes[strKey].Value, CultureInfo.InvariantCulture);
                        strKey = "moveR"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.v2MoveLimit.y = float.Parse(lstAttributes[strKey].Value, CultureInfo.InvariantCulture);

                        strKey = "목표"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.strTarget = lstAttributes[strKey].Value;
                        strKey = "설명"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.strCaption = lstAttributes[strKey].Value;
                        strKey = "세부설명"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.strDetailCaption = lstAttributes[strKey].Value;
                        strKey = "PVPMaxUser"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.btPVPMaxUser = byte.Parse(lstAttributes[strKey].Value);
                        strKey = "PVPTeamUser"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.btPVPTeamUser = byte.Parse(lstAttributes[strKey].Value);

                        strKey = "MonsterIndex"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) strMonsterIndex = lstAttributes[strKey].Value;
                        strKey = "name_code"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.iCodeName = int.Parse(lstAttributes[strKey].Value);
                        // These flags are true only when the value parses to exactly 1. For
                        // example, "2" gives false, and "256" throws.
                        strKey = "hunter_rank"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.bHunterRank = byte.Parse(lstAttributes[strKey].Value) == 1;
                        strKey = "event_monster"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.bEventMonster = byte.Parse(lstAttributes[strKey].Value) == 1;
                        strKey = "relic"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.bRelic = byte.Parse(lstAttributes[strKey].Value) == 1;
                        strKey = "statue"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.usStatue = UInt16.Parse(lstAttributes[strKey].Value);
                        strKey = "cash"; if (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty) tInfo.usCash = UInt16.Parse(lstAttributes[strKey].Value);

                        // Only normal stages get a sort key; other types keep the value the
                        // constructor gave them. For zone 2, map 3, sub 1 the key is 2*10000 +
                        // 3*100 + 1 = 20301. Keys stay distinct only while map and sub numbers are
                        // below 100.
                        if (tInfo.eType == stMapInfo.e_Type.normal)
                        {
                            //정렬을 위한 순번 계산.
                            tInfo.iCalcOrderZoneMapSubNo = tInfo.usZoneNo * 10000 + tInfo.usMapNo * 100 + tInfo.usSubNo;
                        }

                        // Empty pieces are dropped, so "3,,5" gives [3, 5] and a missing attribute
                        // (an empty string) gives an empty list. A piece such as " 5" still
                        // reaches int.Parse.
                        string[] strMonsterIndex_Array = strMonsterIndex.Split(',');
                        for (int n = 0; n < strMonsterIndex_Array.Length; n++)
                        {
                            if (strMonsterIndex_Array[n] != string.Empty)
                            {
                                tInfo.lstMonsterIdx.Add(int.Parse(strMonsterIndex_Array[n]));
                            }

                        }

                        // Numbered attributes are read from 1 upward and stop at the first missing
                        // or empty one. With MonsterSprite1 and MonsterSprite3 present but no
                        // MonsterSprite2, only the first is read.
                        byte count = 1;
                        strKey = "MonsterSprite" + count;
                        while (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty)
                        {
                            lstAttributes[strKey].Value = lstAttributes[strKey].Value;
                            tInfo.lstMonsterSprite.Add(lstAttributes[strKey].Value);
                            strKey = "MonsterSprite" + (++count);
                        }

                        count = 1;
                        strKey = "bgm" + count;
                        while (lstAttributes[strKey] != null && lstAttributes[strKey].Value != string.Empty)
                        {
                            tInfo.lstBGM.Add(lstAttributes[strKey].Value);
                            strKey = "bgm" + (++count);
                        }

                        // On a duplicate index the first row wins and the later one is only
                        // logged. Its zone is still added to the zone list below.
                        if (!m_dicMapInfo.ContainsKey(tInfo.iIndex))
                        {
                            m_dicMapInfo.Add(tInfo.iIndex, tInfo);
                        }
                        else
                            CDefine.DebugLog("맵 중복키:" + tInfo.iIndex);

                        if (!lstZoneNumber.Contains(tInfo.usZoneNo)) lstZoneNumber.Add(tInfo.usZoneNo);
                    }
                    break;
            }
        }

        // The dictionary is replaced, not sorted in place, so any reference taken to the old
        // dictionary before this point keeps the file order.
        m_dicMapInfo = OrderBy(m_dicMapInfo);

        Xmldoc.RemoveAll();
        Xmldoc = null;
    }

    /// <summary>
    /// Same as OrderBy, but the sort keys end up in descending order.
    /// </summary>
    Dictionary<int, stMapInfo> OrderByDesc(Dictionary<int, stMapInfo> dic)
    {
        return OrderBy(dic, true);
    }

    /// <summary>
    /// Only the sort keys are sorted. Each entry is then taken from dic by matching its sort key,
    /// skipping entries that were already added.
    /// </summary>
    Dictionary<int, stMapInfo> OrderBy(Dictionary<int, stMapInfo> dic, bool bDesc = false)
    {
        // Holds one sort key per entry, duplicates included, so the rebuild loop below runs
        // exactly dic.Count times.
        List<int> lstCalcOrderZoneMap = new List<int>();
        Dictionary<int, stMapInfo> dicOrderedMapInfo = new Dictionary<int, stMapInfo>();

        foreach (int iKey in dic.Keys)
        {
            lstCalcOrderZoneMap.Add(dic[iKey].iCalcOrderZoneMapSubNo);
        }

        //sorting algorithm is selection sorting.
        int iTemp = 0;
        // After pass i, position i holds the smallest remaining key (largest when bDesc). For keys
        // [20301, 10101] the ascending result is [10101, 20301].
        for (int i = 0; i < lstCalcOrderZoneMap.Count; i++)
        {
            for (int j = i + 1; j < lstCalcOrderZoneMap.Count; j++)
            {
                if((!bDesc && lstCalcOrderZoneMap[i] > lstCalcOrderZoneMap[j]) ||
                    (bDesc && lstCalcOrderZoneMap[i] < lstCalcOrderZoneMap[j]))
                {
                    iTemp = lstCalcOrderZoneMap[j];
                    lstCalcOrderZoneMap[j] = lstCalcOrderZoneMap[i];
                    lstCalcOrderZoneMap[i] = iTemp;
                }
            }
        }

        //기존 맵데이타에서 참조해서 정렬된 순으로 생성.
        for (int i = 0; i < lstCalcOrderZoneMap.Count; i++)
        {
            // When several stages share a sort key, this takes the first stage in dic with that
            // key that has not been added yet.
            foreach (int iKey in dic.Keys)
            {
                // The ContainsKey check lets stages that share a sort key each be placed once. For
                // example, two stages with the same key fill two consecutive slots in dic's
                // enumeration order.
                if (dic[iKey].iCalcOrderZoneMapSubNo == lstCalcOrderZoneMap[i] && !dicOrderedMapInfo.ContainsKey(iKey))
                {
                    dicOrderedMapInfo.Add(iKey, dic[iKey]);
                    break;
                }
            }
        }

        return dicOrderedMapInfo;
    }

    public override void Update()
    {

    }
    
    /// <summary>
    /// An unknown index gives a freshly constructed stMapInfo, not null, so callers cannot tell it
    /// apart from a real record except by its fields.
    /// </summary>
    public stMapInfo GetMapInfo(int iIndex)
    {
        if (m_dicMapInfo.ContainsKey(iIndex))
        {
            return m_dicMapInfo[iIndex];
        }
        return new stMapInfo();
    }

    /// <summary>
    /// Finds the lowest sort key among normal stages of the zone, then looks that key up. If the
    /// zone has no normal stage, the search is for int.MaxValue, which returns an empty record
    /// unless some stage has that key.
    /// </summary>
    public stMapInfo GetZoneStartStage(ushort usZone)
    {
        int minMapSubNo = int.MaxValue;

        foreach (int iMapInfo in m_dicMapInfo.Keys)
        {
            if (m_dicMapInfo[iMapInfo].eType == stMapInfo.e_Type.normal &&
                m_dicMapInfo[iMapInfo].usZoneNo == usZone &&
                minMapSubNo > m_dicMapInfo[iMapInfo].iCalcOrderZoneMapSubNo)
            {
                minMapSubNo = m_dicMapInfo[iMapInfo].iCalcOrderZoneMapSubNo;
            }
        }

        return GetCalcOrderZoneMap(minMapSubNo);
    }

    /// <summary>
    /// Returns the first stage in dictionary order with this exact key, or an empty record.
    /// </summary>
    public stMapInfo GetCalcOrderZoneMap(int iCalcOrderZoneMapSubNo)
    {
        foreach (int iMapInfo in m_dicMapInfo.Keys)
        {
            if (m_dicMapInfo[iMapInfo].iCalcOrderZoneMapSubNo == iCalcOrderZoneMapSubNo)
            {
                return m_dicMapInfo[iMapInfo];
            }
        }

        return new stMapInfo();
    }

    //각각 캐릭터에 한해서...
    public void ResetClearMapInfo()
    {
        m_dicClearMapInfo.Clear();
    }

    /// <summary>
    /// Replaces any earlier record for the same map. Only a record with bMapClear set is also added
    /// to the character's cleared list. Records with bMapClear false are stored but leave that list
    /// unchanged.
    /// </summary>
    public void AddClearMapInfo(stClearMapInfo sClearMapInfo)
    {
        if (m_dicClearMapInfo.ContainsKey(sClearMapInfo.iMapIndex))
            m_dicClearMapInfo.Remove(sClearMapInfo.iMapIndex);
        m_dicClearMapInfo.Add(sClearMapInfo.iMapIndex, sClearMapInfo);

        if (sClearMapInfo.bMapClear) SetClearCharacterMap(sClearMapInfo.iCharacter, sClearMapInfo.iMapIndex);
    }

    /// <summary>
    /// A normal stage counts as the last of its zone when the stage at index iMap + 1 has a
    /// different zone number. This includes the empty record returned when that index is missing,
    /// if its zone differs. The rule assumes that consecutive stage indices follow play order.
    /// </summary>
    public bool IsZoneLastStage(int iMap)
    {
        stMapInfo tNowStage = GetMapInfo(iMap);
        if (tNowStage.eType != stMapInfo.e_Type.normal)
        {
            return false;
        }

        stMapInfo tNextInfo = GetMapInfo(iMap + 1);
        if (tNowStage.usZoneNo != tNextInfo.usZoneNo)
        {
            return true;
        }

        return false;
    }

    public void SetClearMap(stClearMapInfo sClearMapInfo)
    {
        AddClearMapInfo(sClearMapInfo);
    }

    /// <summary>
    /// Creates the character's list on first use and ignores a map that is already listed, so each
    /// map appears at most once per character.
    /// </summary>
    public void SetClearCharacterMap(int iCharacter, int iMapIndex)
    {
        bool isAlreadyClear = false;
        
        if (m_dicCharacterMap.ContainsKey(iCharacter))
        {
            for (int i = 0; i < m_dicCharacterMap[iCharacter].Count; i++)
            {
                if (m_dicCharacterMap[iCharacter][i] == iMapIndex)
                {
                    isAlreadyClear = true;
                    break;
                }
            }
        }
        else
        {
            m_dicCharacterMap.Add(iCharacter, new List<int>());
        }

        if (!isAlreadyClear)
            m_dicCharacterMap[iCharacter].Add(iMapIndex);
    }

    /// <summary>
    /// Returns the iMaxRound of the clear record stored under map index 99, or 0 when there is
    /// none.
    /// </summary>
    public int GetInfinityRound()
    {
        if (m_dicClearMapInfo.ContainsKey(99))
        {
            return m_dicClearMapInfo[99].iMaxRound;
        }

        return 0;
    }

    public List<stClearMapInfo> GetListClearMap()
    {
        List<stClearMapInfo> lstClearMapInfo = new List<stClearMapInfo>();
        foreach (int iKey in m_dicClearMapInfo.Keys)
        {
            lstClearMapInfo.Add(m_dicClearMapInfo[iKey]);
        }

        return lstClearMapInfo;
    }

    /// <summary>
    /// Checks the per-character cleared list of the currently logged-in character, not the shared
    /// clear records.
    /// </summary>
    public bool CheckStageClear(int iMapIndex)
    {
        bool bClear = false;
        int iCharacter = CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex;
        if (dicCharacterMap.ContainsKey(iCharacter))
        {
            for (int i = 0; i < dicCharacterMap[iCharacter].Count; i++)
            {
                if (dicCharacterMap[iCharacter][i] == iMapIndex)
                {
                    bClear = true;
                    break;
                }
            }
        }

        return bClear;
    }

    /// <summary>
    /// The zone is the difficulty's numeric value plus one, so value 0 checks zone 1. The zone's
    /// last stage is the one with the highest sort key. If the zone has none, iLastMap stays 0 and
    /// the lookup uses key 0.
    /// </summary>
    public bool CheckClearZone(CGlobalUI.E_DIFFICULT eDiff)
    {
        if (eDiff != CGlobalUI.E_DIFFICULT.hell)
        {
            ushort usZone = (ushort)(eDiff + 1);
            int usSubNo = 0;
            int iLastMap = 0;

            foreach (int iKey in dicMapInfo.Keys)
            {
                if (dicMapInfo[iKey].iCalcOrderZoneMapSubNo > usSubNo && dicMapInfo[iKey].usZoneNo == usZone)
                {
                    iLastMap = iKey;
                    usSubNo = dicMapInfo[iKey].iCalcOrderZoneMapSubNo;
                }
            }

            if (dicClearMapInfo.ContainsKey(iLastMap))
            {
                return dicClearMapInfo[iLastMap].bMapClear;
            }
        }
        return false;
    }

    /// <summary>
    /// Same way of finding the zone's last stage as CheckClearZone, but the result comes from the
    /// given character's cleared list instead of the shared clear records.
    /// </summary>
    public bool CheckClearZoneCharacter(CGlobalUI.E_DIFFICULT eDiff, int iCharacter)
    {
        if (eDiff != CGlobalUI.E_DIFFICULT.hell)
        {
            ushort usZone = (ushort)(eDiff + 1);
            int usSubNo = 0;
            int iLastMap = 0;

            foreach (int iKey in dicMapInfo.Keys)
            {
                if (dicMapInfo[iKey].iCalcOrderZoneMapSubNo > usSubNo && dicMapInfo[iKey].usZoneNo == usZone)
                {
                    iLastMap = iKey;
                    usSubNo = dicMapInfo[iKey].iCalcOrderZoneMapSubNo;
                }
            }

            bool bClear = false;

            if (dicCharacterMap.ContainsKey(iCharacter))
            {
                for (int i = 0; i < dicCharacterMap[iCharacter].Count; i++)
                {
                    if (dicCharacterMap[iCharacter][i] == iLastMap)
                    {
                        bClear = true;
                        break;
                    }
                }
            }
            return bClear;
        }

        return false;
    }

    /// <summary>
    /// True when this stage has the highest sub number among the stages with the same zone and map.
    /// For example, with subs 1, 2 and 3 in zone 1, map 4, only sub 3 returns true. An unknown
    /// index returns false.
    /// </summary>
    public bool CheckBossMapStage(int iMapIndex)
    {
        if (dicMapInfo.ContainsKey(iMapIndex))
        {
            ushort usZone = dicMapInfo[iMapIndex].usZoneNo;
            ushort usMap = dicMapInfo[iMapIndex].usMapNo;
            ushort usSub = dicMapInfo[iMapIndex].usSubNo;

            ushort usLastSub = 0;

            foreach (int iKey in dicMapInfo.Keys)
            {
                if (dicMapInfo[iKey].usZoneNo == usZone && dicMapInfo[iKey].usMapNo == usMap)
                {
                    if(dicMapInfo[iKey].usSubNo > usLastSub)
                    {
                        usLastSub = dicMapInfo[iKey].usSubNo;
                    }
                }
            }

            if (usSub == usLastSub)
            {
                return true;
            }
        }

        return false;
    }

	/// <summary>
	/// True when the current character has cleared any stage in the same zone and map with a higher
	/// sub number. For example, sub 1 counts as passed once sub 2 or 3 is cleared.
	/// </summary>
	public bool CheckMapSubClear(int iMapIndex)
	{
		if(dicMapInfo.ContainsKey(iMapIndex))
		{
			ushort usZone = dicMapInfo [iMapIndex].usZoneNo;
			ushort usMap = dicMapInfo [iMapIndex].usMapNo;
			ushort usSub = dicMapInfo [iMapIndex].usSubNo;

			foreach (int iKey in dicMapInfo.Keys) 
			{
				if (dicMapInfo [iKey].usZoneNo == usZone && dicMapInfo [iKey].usMapNo == usMap) 
				{
					if (dicMapInfo [iKey].usSubNo > usSub) 
					{
						//stage clear check.
						if(CheckStageClear(iKey) == true)
						{
							return true;
						}
					}
				}
			}
		}

		return false;
	}

    /// <summary>
    /// Returns the first key in dictionary order whose sort key is larger than this stage's key.
    /// Because OrderBy inserted entries in ascending order, that is meant to be the next stage; 0
    /// means none was found.
    /// </summary>
    public int GetNextStageIndex(int iMapIndex)
    {
        stMapInfo tMapInfo = GetMapInfo(iMapIndex);

        foreach (int iKey in dicMapInfo.Keys)
        {
            if (tMapInfo.iCalcOrderZoneMapSubNo < dicMapInfo[iKey].iCalcOrderZoneMapSubNo)
            {
                return iKey;
            }
        }

        return 0;
    }

    /// <summary>
    /// The ref arguments are both the starting threshold and the output. The comparison value is
    /// rebuilt from them on every pass, so they track a running maximum over the normal stages that
    /// have clear records. They are left untouched when no record beats the starting value.
    /// </summary>
    public void GetLastZoneRound(ref ushort usZoneNo, ref ushort usMapNo, ref ushort usSubNo, ref int iMaxRound)
    {
        int iLastClearMapInfoIndex = 1;
        bool bClear = false;

        foreach (int iKey in m_dicClearMapInfo.Keys)
        {
            stMapInfo info = GetMapInfo(iKey);

            if (info.eType != stMapInfo.e_Type.normal) continue;

            // With 1, 2, 3 passed in, the threshold starts at 1*10000 + 2*100 + 3 = 10203.
            int iCmpOrder = usZoneNo * 10000 + usMapNo * 100 + usSubNo;
            if (info.iCalcOrderZoneMapSubNo > iCmpOrder)
            {
                stMapInfo tLastClearInfo = GetMapInfo(iKey);
                usZoneNo = tLastClearInfo.usZoneNo;
                usMapNo = tLastClearInfo.usMapNo;
                usSubNo = tLastClearInfo.usSubNo;
                iMaxRound = m_dicClearMapInfo[iKey].iMaxRound;
                iLastClearMapInfoIndex = iKey;
                bClear = true;
            }
        }

        if (bClear)
        {
            stMapInfo info = GetMapInfo(iLastClearMapInfoIndex);
            usZoneNo = info.usZoneNo;
            usMapNo = info.usMapNo;
            usSubNo = info.usSubNo;
        }
    }

    /// <summary>
    /// The threshold is computed from locals that never change, so it is always 1*10000 + 1*100 + 1
    /// = 10101. The result is the sort key of the last map in the character's list (in list order)
    /// whose key exceeds it, or 0.
    /// </summary>
    public int GetLastCalcOrderNum()
    {
        int lastCharacter = CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex;

        ushort usZoneNo = 1, usMapNo = 1, usSubNo = 1;
        int iLastClearOrderNum = 0;

        if (m_dicCharacterMap.ContainsKey(lastCharacter))
        {
            for (int i = 0; i < dicCharacterMap[lastCharacter].Count; i++)
            {
                stMapInfo info = GetMapInfo(dicCharacterMap[lastCharacter][i]);
                int iCmpOrder = usZoneNo * 10000 + usMapNo * 100 + usSubNo;
                if (info.iCalcOrderZoneMapSubNo > iCmpOrder)
                {
                    iLastClearOrderNum = info.iCalcOrderZoneMapSubNo;
                }
            }
        }

        return iLastClearOrderNum;
    }

    /// <summary>
    /// Starts from the first normal stage of zone 1. It walks the current character's cleared list
    /// while raising the threshold to each larger stage found, and returns the furthest cleared
    /// stage, or the start stage when nothing is further.
    /// </summary>
    public stMapInfo GetLastClearMapInfo()
    {
        stMapInfo tZoneStartStage = GetZoneStartStage(1);

        ushort usZoneNo = tZoneStartStage.usZoneNo, usMapNo = tZoneStartStage.usMapNo, usSubNo = tZoneStartStage.usSubNo;
        int iLastClearMapInfoIndex = 1;
        bool bClear = false;

        int lastCharacter = CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex;

        if (m_dicCharacterMap.ContainsKey(lastCharacter))
        {
            for (int i = 0; i < dicCharacterMap[lastCharacter].Count; i++)
            {
                stMapInfo info = GetMapInfo(dicCharacterMap[lastCharacter][i]);
                int iCmpOrder = usZoneNo * 10000 + usMapNo * 100 + usSubNo;
                if (info.iCalcOrderZoneMapSubNo > iCmpOrder)
                {
                    stMapInfo tLastClearInfo = GetMapInfo(dicCharacterMap[lastCharacter][i]);
                    usZoneNo = tLastClearInfo.usZoneNo;
                    usMapNo = tLastClearInfo.usMapNo;
                    usSubNo = tLastClearInfo.usSubNo;
                    iLastClearMapInfoIndex = dicCharacterMap[lastCharacter][i];
                    bClear = true;
                }
            }
        }

        if (bClear)
        {
            return GetMapInfo(iLastClearMapInfoIndex);
        }

        return tZoneStartStage;
    }

	/// <summary>
	/// Takes the first stage in dictionary order that has a positive condition map, has no clear
	/// record itself, and whose condition map does have a record. It returns that record's
	/// bMapClear and stops searching, even when that value is false.
	/// </summary>
	public bool CheckOpenStage()
	{
		bool bOpen = false;
		//open check.
		foreach(int iKey in dicMapInfo.Keys)
		{
			if(dicMapInfo[iKey].iCondition > 0 && dicClearMapInfo.ContainsKey(iKey) == false)
			{
				if(dicClearMapInfo.ContainsKey(dicMapInfo[iKey].iCondition) == true)
				{
					bOpen = dicClearMapInfo[dicMapInfo[iKey].iCondition].bMapClear;
					break;
				}
			}
		}

		return bOpen;
	}

	/// <summary>
	/// Creates a placeholder record for the current character with bMapClear false, so the map is
	/// stored in the clear records but not added to the character's cleared list.
	/// </summary>
	public void SaveOpenStage(int iMapIndex)
	{
		stClearMapInfo sClearMapInfo;

		sClearMapInfo = new stClearMapInfo ();
		sClearMapInfo.iMapIndex  = iMapIndex;
		sClearMapInfo.iCharacter = CSingleton<CClient>.Instance.pUser.pUserInfo.iCharacterIndex;
		sClearMapInfo.iClearCount = 0;
		sClearMapInfo.iMaxRound = 1;
		sClearMapInfo.bMapClear = false;
		sClearMapInfo.dateTime = System.DateTime.Now;
		sClearMapInfo.lClearTime = 0;
		sClearMapInfo.eMapResult = CUserInfo.e_MapResult.F;

		SetClearMap (sClearMapInfo);
	}
	
	/// <summary>
	/// Counts cleared hunter-rank stages starting from 1, so no such clears gives 1 and two gives
	/// 3. The index check skips records whose index GetMapInfo does not return as-is. Being a byte,
	/// the count wraps past 255.
	/// </summary>
	public byte GetCountClearMap()
	{
		byte count = 1;
		foreach(int iKey in dicClearMapInfo.Keys)
		{
			stMapInfo info = GetMapInfo(iKey);
			if(info.iIndex == iKey)
			{
				if(info.bHunterRank)
				{
					if(dicClearMapInfo[iKey].bMapClear)
					{
						count ++;
					}
				}
			}
		}
		return count;
	}
}
