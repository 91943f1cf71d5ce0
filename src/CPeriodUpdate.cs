/*
 * Tells a caller when a periodic task should run, either after a span of seconds or on every Nth
 * call. The float constructor selects time mode and the int constructor selects count mode. The
 * caller then polls IsNowUpdateTime, and each true result moves the stored time mark or clears the
 * call counter.
 */
using UnityEngine;

public class CPeriodUpdate
{
    public enum E_UPDATE_TYPE
    {
        UPDATE_TYPE_TIME = 0,
        UPDATE_TYPE_COUNT,
    }

    /// <summary>
    /// The longest gap, 1.2 times the period but capped at 20 seconds, that is still caught up by
    /// stepping exactly one period.
    /// </summary>
    float m_fMaxForAdjust;
    float m_fUpdatePeriod;
    float m_fPrevUpdateTime;

    int m_iUpdatePeriod;
    int m_iUpdateCount;

    E_UPDATE_TYPE m_eUpdateType;

    public CPeriodUpdate(float fUpdatePeriod)
    {
        UpdatePeriod(fUpdatePeriod);
        m_fPrevUpdateTime = 0f;
        m_eUpdateType = E_UPDATE_TYPE.UPDATE_TYPE_TIME;
    }

    public CPeriodUpdate(int iUpdatePeriod)
    {
        m_iUpdatePeriod = iUpdatePeriod;
        m_eUpdateType = E_UPDATE_TYPE.UPDATE_TYPE_COUNT;
    }

    public bool IsNowUpdateTime()
    {
        // With no time argument the current game time is used.
        return IsNowUpdateTime(Time.time);
    }

    public bool IsNowUpdateTime(float fCurrTime)
    {
        switch (m_eUpdateType)
        {
            case E_UPDATE_TYPE.UPDATE_TYPE_TIME:
                {
                    if (m_fUpdatePeriod == 0f)
                        return true;

                    if (fCurrTime - m_fPrevUpdateTime >= m_fUpdatePeriod)
                    {
                        // A late call within m_fMaxForAdjust advances the mark by one period,
                        // keeping a fixed grid: with period 1 and mark 0, a call at 1.05 sets the
                        // mark to 1.0, so the next true comes at 2.0. A call at 1.5 exceeds 1.2,
                        // so the mark jumps to 1.5 and missed periods are dropped.
                        if (fCurrTime - m_fPrevUpdateTime > m_fMaxForAdjust)
                        {
                            m_fPrevUpdateTime = fCurrTime;
                        }
                        else
                        {
                            m_fPrevUpdateTime += m_fUpdatePeriod;
                        }

                        return true;
                    }

                    return false;
                }
            case E_UPDATE_TYPE.UPDATE_TYPE_COUNT:
                {
                    m_iUpdateCount++;

                    // With period 3, calls return false, false, true and then restart; a period of
                    // 0 makes every call true.
                    if (m_iUpdatePeriod == 0 || m_iUpdatePeriod != 0 && m_iUpdateCount % m_iUpdatePeriod == 0)
                    {
                        m_iUpdateCount = 0;
                        return true;
                    }

                    return false;
                }
            default:
                return true;
        }
    }

    public float fUpdatePeriod
    {
        get { return m_fUpdatePeriod; }
        // Changes only the period; m_fMaxForAdjust keeps the value the constructor computed.
        set { m_fUpdatePeriod = value; }
    }

    public int iUpdatePeriod
    {
        get { return m_iUpdatePeriod; }
        set { m_iUpdatePeriod = value; }
    }

    private void UpdatePeriod(float val)
    {
        m_fUpdatePeriod = val;
        m_fMaxForAdjust = m_fUpdatePeriod * 1.2f;

        if (m_fMaxForAdjust > 20f)
            m_fMaxForAdjust = 20f;
    }

    private float PrevUpdateTime()
    {
        return m_fPrevUpdateTime;
    }

    private void PrevUpdateTime(float val)
    {
        m_fPrevUpdateTime = val;
    }

    private void ResetUpdate(float fCurrTime)
    {
        m_fPrevUpdateTime =fCurrTime;
    }
}
