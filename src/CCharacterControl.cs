/*
 * Loads the encrypted player table from streaming assets, decrypts it to XML and builds a
 * dictionary of character records keyed by each character's index. It then answers lookups by
 * index, by shop index and by shop-skin code. LoadFromFile is a coroutine: it marks the attempt on
 * the base class, reads the bytes (through WWW on Android, from disk elsewhere), parses them with
 * LoadPlayerTable and only then marks completion. LoadPlayerTable makes two passes over the root's
 * children, first creating one record per "character" row and then attaching per-level status rows
 * from the cha_00 to cha_05 tables to the matching records. The getters read the dictionary filled
 * by that load, so calls made before it finishes see an empty table.
 */
using System.IO;
using System.Xml;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CCharacterControl : CControl
{
    /// <summary>
    /// Filled by LoadPlayerTable and only read afterwards. Keys are the "index" attribute of each
    /// character row, and a second row with the same index makes Dictionary.Add throw, which ends
    /// the rest of the load.
    /// </summary>
    private Dictionary<int, stCharacterInfo> m_dicCharacterInfo = new Dictionary<int, stCharacterInfo>();

    //생성자
    public CCharacterControl(EControlID eControlID, float fUpdateTime)
                           : base(eControlID, fUpdateTime)
    {
        
    }

    //파괴자
    public override void OnDestroy()
    {
        
    }

    //초기화
    public override void Init()
    {
        
    }

    //자원 파일에서 읽기
    public override IEnumerator LoadFromFile()
    {
        // A call after a finished load ends at once, so the table is never parsed twice and the
        // same keys are never added again.
        if (this.GetLoadFromFileComplete() == true)
        {
            yield break;
        }

        // Marked before any I/O. The base class reports the attempt to the client only the first
        // time it is set, so running this coroutine again does not count the attempt twice.
        this.TryLoadFromFile();

        string strFilePath = ResourceSwitcher.STREAMING_ASSETS_PATH + "demong_player_table.lkt";
        // strFile is the bare name "demong_player_table", which also becomes the suffix of the
        // decryption key below, so renaming the asset changes the key.
        string strFile     = Path.GetFileNameWithoutExtension(strFilePath);

        XmlDocument Xmldoc = new XmlDocument();
        // With no resolver, DTDs and external entities referenced by the decrypted XML are not
        // fetched.
        Xmldoc.XmlResolver = null;

        if (Application.platform == RuntimePlatform.Android)
        {
            using (WWW wwwUrl = new WWW(strFilePath))
            {
                // Suspends the coroutine until the request finishes.
                yield return wwwUrl;
                if (wwwUrl.error != null)
                {
                    // The error is only logged, and the method carries on to decrypt whatever
                    // bytes the request returned.
                    CDefine.DebugLog("error : " + wwwUrl.error.ToString());
                }

                // Both branches build the same key, a fixed prefix plus the file name without
                // extension, so they must stay in step with each other and with how the asset was
                // encrypted.
                Stream stream = new MemoryStream(CEncryptor.DecryptByteToByte(wwwUrl.bytes, "<RESOURCE_PASSWORD>" + Path.GetFileName(strFile)));
                Xmldoc.Load(stream);
            }
        }
        else
        {
            Stream stream = new MemoryStream(CEncryptor.DecryptFileToByte(strFilePath, "<RESOURCE_PASSWORD>" + Path.GetFileName(strFile)));
            Xmldoc.Load(stream);
        }

        // Parsing runs before completion is marked. If it throws on a bad number or a duplicate
        // index, LoadFromFileComplete is never reached and GetLoadFromFileComplete stays false.
        this.LoadPlayerTable(Xmldoc);
        
        this.LoadFromFileComplete();
    }

    /// <summary>
    /// Copies the decrypted document into m_dicCharacterInfo. Children of the root element are
    /// tables matched by element name, and unknown names are ignored. Numbers go through int.Parse,
    /// byte.Parse and float.Parse, so a non-numeric value, or a byte field above 255, throws and
    /// stops the whole load. Float fields use the invariant culture, so a decimal point parses the
    /// same way under every device locale.
    /// </summary>
    private void LoadPlayerTable(XmlDocument Xmldoc)
    {
        XmlElement xmlNode       = Xmldoc.DocumentElement;
        XmlNodeList xmlChildNode = xmlNode.ChildNodes;

        string strAttributeName  = string.Empty;

        int iTotalcount          = xmlChildNode.Count;

        // First pass handles only "character" tables, so every record exists before status rows
        // are attached in the second pass, whatever order the tables have in the file.
        for (int iTableCount = 0; iTableCount < iTotalcount; iTableCount++)
        {
            switch (xmlChildNode[iTableCount].Name)
            {
                case "character":
                {
                    XmlNodeList xmlCharacterNode   = xmlChildNode[iTableCount].ChildNodes;
                    XmlAttributeCollection attrCharacter = null;

                    for (int iCharacterCount = 0; iCharacterCount < xmlCharacterNode.Count; iCharacterCount++)
                    {
                        attrCharacter = xmlCharacterNode[iCharacterCount].Attributes;
                        strAttributeName = "index";
                        // Rows without a non-empty index are skipped entirely, because the index
                        // is the dictionary key.
                        if (attrCharacter[strAttributeName] == null ||
                            attrCharacter[strAttributeName].Value == string.Empty)
                        {
                            continue;
                        }

                        // All lists and the status dictionary are created up front, so consumers
                        // get empty collections rather than null when a row lists no models,
                        // skins, skills or textures.
                        stCharacterInfo pCharInfo = new stCharacterInfo();
                        pCharInfo.lstSkillActive  = new List<int>();
                        pCharInfo.lstSkillPassive = new List<int>();
                        pCharInfo.lstStatueTexture = new List<string>();
                        pCharInfo.dicStatus = new Dictionary<byte, stStatus>();
                        pCharInfo.lstModel = new List<string>();
                        pCharInfo.lstShopSkin = new List<int>();
                        pCharInfo.lstSkinCode = new List<int>();
                        
                        strAttributeName = "index";
                        // Every single-value attribute follows the same rule: if it is missing or
                        // empty, the field keeps its default; if it is present but malformed, the
                        // parse throws.
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pCharInfo.iIndex = int.Parse(attrCharacter[strAttributeName].Value);
                        }

                        strAttributeName = "name";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pCharInfo.strName = attrCharacter[strAttributeName].Value;
                        }

                        strAttributeName = "타입";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            // The byte is cast to the enum with no range check, so a number with
                            // no named member still becomes an enum value.
                            pCharInfo.eAttackType = (stCardInfo.e_AttackType)byte.Parse(attrCharacter[strAttributeName].Value);
                        }

                        strAttributeName = "공격판정시작";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pCharInfo.fAttackStartDecisionTime = float.Parse(attrCharacter[strAttributeName].Value, CultureInfo.InvariantCulture);
                        }

                        strAttributeName = "공격판정끝";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pCharInfo.fAttackEndDecisionTime = float.Parse(attrCharacter[strAttributeName].Value, CultureInfo.InvariantCulture);
                        }

                        strAttributeName = "name_code";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pCharInfo.iCodeName = int.Parse(attrCharacter[strAttributeName].Value);
                        }

                        strAttributeName = "shadowScale";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pCharInfo.fShadowScale = float.Parse(attrCharacter[strAttributeName].Value, CultureInfo.InvariantCulture);
                        }

                        strAttributeName = "condition";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pCharInfo.iCondition = int.Parse(attrCharacter[strAttributeName].Value);
                        }

                        strAttributeName = "event";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            // Only the value 1 sets the flag. 0 or any other byte value gives
                            // false.
                            pCharInfo.bEvent = byte.Parse(attrCharacter[strAttributeName].Value) == 1 ? true : false;
                        }

                        strAttributeName = "message";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pCharInfo.iMessageCode = int.Parse(attrCharacter[strAttributeName].Value);
                        }

                        strAttributeName = "gettype";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pCharInfo.eGetType = (stCardInfo.e_GetType)byte.Parse(attrCharacter[strAttributeName].Value);
                        }

                        strAttributeName = "shopIndex";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pCharInfo.iShopIndex = int.Parse(attrCharacter[strAttributeName].Value);
                        }

                        strAttributeName = "buy_code";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pCharInfo.iBuyCode = int.Parse(attrCharacter[strAttributeName].Value);
                        }

                        strAttributeName = "difficulty";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pCharInfo.btDifficulty = byte.Parse(attrCharacter[strAttributeName].Value);
                        }

                        strAttributeName = "statue";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pCharInfo.bStatue = byte.Parse(attrCharacter[strAttributeName].Value) == 1 ? true : false;
                        }

                        strAttributeName = "chargecount";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pCharInfo.btChargeMax = byte.Parse(attrCharacter[strAttributeName].Value);
                        }

                        strAttributeName = "chargecool";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pCharInfo.fChargeCoolTime = float.Parse(attrCharacter[strAttributeName].Value, CultureInfo.InvariantCulture);
                        }

                        strAttributeName = "missile";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pCharInfo.iMissileIndex = int.Parse(attrCharacter[strAttributeName].Value);
                        }

                        // Numbered attributes are read as a run starting at strModel1, and the run
                        // stops at the first missing or empty one. With strModel1 and strModel3
                        // but no strModel2, only strModel1 is kept.
                        byte btCount = 1;
                        strAttributeName = "strModel" + btCount;
                        while (attrCharacter[strAttributeName] != null &&
                               attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pCharInfo.lstModel.Add(attrCharacter[strAttributeName].Value);

                            strAttributeName = "strModel" + ++btCount;
                        }

                        // Slot 0 of lstShopSkin and lstSkinCode is a fixed 0 for the default skin,
                        // and the file numbering begins at 2, so the list position equals the skin
                        // number minus one. Example: shopSkin2=501 and shopSkin3=502 give [0, 501,
                        // 502].
                        pCharInfo.lstShopSkin.Add(0);
                        btCount = 2;
                        strAttributeName = "shopSkin" + btCount;
                        while (attrCharacter[strAttributeName] != null &&
                               attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pCharInfo.lstShopSkin.Add(int.Parse(attrCharacter[strAttributeName].Value));

                            strAttributeName = "shopSkin" + ++btCount;
                        }

                        pCharInfo.lstSkinCode.Add(0);
                        btCount = 2;
                        strAttributeName = "skinCode" + btCount;
                        while (attrCharacter[strAttributeName] != null &&
                               attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pCharInfo.lstSkinCode.Add(int.Parse(attrCharacter[strAttributeName].Value));

                            strAttributeName = "skinCode" + ++btCount;
                        }

                        btCount = 1;
                        strAttributeName = "SkillActive" + btCount;
                        while (attrCharacter[strAttributeName] != null &&
                               attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pCharInfo.lstSkillActive.Add(int.Parse(attrCharacter[strAttributeName].Value));

                            strAttributeName = "SkillActive" + ++btCount;
                        }

                        btCount = 1;
                        strAttributeName = "SkillPassive" + btCount;
                        while (attrCharacter[strAttributeName] != null &&
                               attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pCharInfo.lstSkillPassive.Add(int.Parse(attrCharacter[strAttributeName].Value));

                            strAttributeName = "SkillPassive" + ++btCount;
                        }

                        btCount = 1;
                        strAttributeName = "texture_statue_" + btCount;
                        while (attrCharacter[strAttributeName] != null &&
                               attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pCharInfo.lstStatueTexture.Add(attrCharacter[strAttributeName].Value);

                            strAttributeName = "texture_statue_" + ++btCount;
                        }

                        // Add throws on a repeated index rather than overwriting the earlier
                        // record.
                        m_dicCharacterInfo.Add(pCharInfo.iIndex, pCharInfo);
                    }
                    break;
                }
            }
        }

        // Second pass handles the status tables cha_00 to cha_05, where each row is one level of
        // one character. Other table names, including other cha_ numbers, are ignored.
        for (int iTableCount = 0; iTableCount < iTotalcount; iTableCount++)
        {
            switch (xmlChildNode[iTableCount].Name)
            {
                case "cha_00":
                case "cha_01":
                case "cha_02":
                case "cha_03":
                case "cha_04":
                case "cha_05":
                {
                    XmlNodeList xmlCharacterNode   = xmlChildNode[iTableCount].ChildNodes;
                    XmlAttributeCollection attrCharacter = null;

                    for (int iCharacterCount = 0; iCharacterCount < xmlCharacterNode.Count; iCharacterCount++)
                    {
                        attrCharacter = xmlCharacterNode[iCharacterCount].Attributes;
                        strAttributeName = "Character";
                        // A row without a Character value is skipped, because that value picks the
                        // record the row is attached to.
                        if (attrCharacter[strAttributeName] == null ||
                            attrCharacter[strAttributeName].Value == string.Empty)
                        {
                            continue;
                        }

                        stStatus pStatus = new stStatus();
                        
                        strAttributeName = "Character";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pStatus.iIndex = int.Parse(attrCharacter[strAttributeName].Value);
                        }

                        strAttributeName = "Level";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            // Level is the key in dicStatus and defaults to 0 when missing. Two
                            // rows for the same character and level make the Add below throw.
                            pStatus.btLevel = byte.Parse(attrCharacter[strAttributeName].Value);
                        }

                        strAttributeName = "체력";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pStatus.fBaseHP = float.Parse(attrCharacter[strAttributeName].Value, CultureInfo.InvariantCulture);
                        }

                        strAttributeName = "공격력";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pStatus.fBaseAttack = float.Parse(attrCharacter[strAttributeName].Value, CultureInfo.InvariantCulture);
                        }

                        strAttributeName = "방어력";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pStatus.fBaseDeffence = float.Parse(attrCharacter[strAttributeName].Value, CultureInfo.InvariantCulture);
                        }

                        strAttributeName = "공격속도";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pStatus.fAttackSpeed = float.Parse(attrCharacter[strAttributeName].Value, CultureInfo.InvariantCulture);
                        }

                        strAttributeName = "이동속도";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pStatus.fMoveSpeed = float.Parse(attrCharacter[strAttributeName].Value, CultureInfo.InvariantCulture);
                        }

                        strAttributeName = "치명타율";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pStatus.fCritical = float.Parse(attrCharacter[strAttributeName].Value, CultureInfo.InvariantCulture);
                        }

                        strAttributeName = "피하기거리";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pStatus.fAvoidDistance = float.Parse(attrCharacter[strAttributeName].Value, CultureInfo.InvariantCulture);
                        }

                        strAttributeName = "피하기쿨타임";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pStatus.fAvoidCoolTime = float.Parse(attrCharacter[strAttributeName].Value, CultureInfo.InvariantCulture);
                        }

                        strAttributeName = "탐색범위";
                        if (attrCharacter[strAttributeName] != null &&
                            attrCharacter[strAttributeName].Value != string.Empty)
                        {
                            pStatus.fSearchRange = float.Parse(attrCharacter[strAttributeName].Value, CultureInfo.InvariantCulture);
                        }

                        // Status rows whose index has no character row are dropped without notice.
                        if (m_dicCharacterInfo.ContainsKey(pStatus.iIndex) == true)
                        {
                            // The status dictionary object is shared with the stored record, so
                            // adding through it updates the entry in m_dicCharacterInfo.
                            m_dicCharacterInfo[pStatus.iIndex].dicStatus.Add(pStatus.btLevel, pStatus);
                        }
                    }
                    break;
                }
            }
        }

        // Clears the parsed nodes once every value has been copied into the dictionary.
        Xmldoc.RemoveAll();
        Xmldoc = null;
    }

    //업데이트
    public override void Update()
    {
        
    }

    //캐릭터 개수 얻기
    public int GetCharacterCount()
    {
        // Counts only rows that had a non-empty index, and is 0 until LoadFromFile has finished
        // parsing.
        return m_dicCharacterInfo.Count;
    }

    //캐릭터 정보 얻기
    public stCharacterInfo GetCharacterInfo(int iIndex)
    {
        if (m_dicCharacterInfo.ContainsKey(iIndex) == true)
        {
            return m_dicCharacterInfo[iIndex];
        }

        // An unknown index returns a newly made default value instead of null, so callers cannot
        // use null to detect a missing character.
        return new stCharacterInfo();
    }

    //캐릭터 정보 상점 인덱스를 이용하여 얻기
    public stCharacterInfo GetCharacterInfoByShopCharacter(int iShopIndex)
    {
        // Linear scan in dictionary enumeration order, where the first record whose iShopIndex
        // matches wins; a miss returns a default value, as GetCharacterInfo does. With iShopIndex
        // 0, any row that had no shopIndex attribute matches, because its field stayed at 0.
        foreach (int iKeys in m_dicCharacterInfo.Keys)
        {
            if (m_dicCharacterInfo.ContainsKey(iKeys) == true)
            {
                stCharacterInfo sCharacterInfo = m_dicCharacterInfo[iKeys];
                if (sCharacterInfo.iShopIndex == iShopIndex)
                {
                    return m_dicCharacterInfo[iKeys];
                }
            }
        }

        return new stCharacterInfo();
    }

    //캐릭터 인덱스와 스킨인덱스를 상점 인덱스를 이용하여 얻기
    public void GetCharacterIndexAndSkinIndexByShopCharacter(int iShopIndex, ref int iCharacterIndex, ref byte btSkin)
    {
        // Searches every character's lstShopSkin for the code and, on a match, writes out the
        // character index and the list position as the skin number. The break leaves only the
        // inner loop, so when several characters hold the code, the one enumerated last is what
        // the caller gets. If nothing matches, both ref arguments keep what the caller passed in.
        // Because slot 0 is 0 for every character, a code of 0 matches each of them.
        foreach (int iKeys in m_dicCharacterInfo.Keys)
        {
            if (m_dicCharacterInfo.ContainsKey(iKeys) == true)
            {
                for (int iPlayerSkin = 0; iPlayerSkin < m_dicCharacterInfo[iKeys].lstShopSkin.Count; iPlayerSkin++ )
                {
                    if (iShopIndex == m_dicCharacterInfo[iKeys].lstShopSkin[iPlayerSkin])
                    {
                        iCharacterIndex = iKeys;
                        // Example: with lstShopSkin [0, 501, 502], code 502 is found at position
                        // 2, so btSkin becomes 2.
                        btSkin = (byte)iPlayerSkin;
                        break;
                    }
                }
            }
        }
    }

    //캐릭터 정보 얻기
    public void FillCard(byte btServerNo, stCharacterInfo sCharacterInfo, CPlayerInfo pPlayerInfo)
    {
        // Writes a new GUID into the player's lGUID by reference, using the server number, then
        // assigns the given character record to the player.
        CDefine.CreateGUID(ref pPlayerInfo.lGUID, btServerNo);
        pPlayerInfo.sCharacterInfo = sCharacterInfo;
    }

    //////////////////////////////////////////////////////////////////////////
    //          구매 형식 열거자                                            //
    //////////////////////////////////////////////////////////////////////////
    private enum GETTYPE : int
    {
        /// <summary>
        /// NONE is pinned at 0, and PRICE and GOLD take 1 and 2 by position, so reordering them
        /// changes their values.
        /// </summary>
        NONE = 0,

        PRICE,              //가격 구매 ( 보석 or 인기상품 )

        GOLD,               //금 구매
    }
}
