/*
 * Holds timed trigger objects for a scene and drives them each frame. A trigger starts once when
 * Time.time passes its start time and updates every frame after that. Once Time.time passes its
 * end time, the trigger is destroyed and removed. Callers add triggers through CreateTrigger,
 * which also hands each trigger this manager's manager list, and then query, retime or remove them
 * by exact runtime type with an int index or a short visual index. The removal loops advance their
 * index only when nothing was removed, so entries shifted down by a removal are not skipped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// @brief : 트리거 클래스.
/// @remark: 씬에서 사용되는 인스턴스들을 저장 관리하는 컨테이너.
/// @date  : 2015/02/18 16:55:00
/// </summary>
public class CTriggerManager : CManager
{
    /// <summary>
    /// Built in the constructor. The order of the entries is the order in which they update.
    /// </summary>
    [SerializeField]
    private List<CTrigger> m_lstTrigger = null;
    
    public CTriggerManager(CManager.EManagerID eManagerID, float fUpdateTime) : base(eManagerID, fUpdateTime)
    {
        m_lstTrigger = new List<CTrigger>();
    }

    /// <summary>
    /// @brief: 소멸자.
    /// </summary>
    public override void OnDestroy()
    {
        ClearTrigger();
        m_lstTrigger = null;
    }

    /// <summary>
    /// @brief: 트리거에 등록된 인스턴스 삭제.
    /// </summary>
    public void ClearTrigger()
    {
        // Drops the references only. OnDestroy is not called on the triggers here, unlike in the
        // removal methods.
        for (int i = 0; i < m_lstTrigger.Count; ++i)
        {
            m_lstTrigger[i] = null;
        }
        m_lstTrigger.Clear();
    }

    /// <summary>
    /// @brief: 초기화.
    /// </summary>
    public override void Init()
    {
    }

    public override IEnumerator LoadFromFile()
    {        
        yield return null;
        // 완료됨을 알림.
        CGameMain pGameMain = (CGameMain)Manager(CManager.EManagerID.MI_GAME_MAIN);
        // Waits one frame, then tells the game main manager this manager has finished loading.
        pGameMain.AddManagerLoadComplete();
    }

    /// <summary>
    /// @brief: 업데이트 처리.
    /// </summary>
    public override void Update()
    {
        CTrigger pTrigger = null;

        int iIndex = 0;
        while (iIndex < m_lstTrigger.Count)
        {
            pTrigger = m_lstTrigger[iIndex];
            // The comparisons are strict, so a trigger whose start time equals Time.time waits a
            // frame. Example: with start 5.0 and end 7.0, Start and Update run on the first frame
            // after 5.0. On the first frame after 7.0, Update runs once more, and then the trigger
            // is removed and destroyed.
            if (pTrigger.fStartTime < Time.time)
            {
                // bStart makes Start run only once, even if the trigger's times are shifted later.
                if (pTrigger.bStart == false)
                {
                    pTrigger.Start();
                    pTrigger.bStart = true;
                }

                pTrigger.Update();
                if (pTrigger.fEndTime < Time.time)
                {
                    // The trigger is removed before OnDestroy runs. iIndex is not advanced because
                    // the next trigger has moved down into this slot.
                    m_lstTrigger.Remove(pTrigger);

                    pTrigger.OnDestroy();
                    pTrigger = null;
                }
                else
                {
                    iIndex++;
                }
            }
            else
            {
                iIndex++;
            }
        }        
    }

    /// <summary>
    /// @brief: 트리거 만들기.
    /// </summary>
    public CTrigger CreateTrigger(CTrigger pTrigger)
    {
        // The trigger takes this manager's manager list. It is appended, so it updates after every
        // trigger already present, and the same instance is returned.
        pTrigger.lstManager = this.lstManager;
        m_lstTrigger.Add(pTrigger);   
        return pTrigger;
    }

    /// <summary>
    /// @brief: 트리거가 존재 하는지 확인.
    /// </summary>
    public bool IsExistTrigger(int iIndex, System.Type type)
    {
        bool bIsExist = false;
        for (int i = 0; i < m_lstTrigger.Count; ++i)
        {
            // GetType equality is exact, so a subclass of the requested type does not match.
            if (m_lstTrigger[i].GetType() == type && (m_lstTrigger[i].iIndex == iIndex))
            {
                bIsExist = true;
                break;
            }
        }
        return bIsExist;
    }

    /// <summary>
    /// The argument type picks the overload. An int literal or int variable calls the iIndex
    /// version, and only a short argument reaches this sVisualIndex version.
    /// </summary>
    public bool IsExistTrigger(short sVisualIndex, System.Type type)
    {
        bool bIsExist = false;
        for (int i = 0; i < m_lstTrigger.Count; ++i)
        {
            if (m_lstTrigger[i].GetType() == type && (m_lstTrigger[i].sVisualIndex == sVisualIndex))
            {
                bIsExist = true;
                break;
            }
        }
        return bIsExist;
    }

    public bool IsExistTriggerStopMove(int iIndex)
    {
        bool bIsExist = false;
        for (int i = 0; i < m_lstTrigger.Count; ++i)
        {
            // Counts only triggers of exactly CTriggerMove type with this index, and only when
            // IsStop reports true.
            if (m_lstTrigger[i].GetType() == typeof(CTriggerMove) && (m_lstTrigger[i].iIndex == iIndex))
            {
                CTriggerMove pTriggerMove = (CTriggerMove) m_lstTrigger[i];
                if (pTriggerMove.IsStop())
                {
                    bIsExist = true;
                    break;
                }
            }
        }
        return bIsExist;
    }

    public bool IsExistTriggerStopMove(short sVisualIndex)
    {
        bool bIsExist = false;
        for (int i = 0; i < m_lstTrigger.Count; ++i)
        {
            if (m_lstTrigger[i].GetType() == typeof(CTriggerMove) && (m_lstTrigger[i].sVisualIndex == sVisualIndex))
            {
                CTriggerMove pTriggerMove = (CTriggerMove)m_lstTrigger[i];
                if (pTriggerMove.IsStop())
                {
                    bIsExist = true;
                    break;
                }
            }
        }
        return bIsExist;
    }

    public void ResetTimeTrigger(int iIndex, System.Type type)
    {
        for (int i = 0; i < m_lstTrigger.Count; ++i)
        {
            if (m_lstTrigger[i].GetType() == type && (m_lstTrigger[i].iIndex == iIndex))
            {
                // Keeps the duration and restarts it from now, for the first match only. Example:
                // start 2, end 5 and now 10 give start 10 and end 13. bStart is not reset, so
                // Start does not run again.
                float fTime = m_lstTrigger[i].fEndTime - m_lstTrigger[i].fStartTime;
                m_lstTrigger[i].fStartTime = Time.time;
                m_lstTrigger[i].fEndTime = Time.time + fTime;
                break;
            }
        }
    }

    public void RunByCTriggerImmediateRotation(int iIndex, string strAnimation)
    {
        CTrigger pTrigger = null;

        int iListIndex = 0;
        while (iListIndex < m_lstTrigger.Count)
        {
            pTrigger = m_lstTrigger[iListIndex];
            if (pTrigger.GetType() == typeof(CTriggerImmediateRotation))
            {
                if (  ((CTriggerImmediateRotation)pTrigger).iIndex == iIndex )
                {
                    // Writes through the shared CDefine.strTemp, so whatever value it held before
                    // is overwritten.
                    CDefine.strTemp = ((CTriggerImmediateRotation)pTrigger).strAnimation;

                    if (CDefine.strTemp == strAnimation)
                    {
                        // Each matching trigger gets one Update and is then destroyed and removed
                        // at once, whatever its times. A trigger that had not started never gets
                        // Start. iListIndex stays where it is after RemoveAt.
                        pTrigger.Update();
                        pTrigger.OnDestroy();

                        m_lstTrigger.RemoveAt(iListIndex);

                        pTrigger = null;
                    }
                    else
                    {
                        ++iListIndex;
                    }
                }
                else
                {
                    ++iListIndex;
                }
            }
            else
            {
                ++iListIndex;
            }
        }        
    }

    /// <summary>
    /// Removes every trigger of exactly this type and calls OnDestroy before taking it out of the
    /// list.
    /// </summary>
    public void RemoveTrigger(System.Type type)
    {
        CTrigger pTrigger = null;

        int iIndex = 0;
        while (iIndex < m_lstTrigger.Count)
        {
            pTrigger = m_lstTrigger[iIndex];
            if (pTrigger.GetType() == type)
            {
                pTrigger.OnDestroy();
                m_lstTrigger.RemoveAt(iIndex);

                pTrigger = null;
            }
            else
            {
                iIndex++;
            }
        }
    }

    /// <summary>
    /// @brief: 트리거 제거.
    /// </summary>
    public void RemoveTrigger(int iIndex)
    {
        // Matches on iIndex alone, so triggers of every type with that index are removed.
        CTrigger pTrigger = null;

        int iListIndex = 0;
        while (iListIndex < m_lstTrigger.Count)
        {
            pTrigger = m_lstTrigger[iListIndex];
            if (pTrigger.iIndex == iIndex)
            {
                pTrigger.OnDestroy();
                m_lstTrigger.RemoveAt(iListIndex);

                pTrigger = null;
            }
            else
            {
                iListIndex++;
            }
        }        
    }

    /// <summary>
    /// Matches on sVisualIndex alone, whatever the trigger's type.
    /// </summary>
    public void RemoveTrigger(short sVisualIndex)
    {
        CTrigger pTrigger = null;

        int iIndex = 0;
        while (iIndex < m_lstTrigger.Count)
        {
            pTrigger = m_lstTrigger[iIndex];
            if (pTrigger.sVisualIndex == sVisualIndex)
            {
                pTrigger.OnDestroy();
                m_lstTrigger.RemoveAt(iIndex);

                pTrigger = null;
            }
            else
            {
                iIndex++;
            }
        }
    }

    /// <summary>
    /// @brief: 트리거 제거.
    /// </summary>
    public void RemoveTrigger(int iIndex, System.Type type)
    {
        CTrigger pTrigger = null;

        int iListIndex = 0;
        while (iListIndex < m_lstTrigger.Count)
        {
            pTrigger = m_lstTrigger[iListIndex];
            if (pTrigger.GetType() == type && (pTrigger.iIndex == iIndex) )
            {
                pTrigger.OnDestroy();
                m_lstTrigger.RemoveAt(iListIndex);

                pTrigger = null;
            }
            else
            {
                iListIndex++;
            }
        }        
    }

    public void RemoveTrigger(short sVisualIndex, System.Type type)
    {
        CTrigger pTrigger = null;

        int iIndex = 0;
        while (iIndex < m_lstTrigger.Count)
        {
            pTrigger = m_lstTrigger[iIndex];
            if ((pTrigger.GetType() == type) && (pTrigger.sVisualIndex == sVisualIndex))
            {
                pTrigger.OnDestroy();
                m_lstTrigger.RemoveAt(iIndex);

                pTrigger = null;
            }
            else
            {
                iIndex++;
            }
        }
    }

    public void DelayTriggerBeforeStartDelay(int iIndex, System.Type type, float fDelayTime)
    {
        CTrigger pTrigger = null;

        for (int i = 0; i < m_lstTrigger.Count; ++i)
        {
            pTrigger = m_lstTrigger[i];

            if (pTrigger == null)
                continue;

            if (pTrigger.GetType() == type && (pTrigger.iIndex == iIndex))
            {
                // Only the first matching trigger that has not started is shifted. Started matches
                // are skipped and the search goes on. Both times move, so the duration stays the
                // same.
                if (pTrigger.bStart == false)
                {
                    pTrigger.fStartTime += fDelayTime;
                    pTrigger.fEndTime += fDelayTime;
                    break;
                }
            }
        }      
    }

    public void DelayTrigger(int iIndex, System.Type type, float fDelayTime)
    {
        CTrigger pTrigger = null;

        for (int i = 0; i < m_lstTrigger.Count; ++i)
        {
            pTrigger = m_lstTrigger[i];

            if (pTrigger.GetType() == type && (pTrigger.iIndex == iIndex))
            {
                // Shifts the first match even if it has already started. In that case Start does
                // not run again, but the end still moves. Example: a delay of 2 turns an end of 7
                // into 9. A negative delay brings both times forward.
                pTrigger.fStartTime += fDelayTime;
                pTrigger.fEndTime += fDelayTime;
                break;
            }
        }                
    }

    public void DelayTrigger(short sVisualIndex, System.Type type, float fDelayTime)
    {
        CTrigger pTrigger = null;

        for (int i = 0; i < m_lstTrigger.Count; ++i)
        {
            pTrigger = m_lstTrigger[i];

            if (pTrigger.GetType() == type && (pTrigger.sVisualIndex == sVisualIndex))
            {
                pTrigger.fStartTime += fDelayTime;
                pTrigger.fEndTime += fDelayTime;
                break;
            }
        }
    }

    public void DelayTriggerAll(float fDelayTime, List<System.Type> lstTypeCancel = null)
    {
        CTrigger pTrigger = null;

        for (int i = 0; i < m_lstTrigger.Count; ++i)
        {
            pTrigger = m_lstTrigger[i];

            bool bDelay = true;

            // A null list delays every trigger. Otherwise any trigger whose exact type is in the
            // list keeps its times.
            if (lstTypeCancel != null)
            {
                foreach (System.Type type in lstTypeCancel)
                {
                    if (pTrigger.GetType() == type)
                    {
                        bDelay = false;
                        break;
                    }
                }
            }

            if (bDelay)
            {
                pTrigger.fStartTime += fDelayTime;
                pTrigger.fEndTime += fDelayTime;
            }
        }
    }
} // class CTriggerManager
