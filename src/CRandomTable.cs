/*
 * Serves random numbers from a fixed list of integers loaded from an encrypted XML file, indexed
 * by a movable seed plus a caller-chosen selector. Init is a coroutine that must finish before any
 * draw, since draws index the list directly. It reads the file through WWW on Android and from
 * disk elsewhere, then decrypts it and fills the list. Update reseeds every ten seconds or so,
 * which shifts every selector to another entry, and SetRandomSeed restores a known seed so the
 * same draws repeat.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Xml;
using UnityEngine;

public class CRandomTable
{
    List<int> m_lstRandom = new List<int>();
    int       m_iRandomSeed;
    float     m_fUpdateTime;

    /// <summary>
    /// Makes Init load only once; later calls end immediately.
    /// </summary>
    bool      m_bCompleteLoad = false;

    // Selectors of the stage script's random draws, apart from the ones the code passes as numbers.
    public static class eTableIndex
    {
        public const int other_time_lose_check = 61;
        public const int other_time_lose_check_add_1 = 62;
        public const int other_time_lose_check_add_2 = 70;
        public const int other_time_lose_check_add_3 = 90;
        public const int other_time_lose_check_add_4 = 110;
    }

    public CRandomTable()
    {
    }

    public IEnumerator Init()
    {
        if( m_bCompleteLoad == true )
            yield break;

        string strFilePath = ResourceSwitcher.STREAMING_ASSETS_PATH + "randomTable.lkt";
        string strFile = Path.GetFileNameWithoutExtension(strFilePath);


        XmlDocument Xmldoc = new XmlDocument();

        if(Application.platform == RuntimePlatform.Android)
        {
            using (WWW wwwUrl = new WWW(strFilePath))
            {
                yield return wwwUrl;

                if (wwwUrl.error != null)
                    CDefine.DebugLog("error : " + wwwUrl.error.ToString());


                Stream stream = new MemoryStream(CEncryptor.DecryptByteToByte(wwwUrl.bytes, "ENCRYPTION_KEY_PLACEHOLDER" + Path.GetFileName(strFile)));
                Xmldoc.Load(stream);
            }
        }
        else
        {
            Stream stream = new MemoryStream(CEncryptor.DecryptFileToByte(strFilePath, "ENCRYPTION_KEY_PLACEHOLDER" + Path.GetFileName(strFile)));
            Xmldoc.Load(stream);
        }
     
        LoadRandomTable( Xmldoc );

        m_bCompleteLoad = true;
    }

    public void Update()
    {
        if( m_fUpdateTime + 10.0f < Time.time )
        {
            m_fUpdateTime = Time.time;

            CreateSeed();
        }
    }

    void LoadRandomTable( XmlDocument Xmldoc )
    {
        XmlElement elemRoot = Xmldoc.DocumentElement;
        XmlNodeList nodeList = elemRoot.ChildNodes;

        for( int n = 0; n < nodeList.Count; n++ )
        {
            XmlAttributeCollection attrCol = nodeList[n].Attributes;

            // Reads only the first attribute of each child of the root, parses it as an int and
            // appends it in document order.
            m_lstRandom.Add( int.Parse(attrCol[0].Value) );
        }

        Xmldoc.RemoveAll();
        Xmldoc = null;
    }

    public int GetRandom(int iSelect, int iMin, int iMax)
    {
        if( iMin == iMax )
            return iMin;

        int iRandom = 0;

        // The index is seed plus selector. Past the end it wraps as (Count - seed + selector) %
        // Count, so Count 100, seed 80 and selector 30 give 50.
        if ((m_iRandomSeed + iSelect) < m_lstRandom.Count)
        {
            iRandom = m_lstRandom[m_iRandomSeed + iSelect];
        }
        else
        {
            iRandom = m_lstRandom[((m_lstRandom.Count - m_iRandomSeed) + iSelect) % m_lstRandom.Count];
        }

        // Keeps non-negative entries inside [iMin, iMax): entry 437 with range 10..20 gives 437 %
        // 10 = 7 and returns 17.
        iRandom = ((iRandom) % (iMax - iMin));

        return (iRandom + iMin);
    }

    // A percentage roll in [0, 100).
    public int GetRandom(int iSelect)
    {
        return GetRandom(iSelect, 0, 100);
    }

    public int GetRandomNoneRepeat(int iMin, int iMax)
    {
        if (iMin == iMax)
            return iMin;

        string sValue = Time.deltaTime.ToString();

        // This draw uses the text of deltaTime after its first two characters instead of the
        // table, so "0.0167" becomes 167.
        int iRandom = int.Parse(sValue.Substring(2, sValue.Length-2));

        return iMin + (iRandom % (iMax - iMin));
    }

    public float GetRandom(int iSelect, float fMin, float fMax)
    {
        if( fMin == fMax )
            return fMin;

        float fRandom = 0f;

        if ((m_iRandomSeed + iSelect) < m_lstRandom.Count)
        {
            fRandom = m_lstRandom[m_iRandomSeed + iSelect];
        }
        else
        {
            fRandom = m_lstRandom[((m_lstRandom.Count - m_iRandomSeed) + iSelect) % m_lstRandom.Count];
        }

        // Entries are scaled by 0.01 first, so entry 437 with range 1..3 gives 4.37 % 2 = 0.37.
        // That value is rounded to two decimals through text and returned as 1.37.
        fRandom *= 0.01f;
        fRandom = (fRandom % (fMax - fMin));

        return float.Parse((fRandom + fMin).ToString("N2"));
    }

    public int CreateSeed()
    {
        string sValue = Time.deltaTime.ToString();

        int iRandom = 0;
        // Longer deltaTime text adds its trailing digits to a random offset. The sum is reduced
        // modulo the list size, and an empty list sets the seed to 0.
        if( sValue.Length > 5 )
            iRandom = int.Parse(sValue.Substring(2, sValue.Length - 2)) + CDefine.randSeed.Next(0, m_lstRandom.Count);
        else
        {
            iRandom = CDefine.randSeed.Next(0, m_lstRandom.Count);
        }

        if( m_lstRandom.Count == 0 )
            return m_iRandomSeed = 0;

        return m_iRandomSeed = (0 + iRandom) % m_lstRandom.Count;
    }

    public int GetRandomSeed()
    {
        return m_iRandomSeed;
    }

    public void SetRandomSeed(int iValue)
    {
        m_iRandomSeed = iValue;
    }
}
