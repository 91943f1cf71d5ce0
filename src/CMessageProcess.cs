/*
 * Reveals a message one character per UpdateMessage call, spread over a pool of label segments
 * cloned from a template label under a text parent. Each segment records its line, length and
 * measured width. A segment's text is the slice of the message after the lengths of the segments
 * before it in the list, and its x offset is the width of earlier segments on its line, so list
 * order must follow text order. Inline codes are removed as they are reached, lines break past
 * MAX_LINE_WIDTH, and past MAX_LINE_COUNT the text pages on a touch.
 */
using UnityEngine;
using System.Collections.Generic;

public class CMessageProcess
{
    /// <summary>
    /// One segment of the message: iLength characters shown in pUILabel, their measured width
    /// fWidth, the line btLine, and bUse marking it as taken from the pool.
    /// </summary>
    public class CMessageText
    {
        public UILabel pUILabel;
        public int iLength = 0;
        public float fWidth = 0;
        public bool bUse = false;
		public byte btLine = 0;
        public CMessageText()
        {
        }
        /// <summary>
        /// Returns the segment to the pool as a visible, white, empty, unused entry with zero
        /// length and width, so GetEmptyMessageText can hand it out again.
        /// </summary>
        public void Reset()
        {
            if(pUILabel!=null)
            {
                pUILabel.gameObject.SetActive(true);
                pUILabel.color  = Color.white;
                pUILabel.text   = string.Empty;
				pUILabel.lineWidth = 0;
            }

            iLength = 0;
            fWidth  = 0;
            bUse    = false;
			btLine  = 0;
        }
    }
    public string strPrefabName = string.Empty;
    public Vector3 v3UIPosition = Vector3.zero;
    private string m_strText = string.Empty;
    public CUnit pUnit = null;

    /// <summary>
    /// A line breaks once the summed width of its segments exceeds MAX_LINE_WIDTH;
    /// VERTICAL_INTERVAL is the y step per line and MAX_LINE_COUNT the line from which paging
    /// starts; SetFontInterval sets all three.
    /// </summary>
    public float MAX_LINE_WIDTH     = 300f;
    public float VERTICAL_INTERVAL  = 15f;
    public byte MAX_LINE_COUNT  = 4;
    private byte m_btProgresLine = 0;

    /// <summary>
    /// Index of the next character of m_strText to reveal, which is also the number of characters
    /// already shown.
    /// </summary>
    private int m_iTextCount = 0;

    // 홈문 보정 옵션
    public bool BACK_SPRITE_AUTO_SCALE_HEIGHT = false; 
    private UISprite m_uiSprite = null;
    private Vector3 m_v3BackSpritePosition = Vector3.zero;
    private Vector3 m_v3BackSpriteScale = Vector3.zero; 


    private List<CMessageText> m_lstMessageText = new List<CMessageText>();
    private CMessageText m_pMessageText = null;

    private UILabel m_uiLabel           = null;
    private Transform m_textParent      = null; 

    /// <summary>
    /// When non-zero, a line whose width reaches this value stops the reveal with a ".." segment.
    /// </summary>
    private float m_fMaxWidth = 0f;

    public float fEndTime = 0f;

    private CPeriodUpdate m_pPeriodUpdate = new CPeriodUpdate(0);

    public CMessageProcess()
    {
    }

    /// <summary>
    /// Empties and then drops the list, so no other method that walks it can run on this instance
    /// afterwards.
    /// </summary>
    public void OnDestroy()
    {
        for(int i=0;i<m_lstMessageText.Count;i++)
        {
            m_lstMessageText[i] = null;
        }
        m_lstMessageText.Clear();
        m_lstMessageText = null;

        m_pPeriodUpdate = null;
    }

    /// <summary>
    /// Prepares for a new message: text, line and position go back to zero and every pooled segment
    /// is reset.
    /// </summary>
    public void ClearMessage()
    {
        m_strText = string.Empty;
        m_btProgresLine = 0;
        m_iTextCount = 0;
        ResetMessageText();
    }

