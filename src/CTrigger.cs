/*
 * Base class for timed actions on units or visuals. Each trigger stores an absolute start and end
 * time, where a start of 0 means now, and targets either a unit index or a visual index;
 * subclasses implement Start, Update and OnDestroy. Manager finds collaborators by using an
 * EManagerID as a position in lstManager, so that list must be assigned and ordered by id before
 * subclasses call it.
 */
using System.Collections.Generic;




public abstract class CTrigger
{
    private float m_fStartTime;
    private float m_fEndTime;

    private int m_iIndex;
    private short m_sVisualIndex;

    private bool m_bStart;

    private List<CManager> m_lstManager;

    public abstract void Start();
    public abstract void OnDestroy();
    public abstract void Update();

    public CTrigger(float fStartTime, float fDurationTime)
    {
        // For example, start 0 and duration 2 at Time.time 5 give the window 5 to 7; a start of
        // exactly 0 cannot be scheduled as time zero.
        m_fStartTime = (fStartTime == 0f) ? UnityEngine.Time.time : fStartTime;
        m_fEndTime = m_fStartTime + fDurationTime;

        // -1 marks "no unit index"; the visual-index constructor leaves iIndex at its default 0
        // instead.
        m_iIndex = -1;
    }

    public CTrigger(float fStartTime, float fDurationTime, int iIndex)
    {
        m_fStartTime = (fStartTime == 0f) ? UnityEngine.Time.time : fStartTime;
        m_fEndTime = m_fStartTime + fDurationTime;

        m_iIndex = iIndex;
    }

    public CTrigger(float fStartTime, float fDurationTime, short sVisualIndex)
    {
        m_fStartTime = (fStartTime == 0f) ? UnityEngine.Time.time : fStartTime;
        m_fEndTime = m_fStartTime + fDurationTime;

        // Subclasses tell the two kinds of target apart by a non-zero sVisualIndex, so visual
        // index 0 cannot be targeted that way.
        m_sVisualIndex = sVisualIndex;
    }

    public List<CManager> lstManager
    {
        get { return m_lstManager; }
        set { m_lstManager = value; }
    }

    public CManager Manager(CManager.EManagerID eManagerID)
    {
        if (m_lstManager == null)
        {
            return null;
        }

        // An id past the end of the list yields null rather than throwing.
        if ((int)eManagerID >= m_lstManager.Count)
        {
            return null;
        }

        return m_lstManager[(int)eManagerID];
    }

    public float fStartTime
    {
        get { return m_fStartTime; }
        set { m_fStartTime = value; }
    }

    public float fEndTime
    {
        get { return m_fEndTime; }
        set { m_fEndTime = value; }
    }

    public int iIndex
    {
        get { return m_iIndex; }
        set { m_iIndex = value; }
    }

    public short sVisualIndex
    {
        get { return m_sVisualIndex; }
        set { m_sVisualIndex = value; }
    }

    public bool bStart
    {
        get { return m_bStart; }
        set { m_bStart = value; }
    }
}
