/*
 * Loads a list of forbidden words from an encrypted XML file in streaming assets into a
 * dictionary, lowercasing each entry, and then checks names against it. LoadFromFile is a Unity
 * coroutine that must finish, with bCompleteLoad turning true, before CheckForibbdenNames can find
 * anything, since the check reads only the dictionary that the load fills.
 */
namespace Table
{
    using System.Xml;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;
    using System.Collections;

    //========================================
    // class
    //========================================
    public class CTableForbiddenNames
    {
        //========================================
        // variable
        //========================================
        bool m_bCompleteLoad = false;                               // 정보를 다 불러왔는지 체크한다.
        /// <summary>
        /// Key and value are both the lowercased word, so a lookup match also hands back the word
        /// that was found.
        /// </summary>
        Dictionary<string, string> m_dtnrData = new Dictionary<string, string>();   // 금지어 저장

        //========================================
        // Get & Set
        //========================================
        public bool bCompleteLoad
        {
            // Set true only as the last step of LoadFromFile, so a later call to LoadFromFile
            // exits at once without reloading.
            get { return m_bCompleteLoad; }
        }

        public Dictionary<string, string> dtnrData
        {
            get { return m_dtnrData; }
        }

        //========================================
        // public
        //========================================
        /// <summary>
        /// 금지어 체크
        /// </summary>
        public int CheckForibbdenNames(string checkName, out string findForibbdenName)
        {
            // If the loops never run, for a name under two characters, this empty value is what
            // the caller gets; after a scan with no match, TryGetValue leaves it null.
            findForibbdenName = string.Empty;

            // Entries are lowercased at load, so lowercasing here makes the match
            // case-insensitive; trimming drops outer spaces only.
            string strName = checkName.Trim().ToLower();
            strName = strName.ToLower();

            string strCheck = string.Empty;
            // Tests every substring of two or more characters, so single-letter words are never
            // matched. For "abc": i=0 tests "ab" then "abc", i=1 tests "bc".
            for (int i = 0; i < strName.Length - 1; i++)
            {
                strCheck = strName[i].ToString();

                for (int j = i; j < strName.Length - 1; j++)
                {
                    strCheck += strName[j + 1];

                    if (m_dtnrData.TryGetValue(strCheck, out findForibbdenName) == true)
                    {
                        // Returns 2 on the first hit, shortest substring from the earliest start;
                        // 0 means no forbidden word was found.
                        return 2;
                    }
                }

                strCheck = string.Empty;
            }

            return 0;
        }

        //-------------------------------------------
        #region ◈◈ DATA LOAD (파일 읽기)
        //-------------------------------------------
        public IEnumerator LoadFromFile()
        {
            //---------------------------------------
            // if : 이미 불러온 정보라면 체크하지 않는다.
            //---------------------------------------
            if (m_bCompleteLoad == true)
                yield break;

            //---------------------------------------
            // variable
            //---------------------------------------
            m_dtnrData.Clear();

            //---------------------------------------
            // local variable
            //---------------------------------------
            string strFile = "ForbiddenNames.xml";

            XmlDocument Xmldoc = new XmlDocument();
            string strFilePath = ResourceSwitcher.STREAMING_ASSETS_PATH + "ForbiddenNames.lkt";
            // strFile becomes "ForbiddenNames", which goes into the decryption key below.
            strFile = Path.GetFileNameWithoutExtension(strFilePath);

            //---------------------------------------
            // 데이터 읽기
            //---------------------------------------
            Xmldoc = new XmlDocument();
            // A null resolver stops the XML loader from fetching any external resources the
            // document refers to.
            Xmldoc.XmlResolver = null;

            // On Android, streaming assets sit inside the package and can't be read as plain
            // files, so they are fetched through WWW instead.
            if (Application.platform == RuntimePlatform.Android)
            {
                using (WWW wwwUrl = new WWW(strFilePath))
                {
                    yield return wwwUrl;
                    // An error is only logged; decryption and parsing still run on whatever bytes
                    // came back.
                    if (wwwUrl.error != null)
                    {
                        CDefine.DebugLog("error : " + wwwUrl.error);
                    }

                    Stream decrytedStream = new MemoryStream(CEncryptor.DecryptByteToByte(wwwUrl.bytes, "DECRYPTION_KEY_PREFIX" + Path.GetFileName(strFile)));

                    Xmldoc.Load(decrytedStream);
                }
            }
            else
            {
                Stream decrytedStream = new MemoryStream(CEncryptor.DecryptFileToByte(strFilePath, "DECRYPTION_KEY_PREFIX" + Path.GetFileName(strFile)));

                Xmldoc.Load(decrytedStream);
            }

            //---------------------------------------
            // Root
            //---------------------------------------
            XmlElement root_element = Xmldoc.DocumentElement;
            XmlNodeList secondList = root_element.ChildNodes;

            // Entries are read only from the first child of the root, and each entry holds its
            // word in a "teamName" attribute.
            XmlNodeList dataProbList = secondList[0].ChildNodes;
            XmlAttributeCollection attrs = null;

            for (int i = 0; i < dataProbList.Count; ++i)
            {
                //---------------------------------------
                // 금지어에 있는 것을 죄다 소문자로 바꾼다.
                //---------------------------------------
                attrs = dataProbList[i].Attributes;
                string strFilter = attrs["teamName"].Value;
                strFilter = strFilter.ToLower();

                // Duplicate words, including ones that differ only by case, are stored once.
                if (m_dtnrData.ContainsKey(strFilter) == false)
                {
                    m_dtnrData.Add(strFilter, strFilter);
                }
            }

            //---------------------------------------
            // variable
            //---------------------------------------
            m_bCompleteLoad = true;
        }
        #endregion
    }
}