    /// <summary>
    /// Reveals one character and returns true; returns false when the text is done, a page waits
    /// for a touch, the max width blocks, or a code used up the rest of the text. m_pMessageText
    /// must already hold a segment, for example from GetEmptyMessageText.
    /// </summary>
    public bool UpdateMessage()
    {
        if(m_strText==null) return false;
        if(m_strText.Length <= m_iTextCount) return false;
        if(m_pMessageText.pUILabel == null) return false;

        bool bNextLine      = false;

        if(MAX_LINE_WIDTH < GetProgresLineWidth())
        {
			if(MAX_LINE_COUNT <= m_btProgresLine && (m_btProgresLine % 2) == 0)
            {
                if( CSingleton<CInput>.Instance.eventTouch == true)
                {
                    m_btProgresLine++; // 책을 넘기자.
                    NextPage();
                    m_pMessageText = GetEmptyMessageText(m_pMessageText);
                }

                return false;
            }

            m_btProgresLine++;

            COptionControl pOption = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
            // For Japanese a hyphen is inserted at the break point when the previous character is
            // not a space or newline, so it becomes the first character of the next line.
            if(pOption.eLang==COptionControl.E_LANG.LANG_JAP)
            {
                if(m_strText[m_iTextCount-1] != ' ' && m_strText[m_iTextCount-1] != '\n')
                {
                    m_strText = m_strText.Insert(m_iTextCount, "-");
                }
            }
            
            // A space at the break point is removed so the new line does not start with it.
            if(m_strText[m_iTextCount] == ' ') m_strText = m_strText.Remove(m_iTextCount, 1);

            // A newly created segment takes the previous segment's color.
            m_pMessageText = GetEmptyMessageText(m_pMessageText);

            bNextLine = true;

			BackSpriteAutoScale();
        }

        if(m_strText.Length == 0) return false;

        // Leading spaces are stripped only before the very first character, never right after a
        // break.
        while(bNextLine==false && m_iTextCount==0 && m_strText.Length > m_iTextCount && m_strText[m_iTextCount] == ' ')
        {
            m_strText = m_strText.Remove(m_iTextCount, 1);
        }
        if(m_strText.Length <= m_iTextCount) return false;

        if(m_fMaxWidth != 0 && m_fMaxWidth <= GetProgresLineWidth())
        {
            // Skipped when the next character is '.' or '다', and skipped once the current segment
            // is the empty ".." one, so repeated calls add just one ellipsis; that segment's width
            // stays 0, so the line stays blocked.
            if(m_strText[m_iTextCount]!='.' && m_strText[m_iTextCount]!='다' && !(m_pMessageText.iLength == 0 && m_pMessageText.pUILabel.text == ".."))
            {
                m_pMessageText = GetEmptyMessageText();
                m_pMessageText.btLine = m_btProgresLine;

                CDefine.v3Temp = m_uiLabel.transform.localPosition;
                CDefine.v3Temp.x += GetNextLineWidth(m_pMessageText);
                CDefine.v3Temp.y -= VERTICAL_INTERVAL * (m_pMessageText.btLine-1);
                m_pMessageText.pUILabel.transform.localPosition = CDefine.v3Temp;

                m_pMessageText.pUILabel.text = "..";
            }  
             
            return false;
        }

        // A "#x" code removes both characters; a fresh segment starts here unless a break just
        // supplied one, so the color or scale applies from this character on. 'o' restores the
        // template color, 'd' scales to (2,2,2), 'l' back to 1; other letters are only removed.
        if(m_strText[m_iTextCount] == '#')
        {
            m_strText = m_strText.Remove(m_iTextCount, 1);

            if(bNextLine==false)
            {
                m_pMessageText = GetEmptyMessageText();
            }

            switch(m_strText[m_iTextCount])
            {
                case 'k' : m_pMessageText.pUILabel.color = Color.black; break;
                case 'b' : m_pMessageText.pUILabel.color = Color.blue; break;
                case 'c' : m_pMessageText.pUILabel.color = Color.cyan; break;
                case 'g' : m_pMessageText.pUILabel.color = Color.gray; break;
                case 'e' : m_pMessageText.pUILabel.color = Color.green; break;
                case 'm' : m_pMessageText.pUILabel.color = Color.magenta; break;
                case 'r' : m_pMessageText.pUILabel.color = Color.red; break;
                case 'w' : m_pMessageText.pUILabel.color = Color.white; break;
                case 'y' : m_pMessageText.pUILabel.color = Color.yellow; break;
                case 'u' : m_pMessageText.pUILabel.color = new Color(1f, 0x46/(float)0xFF, 0x46/(float)0xFF); break;
                case 'o' : m_pMessageText.pUILabel.color = m_uiLabel.color; break;
                
                case 'd' : m_pMessageText.pUILabel.transform.localScale = Vector3.one + Vector3.one;  break;
                case 'l' : m_pMessageText.pUILabel.transform.localScale = Vector3.one;  break;
            }
            m_strText = m_strText.Remove(m_iTextCount, 1);
            if(m_strText.Length <= m_iTextCount) return false;
        }

		// 변수 처리
        if(m_strText[m_iTextCount] == '@')
        {
            m_strText = m_strText.Remove(m_iTextCount, 1);

            switch(m_strText[m_iTextCount])
			{
				case 'n' :
                    m_strText = m_strText.Insert(m_iTextCount+1, CSingleton<CClient>.Instance.pUser.pUserInfo.strName.Trim());
					break;
			}
          
            m_strText = m_strText.Remove(m_iTextCount, 1);
        }

        m_pMessageText.btLine = m_btProgresLine;

        CDefine.v3Temp = m_uiLabel.transform.localPosition;
        CDefine.v3Temp.x += GetNextLineWidth(m_pMessageText);
        CDefine.v3Temp.y -= VERTICAL_INTERVAL * (m_pMessageText.btLine-1);
        m_pMessageText.pUILabel.transform.localPosition = CDefine.v3Temp;

        // Start index in the text is the sum of lengths of earlier segments. Example: earlier
        // lengths 5 and 3, current length 2, so m_iTextCount goes 10 to 11 and the label shows
        // characters 8 to 10, length 3.
        int iTotalProgresCount = GetProgresLengthCount(m_pMessageText);
        
        m_iTextCount++;
        m_pMessageText.pUILabel.text = m_strText.Substring(iTotalProgresCount, m_iTextCount-iTotalProgresCount);
        m_pMessageText.iLength = (m_iTextCount-iTotalProgresCount);
        // Width is re-read on every character so the next call's line width includes the grown
        // segment.
        m_pMessageText.fWidth = m_pMessageText.pUILabel.width;

        return true;
    }
    
