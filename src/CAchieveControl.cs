/*
 * Loads an encrypted XML table of achievement and ranking entries, indexes them by number and by
 * type, and reports achievement progress to the social service. Init must run before LoadFromFile,
 * because parsing appends each entry to the per-type lists that Init creates. LoadFromFile
 * decrypts the table, LoadAchieveTable fills the four dictionaries, and GetAchieveID and
 * GetRankingID then search the per-type lists. Update calls RefreshAchieve, which visits the
 * achievement dictionary one entry per call, at most once a second, and reports each goal the
 * user's data meets as progress 100.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

public class CAchieveControl : CControl
{
    /// <summary>
    /// Achievements keyed by the "no" attribute; on a repeated number the first row read stays
    /// here.
    /// </summary>
    private Dictionary<int, stAchieve> m_dicAchieve = new Dictionary<int, stAchieve>();
	/// <summary>
	/// The same achievement rows grouped by type in table order; rows with a repeated number are
	/// appended here as well, since the append happens whatever the key check found.
	/// </summary>
	private Dictionary<stAchieve.e_Type, List<stAchieve>> m_dicSortTypeAchieve = new Dictionary<stAchieve.e_Type, List<stAchieve>>();

    /// <summary>
    /// Ranking rows keyed by their "no" attribute, filled the same way as m_dicAchieve.
    /// </summary>
    private Dictionary<int, stRanking> m_dicRanking = new Dictionary<int, stRanking>();
    /// <summary>
    /// Ranking rows grouped by ranking type in table order, searched by GetRankingID.
    /// </summary>
    private Dictionary<stRanking.e_Type, List<stRanking>> m_dicSortTypeRanking = new Dictionary<stRanking.e_Type, List<stRanking>>();

    /// <summary>
    /// Time.time before which RefreshAchieve returns at once; each pass sets it one second ahead.
    /// </summary>
    private float m_fRefreshTime = 0;
    /// <summary>
    /// How many achievements, in key enumeration order, RefreshAchieve has already visited; it only
    /// grows, so once it reaches m_dicAchieve.Count no further reports are made.
    /// </summary>
    private int m_iRefreshCount = 0;

	/// <summary>
	/// 생성자
	/// </summary>
	/// <param name="eControlID"></param>
	/// <param name="fUpdateTime"></param>
	public CAchieveControl(CControl.EControlID eControlID, float fUpdateTime)
		: base(eControlID, fUpdateTime)
	{
    }

	/// <summary>
	/// 소멸자.
	/// </summary>
	public override void OnDestroy()
	{
        // Only the achievement dictionary is emptied and dropped; after this, Update or GetAchieve
        // would throw on the null reference, so neither may run after OnDestroy.
        ClearAchieveInfo();
        m_dicAchieve = null;
    }

    private void ClearAchieveInfo()
    {
        // Keys are copied first because removing from a Dictionary while enumerating its Keys
        // throws; the Clear that follows then finds the dictionary already empty.
        List<int> keys = new List<int>();
        foreach(int index in m_dicAchieve.Keys)
        {
            keys.Add(index);
        }
        for (int n = 0; n < keys.Count; ++n)
        {
            m_dicAchieve.Remove(keys[n]);
        }
        m_dicAchieve.Clear();
        keys.Clear();
        keys = null;
    }

	/// <summary>
	/// 게임 시 초기화.
	/// </summary>
	public override void Init()
	{
        // Creates one empty list for each achievement type value 0 to 11 and each ranking type 0
        // to 5; parsing indexes these lists directly, so a table row with a type outside these
        // ranges raises KeyNotFoundException, and calling Init twice throws on the duplicate Add.
        for (byte n = 0; n < 12; ++n)
        {
            m_dicSortTypeAchieve.Add((stAchieve.e_Type)n, new List<stAchieve>());
        }
        for (byte n = 0; n < 6; ++n)
        {
            m_dicSortTypeRanking.Add((stRanking.e_Type)n, new List<stRanking>());
        }
    }

	/// <summary>
	/// 파일로부터 초기화.
	/// </summary>
	public override IEnumerator LoadFromFile()
	{
		// Returns at once if an earlier run already finished, so the table is parsed only once.
		if (GetLoadFromFileComplete())
			yield break;

		TryLoadFromFile();

        string strFilePath = ResourceSwitcher.STREAMING_ASSETS_PATH + "achieve_table.lkt";

        // The file name without its extension is appended to the key prefix string to form the
        // decryption key; Path.GetFileName leaves that name unchanged.
        string strFile = Path.GetFileNameWithoutExtension(strFilePath);

		XmlDocument Xmldoc = new XmlDocument();

		// On Android the streaming assets path lies inside the packaged app, so the bytes are
		// fetched through WWW and the coroutine waits for them; other platforms decrypt the file
		// straight from disk.
		if (Application.platform == RuntimePlatform.Android)
		{
			using(WWW wwwUrl = new WWW(strFilePath))
			{
				yield return wwwUrl;
				// A download error is only logged; decryption and Xmldoc.Load still run on
				// whatever bytes came back.
				if (wwwUrl.error != null)
					CDefine.DebugLog("error : " + wwwUrl.error.ToString());
                
				Stream stream = new MemoryStream(CEncryptor.DecryptByteToByte(wwwUrl.bytes, "DECRYPT_KEY_PREFIX" + Path.GetFileName(strFile)));
				Xmldoc.Load(stream);
			}		
		}
		else
		{
			Stream stream = new MemoryStream(CEncryptor.DecryptFileToByte(strFilePath, "DECRYPT_KEY_PREFIX" + Path.GetFileName(strFile)));
			Xmldoc.Load(stream);
		}

		// Parsing runs in the same frame the data is ready, and the completion flag is set only
		// after it returns, so an exception while parsing leaves the load marked unfinished.
		LoadAchieveTable(Xmldoc);

		LoadFromFileComplete();
	}

	/// <summary>
	/// Reads the root's direct children: elements with the first name fill the achievement maps,
	/// elements with the second fill the ranking maps, and any other child is ignored. Each row's
	/// attributes supply the fields, and a missing or empty optional attribute leaves that field as
	/// the constructor set it.
	/// </summary>
	void LoadAchieveTable(XmlDocument Xmldoc)
	{		
		XmlElement parent = Xmldoc.DocumentElement;

        XmlNodeList parentNodeList = parent.ChildNodes;
		for (int n = 0; n < parentNodeList.Count; ++n)
		{
			switch (parentNodeList[n].Name)
			{
				case "목록순서":
                    {
                        XmlNodeList childNodeList = parentNodeList[n].ChildNodes;
                        XmlAttributeCollection attri = null;
                        string strAttri = string.Empty;
                        for (int i = 0; i < childNodeList.Count; ++i)
                        {
                            attri = childNodeList[i].Attributes;

                            strAttri = "no";
                            // Rows without a number are skipped entirely, so they enter neither
                            // the dictionary nor a type list.
                            if (attri[strAttri] == null || attri[strAttri].Value == string.Empty)
                                continue;

                            stAchieve achieve = new stAchieve();

                            strAttri = "no";
                            if (attri[strAttri] != null && attri[strAttri].Value != string.Empty)
                                achieve.iIndex = int.Parse(attri[strAttri].Value);

                            strAttri = "ID";
                            if (attri[strAttri] != null && attri[strAttri].Value != string.Empty)
                                achieve.strID = attri[strAttri].Value;

                            strAttri = "ID_pay";
                            if (attri[strAttri] != null && attri[strAttri].Value != string.Empty)
                                achieve.strID_pay = attri[strAttri].Value;

                            strAttri = "character";
                            // byte.Parse throws on text that is not a number from 0 to 255, which
                            // aborts the whole load; the lookups treat 255 as matching any
                            // character.
                            if (attri[strAttri] != null && attri[strAttri].Value != string.Empty)
                                achieve.btCharacter = byte.Parse(attri[strAttri].Value);

                            strAttri = "type";
                            // The type is parsed as a byte and cast, so it must fall in the range
                            // Init prepared or the append below fails.
                            if (attri[strAttri] != null && attri[strAttri].Value != string.Empty)
                                achieve.eType = (stAchieve.e_Type)byte.Parse(attri[strAttri].Value);

                            strAttri = "count";
                            if (attri[strAttri] != null && attri[strAttri].Value != string.Empty)
                                achieve.iCount = int.Parse(attri[strAttri].Value);

                            // On a repeated number the earlier row stays in the dictionary and the
                            // new one is only logged, yet both rows are appended to the type list.
                            if (!m_dicAchieve.ContainsKey(achieve.iIndex))
                            {
                                m_dicAchieve.Add(achieve.iIndex, achieve);
                            }
                            else
                            {
                                CDefine.DebugLog("Error sAchieve 중복키:" + achieve.iIndex);
                            }
                            m_dicSortTypeAchieve[achieve.eType].Add(achieve);
                        }
					}
					break;
                case "랭킹":
                    {
                        XmlNodeList childNodeList = parentNodeList[n].ChildNodes;
                        XmlAttributeCollection attri = null;
                        string strAttri = string.Empty;
                        for (int i = 0; i < childNodeList.Count; ++i)
                        {
                            // Ranking rows use the same attributes and rules as achievement rows,
                            // but their type must be 0 to 5.
                            attri = childNodeList[i].Attributes;

                            strAttri = "no";
                            if (attri[strAttri] == null || attri[strAttri].Value == string.Empty)
                                continue;

                            stRanking ranking = new stRanking();

                            strAttri = "no";
                            if (attri[strAttri] != null && attri[strAttri].Value != string.Empty)
                                ranking.iIndex = int.Parse(attri[strAttri].Value);

                            strAttri = "ID";
                            if (attri[strAttri] != null && attri[strAttri].Value != string.Empty)
                                ranking.strID = attri[strAttri].Value;

                            strAttri = "ID_pay";
                            if (attri[strAttri] != null && attri[strAttri].Value != string.Empty)
                                ranking.strID_pay = attri[strAttri].Value;

                            strAttri = "character";
                            if (attri[strAttri] != null && attri[strAttri].Value != string.Empty)
                                ranking.btCharacter = byte.Parse(attri[strAttri].Value);

                            strAttri = "type";
                            if (attri[strAttri] != null && attri[strAttri].Value != string.Empty)
                                ranking.eType = (stRanking.e_Type)byte.Parse(attri[strAttri].Value);

                            strAttri = "count";
                            if (attri[strAttri] != null && attri[strAttri].Value != string.Empty)
                                ranking.iCount = int.Parse(attri[strAttri].Value);

                            if (!m_dicRanking.ContainsKey(ranking.iIndex))
                            {
                                m_dicRanking.Add(ranking.iIndex, ranking);
                            }
                            else
                            {
                                CDefine.DebugLog("Error sAchieve 중복키:" + ranking.iIndex);
                            }
                            m_dicSortTypeRanking[ranking.eType].Add(ranking);
                        }
                    }
                    break;
            }
		}

		// The parsed nodes are discarded once their values are copied into the dictionaries.
		Xmldoc.RemoveAll();
		Xmldoc = null;
	}

	public override void Update()
	{
        // Runs on every controller update; RefreshAchieve itself limits the work to one entry per
        // second.
        RefreshAchieve();
    }

	public stAchieve GetAchieve(int iIndex)
	{
		// A missing index returns a newly constructed stAchieve rather than failing, so callers
		// must check its fields to tell a miss from a hit.
		if (m_dicAchieve.ContainsKey(iIndex))
			return m_dicAchieve[iIndex];

		return new stAchieve();
	}

	public stAchieve.e_Type ItemPartToAchieveType(e_ItemPart eItemPart)
	{
		// Any part other than the five equipment kinds falls back to weapon.
		switch(eItemPart)
		{
			case e_ItemPart.weapon:
				return stAchieve.e_Type.weapon;
			case e_ItemPart.armor:
				return stAchieve.e_Type.armor;
			case e_ItemPart.glove:
				return stAchieve.e_Type.glove;
			case e_ItemPart.shoes:
				return stAchieve.e_Type.shoes;
			case e_ItemPart.necklace:
				return stAchieve.e_Type.necklace;
		}

		return stAchieve.e_Type.weapon;
	}

	static Dictionary<string, int> ot;

    public string GetAchieveID(stAchieve.e_Type eType, byte btCharacter, int iCount)
    {
        // For character 3 all five equipment types are searched in the weapon list, so that
        // character's gear achievements must be filed under the weapon type.
        if (btCharacter == 3)
        {
            if (eType == stAchieve.e_Type.weapon || eType == stAchieve.e_Type.armor || eType == stAchieve.e_Type.glove || eType == stAchieve.e_Type.shoes || eType == stAchieve.e_Type.necklace)
                eType = stAchieve.e_Type.weapon;
        }

        // Returns the first match in table order: rows numbered 0 are skipped, the character must
        // be equal or 255, and the count must be equal, not merely reached. Example: weapon,
        // character 1, count 10 matches a row with character 255 and count 10, but not one with
        // count 9.
        if (m_dicSortTypeAchieve.ContainsKey(eType))
        {
            stAchieve achieve;
		    for (int n = 0; n < m_dicSortTypeAchieve[eType].Count; ++n)
            {
                achieve = m_dicSortTypeAchieve[eType][n];

                if (achieve.iIndex == 0) continue;
                if (achieve.btCharacter == 255 || achieve.btCharacter == btCharacter)
                {
                    if (achieve.iCount == iCount)
                        return achieve.strID;
                }
            }
        }
        // An empty string means no row matched, including when the type has no list.
        return string.Empty;
    }

    public string GetRankingID(stRanking.e_Type eType, byte btCharacter, int iCount)
    {
        // Uses the same first-match rule as GetAchieveID, without folding any types for character
        // 3.
        if (m_dicSortTypeRanking.ContainsKey(eType))
        {
            stRanking ranking;
            for (int n = 0; n < m_dicSortTypeRanking[eType].Count; ++n)
            {
                ranking = m_dicSortTypeRanking[eType][n];

                if (ranking.iIndex == 0) continue;
                if (ranking.btCharacter == 255 || ranking.btCharacter == btCharacter)
                {
                    if (ranking.iCount == iCount)
                        return ranking.strID;
                }
            }
        }
        return string.Empty;
    }

    #region 업적갱신

    public void RefreshAchieve()
    {
        // Returns unless the social user is authenticated, at least one entry is still unvisited
        // and the one-second wait has passed.
        if (!CSingleton<CClient>.Instance.IsSociallocalUserauthenticated()) return;
        if (m_dicAchieve.Count <= m_iRefreshCount) return;
        if (Time.time < m_fRefreshTime) return;
        m_fRefreshTime = Time.time + 1f;

        CUnitControl UnitControl = (CUnitControl)CSingleton<CClient>.Instance.Control(EControlID.CI_UNIT_CONTROL);
        int count = 0;
        // Skips the entries already visited, checks the next one, advances the cursor, then leaves
        // the loop. Example: with three achievements and m_iRefreshCount 1, the first key is
        // skipped, the second is checked and the cursor becomes 2, and the third waits for a later
        // call. This relies on the dictionary enumerating in the same order on each call, which
        // holds while it is not modified.
        foreach (int index in m_dicAchieve.Keys)
        {
            ++count;
            if (count <= m_iRefreshCount) continue;
            ++m_iRefreshCount;

            if (!m_dicAchieve.ContainsKey(index)) continue;
            stAchieve achieve = m_dicAchieve[index];
            switch (achieve.eType)
            {
                case stAchieve.e_Type.level:
                    {
                        // Level goals report once for each matching character whose experience
                        // converts to at least iCount levels; 255 matches every character.
                        foreach (CCharacter character in CSingleton<CClient>.Instance.pUser.pUserInfo.lstCharacter)
                        {
                            if (character == null) continue;
                            if (character.iCharacterIndex != achieve.btCharacter && achieve.btCharacter != 255) continue;
                            byte level = UnitControl.ExpToLevel(character.iExperience);
                            if (achieve.iCount <= level)
                            {
                                if (!string.IsNullOrEmpty(achieve.strID))
                                {
                                    CSingleton<CClient>.Instance.SocialReportProgress(achieve.strID, 100);
                                }
                            }
                        }
                    }
                    break;
                case stAchieve.e_Type.weapon:
                case stAchieve.e_Type.armor:
                case stAchieve.e_Type.glove:
                case stAchieve.e_Type.shoes:
                case stAchieve.e_Type.necklace:
                    {
                        foreach (CCharacter character in CSingleton<CClient>.Instance.pUser.pUserInfo.lstCharacter)
                        {
                            if (character == null) continue;
                            if (character.iCharacterIndex != achieve.btCharacter && achieve.btCharacter != 255) continue;
                            foreach (CCharacter.stItemUpgrade itemUpgrade in character.lstItemUpgrade)
                            {
                                // The last two digits of an upgrade entry's index give its
                                // equipment kind, 1 to 5 for weapon to necklace; for example index
                                // 1203 gives 3, so only glove achievements consider it, and they
                                // report when btUpgrade is at least iCount.
                                int type = itemUpgrade.iIndex % 100;
                                if ((type == 1 && achieve.eType == stAchieve.e_Type.weapon) ||
                                    (type == 2 && achieve.eType == stAchieve.e_Type.armor) ||
                                    (type == 3 && achieve.eType == stAchieve.e_Type.glove) ||
                                    (type == 4 && achieve.eType == stAchieve.e_Type.shoes) ||
                                    (type == 5 && achieve.eType == stAchieve.e_Type.necklace))
                                {
                                    if (achieve.iCount <= itemUpgrade.btUpgrade)
                                    {
                                        if (!string.IsNullOrEmpty(achieve.strID))
                                        {
                                            CSingleton<CClient>.Instance.SocialReportProgress(achieve.strID, 100);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                case stAchieve.e_Type.box:
                    {
                        // Box and monster goals compare iCount with the user's kill totals and
                        // ignore the achievement's character.
                        if (achieve.iCount <= CSingleton<CClient>.Instance.pUser.pUserInfo.iKillBoxCount)
                        {
                            if (!string.IsNullOrEmpty(achieve.strID))
                            {
                                CSingleton<CClient>.Instance.SocialReportProgress(achieve.strID, 100);
                            }
                        }
                    }
                    break;
                case stAchieve.e_Type.monster:
                    {
                        if (achieve.iCount <= CSingleton<CClient>.Instance.pUser.pUserInfo.iKillMonsterCount)
                        {
                            if (!string.IsNullOrEmpty(achieve.strID))
                            {
                                CSingleton<CClient>.Instance.SocialReportProgress(achieve.strID, 100);
                            }
                        }
                    }
                    break;
                case stAchieve.e_Type.noskill:
                    {
                        // For the three map-based goals iCount holds a map index that must equal
                        // one listed in the user's record; it is not a threshold.
                        foreach (int mapIndex in CSingleton<CClient>.Instance.pUser.pUserInfo.lstNoSkillMapIndex)
                        {
                            if (achieve.iCount == mapIndex)
                            {
                                if (!string.IsNullOrEmpty(achieve.strID))
                                {
                                    CSingleton<CClient>.Instance.SocialReportProgress(achieve.strID, 100);
                                }
                            }
                        }
                    }
                    break;
                case stAchieve.e_Type.nohit:
                    {
                        foreach (int mapIndex in CSingleton<CClient>.Instance.pUser.pUserInfo.lstNoHitMapIndex)
                        {
                            if (achieve.iCount == mapIndex)
                            {
                                if (!string.IsNullOrEmpty(achieve.strID))
                                {
                                    CSingleton<CClient>.Instance.SocialReportProgress(achieve.strID, 100);
                                }
                            }
                        }
                    }
                    break;
                case stAchieve.e_Type.nodotge:
                    {
                        foreach (int mapIndex in CSingleton<CClient>.Instance.pUser.pUserInfo.lstNoDotgeMapIndex)
                        {
                            if (achieve.iCount == mapIndex)
                            {
                                if (!string.IsNullOrEmpty(achieve.strID))
                                {
                                    CSingleton<CClient>.Instance.SocialReportProgress(achieve.strID, 100);
                                }
                            }
                        }
                    }
                    break;
            }

            // Leaves the loop after the first unvisited entry, so a full sweep takes one call per
            // achievement, about one second each.
            break;

        }
    }
    #endregion
}
