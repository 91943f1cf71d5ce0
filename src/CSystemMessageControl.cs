/*
 * Queues system messages by type and drives them on each update. Add builds a CSystemMessage and
 * appends it to the group for its type. Update walks each group, showing new entries, ticking live
 * ones and dropping finished ones. When a server check time is set, it also posts countdown
 * dropitem messages as that time draws near. iIndex is one counter shared by all types, so each
 * message gets its own index for its UI names.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CSystemMessageControl : CControl
{
    /// <summary>
    /// Next index to hand out; it grows on every Add, whatever the type.
    /// </summary>
    public int iIndex = 0;
    private bool bBreak = false;
    private bool m_bServerCheckTime = false;
    /// <summary>
    /// One group per message type, created on the first Add. Clear empties groups but does not
    /// remove them from the dictionary.
    /// </summary>
    Dictionary<E_SYS_MESSAGE, stSystemMessageGroup> m_dicSystemMessage = new Dictionary<E_SYS_MESSAGE, stSystemMessageGroup>();
    private System.DateTime m_dtServerCheckTime = default(System.DateTime);
    /// <summary>
    /// Game time of the last countdown message. It starts at float.MinValue so the first check
    /// passes.
    /// </summary>
    private float m_fServerCheckMessageTime = float.MinValue;

    public struct stSystemMessageGroup
    {
        public E_SYS_MESSAGE eSysType;
        /// <summary>
        /// Set to 0 when a group is created.
        /// </summary>
        public float fCoolTime;
        public List<CSystemMessage> lstMessage;
    }

    public CSystemMessageControl(EControlID eControlID, float fUpdateTime)
        : base(eControlID, fUpdateTime)
    {

    }

    public override void OnDestroy()
    {

    }

    public override void Init()
    {

    }

    public override IEnumerator LoadFromFile()
    {
        if (GetLoadFromFileComplete() == true) yield break;

        TryLoadFromFile();

        // 완료
        LoadFromFileComplete();
    }

    public override void Update()
    {
        if (bBreak == true) return;
        // Visits enum values 0 to 3 by cast. A type whose value falls outside that range can be
        // queued but is never processed here.
        for (byte cnt = 0; cnt < 4; cnt++)
        {
            if (m_dicSystemMessage.ContainsKey((E_SYS_MESSAGE)cnt) == true)
            {
                if (m_dicSystemMessage[(E_SYS_MESSAGE)cnt].lstMessage.Count == 0) continue;
                InitMessage((E_SYS_MESSAGE)cnt);
            }
        }

        UpdateCheckServerTime();
    }

    /// <summary>
    /// Turns the seconds left until m_dtServerCheckTime into announcements, with the cast dropping
    /// fractions (59.7 becomes 59). From 60 s up, it posts on whole minutes at most once per 60 s
    /// of game time; 300 s left gives 5. From 10 to 59 s it posts on multiples of 10, and from 1 to
    /// 9 s once per second. The modulo tiers only fire if a pass lands on the matching second.
    /// </summary>
    private void UpdateCheckServerTime()
    {
        if (m_bServerCheckTime == false) return;

        long lTicks = m_dtServerCheckTime.Ticks - System.DateTime.Now.Ticks;
        System.TimeSpan tsRemain = new System.TimeSpan(lTicks);
        int iSecond = (int)tsRemain.TotalSeconds;

        if (60 <= iSecond)
        {
            if (m_fServerCheckMessageTime + 60.0f < Time.time && iSecond % 60 == 0)
            {
                m_fServerCheckMessageTime = Time.time;
                Add(E_SYS_MESSAGE.dropitem, 5.0f, "#y" + iSecond / 60 + "#w분 뒤 #y서버 점검#w이 있을 예정입니다.");
            }
        }
        else if (10 <= iSecond)
        {
            if (m_fServerCheckMessageTime + 10.0f < Time.time && iSecond % 10 == 0)
            {
                m_fServerCheckMessageTime = Time.time;
                Add(E_SYS_MESSAGE.dropitem, 5.0f, "#m" + iSecond + "#w초 뒤 #y서버 점검#w이 있을 예정입니다.");
            }
        }
        else if (1 <= iSecond)
        {
            if (m_fServerCheckMessageTime + 1.0f < Time.time)
            {
                m_fServerCheckMessageTime = Time.time;
                Add(E_SYS_MESSAGE.dropitem, 5.0f, "#r" + iSecond + "#w초 뒤 #y서버 점검#w이 있을 예정입니다.");
            }
        }
    }

    /// <summary>
    /// Only queues the message; it appears on the next Update pass, when InitMessage sees fNowTime
    /// 0. Duplicate text is allowed.
    /// </summary>
    public void Add(E_SYS_MESSAGE eType, float fDisplayTime, string strMessage)
    {
        CSystemMessage newMessage = new CSystemMessage();
        newMessage.strMessage = strMessage;
        newMessage.fDisplayTime = fDisplayTime;
        newMessage.eSysMessage = eType;
        newMessage.iIndex = iIndex;
        newMessage.pUI = pUI;

        if (m_dicSystemMessage.ContainsKey(eType) == false)
        {
            stSystemMessageGroup item = new stSystemMessageGroup();
            item.eSysType = eType;
            item.fCoolTime = 0;
            item.lstMessage = new List<CSystemMessage>();
            item.lstMessage.Add(newMessage);

            m_dicSystemMessage.Add(eType, item);
        }
        else
        {
            m_dicSystemMessage[eType].lstMessage.Add(newMessage);
        }

        ++iIndex;
    }

    /// <summary>
    /// Calls OnDestroy on each entry of one type and empties its list; the group itself stays.
    /// bBreak keeps Update out while this runs.
    /// </summary>
    public void Clear(E_SYS_MESSAGE eType)
    {
        bBreak = true;
        if (m_dicSystemMessage.ContainsKey(eType) == true)
        {
            foreach (CSystemMessage message in m_dicSystemMessage[eType].lstMessage)
            {
                message.OnDestroy();
            }
            m_dicSystemMessage[eType].lstMessage.Clear();
        }
        bBreak = false;
    }

    /// <summary>
    /// Same as the typed Clear, applied to every group.
    /// </summary>
    public void Clear()
    {
        bBreak = true;
        foreach (E_SYS_MESSAGE type in m_dicSystemMessage.Keys)
        {
            if (m_dicSystemMessage.ContainsKey(type) == true)
            {
                foreach (CSystemMessage message in m_dicSystemMessage[type].lstMessage)
                {
                    message.OnDestroy();
                }
                m_dicSystemMessage[type].lstMessage.Clear();
            }
        }
        bBreak = false;
    }

    /// <summary>
    /// Processes one group oldest first. cnt only moves forward when the entry stays, because
    /// RemoveAt shifts the next entry into slot cnt.
    /// </summary>
    private void InitMessage(E_SYS_MESSAGE eSysMessage)
    {
        for (int cnt = 0; cnt < m_dicSystemMessage[eSysMessage].lstMessage.Count; )
        {
            if (m_dicSystemMessage[eSysMessage].lstMessage[cnt].bRemoved == true)
            {
                // 제거
                if (Time.time - m_dicSystemMessage[eSysMessage].lstMessage[cnt].fRemoveTime > 1.0f)
                {
                    m_dicSystemMessage[eSysMessage].lstMessage[cnt].OnDestroy();
                    m_dicSystemMessage[eSysMessage].lstMessage.RemoveAt(cnt);
                    continue;
                }
            }

            // For a new entry, every older entry in the list shifts first and then the new one is
            // shown. With three live messages, the two older ones each move one step.
            if (m_dicSystemMessage[eSysMessage].lstMessage[cnt].fNowTime == 0.0f)
            {
                for(int no = 0; no < cnt; no++)
                {
                    m_dicSystemMessage[eSysMessage].lstMessage[no].UpMessage();
                }

                m_dicSystemMessage[eSysMessage].lstMessage[cnt].DisplayMessage();
            }

            m_dicSystemMessage[eSysMessage].lstMessage[cnt].Update();
            ++cnt;
        }
    }

    /// <summary>
    /// Sets the target to now plus dSecond; 600 starts the countdown from 10 minutes. bValue false
    /// stops announcements but still overwrites the target.
    /// </summary>
    public void SetServerCheckTime(bool bValue, double dSecond)
    {
        m_bServerCheckTime = bValue;
        m_dtServerCheckTime = System.DateTime.Now;
        m_dtServerCheckTime = m_dtServerCheckTime.AddSeconds(dSecond);
    }
}