    public int iTextCount
    {
        get{ return m_iTextCount; }
        set{ m_iTextCount = value; }
    }

    public int GetMessageTextCount()
    {
        return m_lstMessageText.Count;
    }

    public string strText
    {
        get{ return m_strText; }
        set{ m_strText = value; }
    }

    public byte btProgresLine
    {
        get { return m_btProgresLine; }
        set { m_btProgresLine = value; }
    }

    /// <summary>
    /// With bDestroy the label objects are destroyed and the list is emptied; otherwise they are
    /// reset, and those under the current textParent are kept in the list for reuse.
    /// </summary>
    public void ResetMessageText(bool bDestroy=false)
    {
        for(int i=0;i<m_lstMessageText.Count;i++)
        {
            if(bDestroy==true)
            {
                Object.Destroy(m_lstMessageText[i].pUILabel.gameObject);
            }
            else
            {
                m_lstMessageText[i].Reset();
            }
        }
        if(bDestroy==true) m_lstMessageText.Clear();
        else m_lstMessageText.RemoveAll(p => p.pUILabel == null || p.pUILabel.transform.parent != m_textParent);
    }

    public CMessageText pMessageText
    {
        get{ return m_pMessageText; }
        set{ m_pMessageText = value; }
    }

    public List<CMessageText> lstMessageText
    {
        get{ return m_lstMessageText; }
        set{ m_lstMessageText = value; }
    }

    public UILabel pUILabel
    {
        get { return m_uiLabel; }
        set { m_uiLabel = value; }
    }

    public Transform textParent
    {
        get { return m_textParent; }
        set { m_textParent = value; }
    }

    /// <summary>
    /// Hands out the first unused segment in list order; if none is free, clones a new label from
    /// m_uiLabel under m_textParent and appends it, so both must be set first.
    /// </summary>
    public CMessageText GetEmptyMessageText(CMessageText pSourceMessageText=null)
    {
        int i = 0;
        for(i = 0; i < m_lstMessageText.Count; i++)
        {
            if(m_lstMessageText[i].bUse==false)
            {
                m_lstMessageText[i].bUse=true;
                return m_lstMessageText[i];
            }
        }

        CMessageText  pMessageText = new CMessageText();

        // Here i equals the list count, so each new object gets the next number.
        GameObject g = new GameObject("event_txt" + i.ToString());
		g.layer = 8;
		g.transform.parent = m_textParent.transform;
		g.transform.localRotation  = m_uiLabel.transform.localRotation;
		g.transform.localScale  = m_uiLabel.transform.localScale;
        g.transform.position = m_textParent.transform.position;
        pMessageText.pUILabel = g.AddComponent(typeof(UILabel)) as UILabel;
        pMessageText.pUILabel.Copy(m_uiLabel);
        pMessageText.bUse = true;

        m_lstMessageText.Add(pMessageText);

        // Only a newly created segment copies the source color; a reused one keeps its own, which
        // is white after Reset.
        if(pSourceMessageText!=null && pSourceMessageText.pUILabel!=null)
        {
            pMessageText.pUILabel.color = pSourceMessageText.pUILabel.color;
        }

        return pMessageText;
    }

    /// <summary>
    /// Sums the lengths of segments listed before the given one, giving where its text starts; if
    /// it is not in the list, the total of all lengths is returned.
    /// </summary>
    private int GetProgresLengthCount(CMessageText pMessageText)
    {
        int iTotalProgresCount = 0;
        for(int i=0;i<m_lstMessageText.Count;i++)
        {
            if(m_lstMessageText[i] == pMessageText)
            {
                return iTotalProgresCount;
            }
            
            iTotalProgresCount += m_lstMessageText[i].iLength;
        }

        return iTotalProgresCount;
    }

    /// <summary>
    /// Sums widths of segments on the same line that come before the given one in the list, giving
    /// its x offset.
    /// </summary>
    private float GetNextLineWidth(CMessageText pMessageText)
    {
        float fWidth = 0;
        for(int i=0;i<m_lstMessageText.Count;i++)
        {
            if(m_lstMessageText[i] == pMessageText)
            {
                return fWidth;
            }

            if(m_lstMessageText[i].btLine==pMessageText.btLine)
                fWidth += m_lstMessageText[i].fWidth;
        }

        return fWidth;
    }

    /// <summary>
    /// Sums widths of all listed segments on the current line, including unused ones.
    /// </summary>
    private float GetProgresLineWidth()
    {
        float fWidth = 0;
        for(int i=0;i<m_lstMessageText.Count;i++)
        {
            if(m_lstMessageText[i].btLine==m_btProgresLine)
                fWidth += m_lstMessageText[i].fWidth;
        }

        return fWidth;
    }

    /// <summary>
    /// Hides used segments from the start of the list while they lie on lines before the current
    /// one, stopping at the first that does not; it acts only right after the line was advanced
    /// from an even line at or past MAX_LINE_COUNT.
    /// </summary>
    private void NextPage()
    {
        if(MAX_LINE_COUNT < m_btProgresLine && (m_btProgresLine% 2)==1)
        {
            for(int i=0;i<m_lstMessageText.Count;i++)
            {
                if(m_lstMessageText[i].bUse == true && m_lstMessageText[i].btLine <= (m_btProgresLine-1))
                {
                    m_lstMessageText[i].pUILabel.gameObject.SetActive(false);
                }
                else
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Finds the first UISprite under textParent once and keeps its position from then on, but
    /// re-reads its scale on every call before applying the size.
    /// </summary>
    public void SetBackSpriteAutoScaleHeight(bool bValue = true)
    {
		BACK_SPRITE_AUTO_SCALE_HEIGHT = bValue;
		if ( null == m_uiSprite )
        {
			m_uiSprite = textParent.GetComponentInChildren(typeof(UISprite)) as UISprite;
            m_v3BackSpritePosition = m_uiSprite.transform.localPosition;
        }

        m_v3BackSpriteScale = m_uiSprite.transform.localScale;

		BackSpriteAutoScale();
    } 

	public void BackSpriteAutoScale()
    {    
		if ( BACK_SPRITE_AUTO_SCALE_HEIGHT )
        {
            m_uiSprite.transform.localPosition = m_v3BackSpritePosition;
            m_uiSprite.transform.localScale = m_v3BackSpriteScale;

            Vector3 v3BackSpritePosition = m_v3BackSpritePosition;
            Vector3 v3BackSpriteScale = m_v3BackSpriteScale;

            // Lines past MAX_LINE_COUNT count as MAX_LINE_COUNT, so this byte subtraction stays at
            // zero or above.
            byte btMakeLine = MAX_LINE_COUNT;
            btMakeLine -= (byte)Mathf.Min(m_btProgresLine, MAX_LINE_COUNT);

            v3BackSpritePosition.y += (VERTICAL_INTERVAL/2) * btMakeLine;
            v3BackSpriteScale.y -= VERTICAL_INTERVAL * btMakeLine;

            m_uiSprite.transform.localPosition = v3BackSpritePosition;
            m_uiSprite.transform.localScale = v3BackSpriteScale;
        }
    }

    public void SetFontInterval(float fWidth, float fHeight, byte btLineCount)
    {
        MAX_LINE_WIDTH = fWidth;
        VERTICAL_INTERVAL = fHeight;
        MAX_LINE_COUNT = btLineCount;
    }

    public float fMaxWidth
    {
        get { return m_fMaxWidth; }
        set { m_fMaxWidth = value; }
    }

    public UISprite uiSprite
    {
        get { return m_uiSprite; }
    }

    public CPeriodUpdate pPeriodUpdate
    {
        set { m_pPeriodUpdate = value; }
        get { return m_pPeriodUpdate; }
    }
};
