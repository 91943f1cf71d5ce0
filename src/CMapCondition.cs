using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;

public abstract class CMapCondition
{
    public enum e_Condition
    {
        none,
        destroy,
        survival,
        time,
        place,
        gatherItem,
        actionComplete,
        remove,
        point,
        infinity,
    };

    public int iIndex;                           // 조건 인덱스
    public int iRound;
    public bool bProcess = false;                // 조건의 진행여부
    public List<int> lstFirstCondition = null;   // 처음에 조건을 걸어줄 액션의 리스트
    public List<int> lstPlayAction = new List<int>(); // 조건이 수행되어야되는 리스트, bProcess가 True일 경우 실행
    public string strProgress = string.Empty;    // 맵상 오브젝트 타임라인 애니메이션
    public int iCodeProgress;                    // 코드상 처리
    protected e_Condition m_eCondition = e_Condition.none; // 조건을 설명하는 열거체

    public abstract bool Condition(CGameMain pGameMain); // 현재의 조건이 성공했는지 판단

    public e_Condition eCondition
    {
        get
        {
            return m_eCondition;
        }
        set
        {
            m_eCondition = value;
        }
    }
}

// 없음
public class CMapConNone : CMapCondition
{
    public CMapConNone()
    {
        m_eCondition = e_Condition.none;
    }

    public override bool Condition(CGameMain pGameMain)
    {
        return true;
    }
}

// 파괴
// SetCount만큼 설정한 타입이 Destory 되어야 함
public class CMapConDestroy : CMapCondition
{
    List<int> m_lstMonsterIndex;
    int m_iCount;
    public CMapConDestroy(List<int> lstMonsterIndex, int iCount)
    {
        m_eCondition = e_Condition.destroy;
        m_lstMonsterIndex = lstMonsterIndex;
        m_iCount = iCount;
    }

    public override bool Condition(CGameMain pGameMain)
    {
        return m_iCount <= KillCount(pGameMain);
    }

    public int KillCount(CGameMain pGameMain)
    {
        CMapManager pMap = (CMapManager)pGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
        int iKillCount = 0;
        if (m_lstMonsterIndex != null)
        {
            for (int i = 0; i < m_lstMonsterIndex.Count; ++i)
            {
                iKillCount += pMap.GetKillCount(m_lstMonsterIndex[i]);
            }
        }
        return iKillCount;
    }

    public List<int> lstMonsterIndex
    {
        get { return m_lstMonsterIndex;}
    }

    public int iCount
    {
        get { return m_iCount; }
    }
}

// survival
// 파괴된 갯수가 설정치 이하이면 성공
public class CMapConSurvival : CMapCondition
{
    List<int> m_lstMonsterIndex;
    int m_iCount;
    public CMapConSurvival(List<int> lstMonsterIndex, int iCount)
    {
        m_eCondition = e_Condition.survival;
        m_lstMonsterIndex = lstMonsterIndex;
        m_iCount = iCount;
    }

    public override bool Condition(CGameMain pGameMain)
    {
        return KillCount(pGameMain) <= m_iCount;
    }

    public int KillCount(CGameMain pGameMain)
    {
        CMapManager pMap = (CMapManager)pGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
        int iKillCount = 0;
        if (m_lstMonsterIndex != null)
        {
            for (int i = 0; i < m_lstMonsterIndex.Count; ++i)
            {
                iKillCount += pMap.GetKillCount(m_lstMonsterIndex[i]);
            }
        }
        return iKillCount;
    }

    public int iCount
    {
        get { return m_iCount; }
    }
}

// TIME
// 해당 시간이 지나면
public class CMapConTime : CMapCondition
{
    private float m_fTime;
    public CMapConTime(float fTime)
    {
        m_eCondition = e_Condition.time;
        m_fTime = fTime;
    }

    public override bool Condition(CGameMain pGameMain)
    {
        if (m_fTime < pGameMain.GameTime())
        {
            CSingleton<CClient>.Instance.pGameMode.bTimeOver = true;
        }
        else
        {
            CSingleton<CClient>.Instance.pGameMode.bTimeOver = false;
        }
        return m_fTime < pGameMain.GameTime();
    }

    public void AddGameTime(CGameMain pGameMain)
    {
        m_fTime += pGameMain.GameTime();
    }

    public float fTime
    {
        get
        {
            return m_fTime;
        }
    }
}

// Place
// 설정한 몬스터가 리젠포인트 범위에 들어오거나 범위에서 벗어나면 성공
public class CMapConPlace : CMapCondition
{
    List<int> m_lstMonsterIndex;
    string m_strRegenPoint;
    bool m_bExist;          // False면 몬스터 사라질때 Action

    public CMapConPlace(List<int> lstMonsterIndex, string strRegenPoint, bool bExist)
    {
        m_eCondition = e_Condition.place;
        m_lstMonsterIndex = lstMonsterIndex;
        m_strRegenPoint = strRegenPoint;
        m_bExist = bExist;
    }

    public override bool Condition(CGameMain pGameMain)
    {
        CUnitManager pUnit = (CUnitManager)pGameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        List<CUnit> lstCheckUnit = new List<CUnit>();
        if (m_lstMonsterIndex == null)
        {
#if UNITY_EDITOR
            Debug.LogError("MonsterList NULL");
#endif
            return false;
        }

        for (int i = 0; i < m_lstMonsterIndex.Count; ++i)
        {
            pUnit.GetCardUnit(m_lstMonsterIndex[i], ref lstCheckUnit);
        }

        if (lstCheckUnit.Count == 0)    // 타입의 유닛이 없으면 리턴
        {
#if UNITY_EDITOR
            Debug.LogError("lstCheckUnit NULL");
#endif
            return false;
        }

        CMapManager pMap = (CMapManager)pGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
        stMapRegen stCurrentRegenPoint = pMap.GetMapRegen(m_strRegenPoint, null);

        if (stCurrentRegenPoint.strIndex == null || stCurrentRegenPoint.strIndex == string.Empty)      // 리젠포인트 이름을 확인할 수 없으면 리턴
        {
#if UNITY_EDITOR
            Debug.LogError("stCurrentRegenPoint NULL");
#endif
            return false;
        }

        CUnit pUnitInstance = null;
        bool bCheckLeave = false;
        for(int i=0 ;i<lstCheckUnit.Count; ++i)
        {
            pUnitInstance = lstCheckUnit[i];

            if ( pUnitInstance == null)
            {
                continue;
            }

            if (pUnitInstance.pMove == null)
            {
                continue;
            }

            if (m_bExist)
            {
                if (pUnitInstance.pMove.vPosition.x >= stCurrentRegenPoint.v3Position.x - pUnitInstance.GetStoppingDistance()
                    && pUnitInstance.pMove.vPosition.x <= stCurrentRegenPoint.v3Position.x + pUnitInstance.GetStoppingDistance()
                    && pUnitInstance.pMove.vPosition.z >= stCurrentRegenPoint.v3Position.z - pUnitInstance.GetStoppingDistance()
                    && pUnitInstance.pMove.vPosition.z <= stCurrentRegenPoint.v3Position.z + pUnitInstance.GetStoppingDistance())
                {
                    return true;
                }
            }
            else
            {
                if (pUnitInstance.pMove.vPosition.x >= stCurrentRegenPoint.v3Position.x - (pUnitInstance.GetStoppingDistance() + 5)
                    && pUnitInstance.pMove.vPosition.x <= stCurrentRegenPoint.v3Position.x + pUnitInstance.GetStoppingDistance() + 5
                    && pUnitInstance.pMove.vPosition.z >= stCurrentRegenPoint.v3Position.z - (pUnitInstance.GetStoppingDistance() + 5)
                    && pUnitInstance.pMove.vPosition.z <= stCurrentRegenPoint.v3Position.z + pUnitInstance.GetStoppingDistance() + 5)
                {
                    bCheckLeave = true;
                    // 한 놈이라도 남아 있으면 아직 나가지 않은 것
                }
            }

        }

        if (!m_bExist)
        {
            if (bCheckLeave == false)
            {
                return true;
            }
        }

        return false;
    }
}

// gatherItem
// 아이템 획득
public class CMapConGatherItem : CMapCondition
{
    int m_iItemIndex;
    int m_iCount;
    public CMapConGatherItem(int iItemIndex, int iCount)
    {
        m_eCondition = e_Condition.gatherItem;
        m_iItemIndex = iItemIndex;
        m_iCount = iCount;
    }

    public override bool Condition(CGameMain pGameMain)
    {
        return m_iCount <= KillCount(pGameMain);
    }

    public int KillCount(CGameMain pGameMain)
    {
        CMapManager pMap = (CMapManager)pGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
        int iKillCount = 0;
        iKillCount += pMap.GetKillCount(m_iItemIndex);
        return iKillCount;
    }

    public int iCount
    {
        get { return m_iCount; }
    }
}


// ActionComplete
// Index의 Action이 완료되었으면 성공
public class CMapConActionComplete : CMapCondition
{
    int m_iActionIndex;
    public CMapConActionComplete(int iActionIndex)
    {
        m_eCondition = e_Condition.actionComplete;
        m_iActionIndex = iActionIndex;
    }

    public override bool Condition(CGameMain pGameMain)
    {
        CMapManager pMap = (CMapManager)pGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
        return pMap.ActionComplete(m_iActionIndex);
    }
}

// Remove
// 제거된 갯수가 설정치 이상일 경우
public class CMapConRemove : CMapCondition
{
    List<int> m_lstMonsterIndex;
    int m_iCount;
    public CMapConRemove(List<int> lstMonsterIndex, int iCount)
    {
        m_eCondition = e_Condition.remove;
        m_lstMonsterIndex = lstMonsterIndex;
        m_iCount = iCount;
    }

    public override bool Condition(CGameMain pGameMain)
    {
        return m_iCount <= RemoveCount(pGameMain);
    }

    public int RemoveCount(CGameMain pGameMain)
    {
        CMapManager pMap = (CMapManager)pGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
        int iRemoveCount = 0;
        if (m_lstMonsterIndex != null)
        {
            for (int i = 0; i < m_lstMonsterIndex.Count; ++i)
            {
                iRemoveCount += pMap.GetRemoveCount(m_lstMonsterIndex[i]);
            }
        }
        return iRemoveCount;
    }

    public List<int> lstMonsterIndex
    {
        get { return m_lstMonsterIndex; }
    }

    public int iCount
    {
        get { return m_iCount; }
    }
}

// POINT
// 해당 포인트달성 되면
public class CMapConPoint : CMapCondition
{
    private int m_iPoint;
    public CMapConPoint(int iPoint)
    {
        m_eCondition = e_Condition.point;
        m_iPoint = iPoint;
    }

    public override bool Condition(CGameMain pGameMain)
    {
        CMapManager pMap = (CMapManager)pGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
        return m_iPoint <= pMap.GetKillPoint(0);
    }

    public int KillPoint(CGameMain pGameMain)
    {
        CMapManager pMap = (CMapManager)pGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
        return pMap.GetKillPoint(0);
    }

    public int iPoint
    {
        get { return m_iPoint; }
    }
}

// InfinityDestroy
// 무한 웨이브 다음 라운드 진행 가능 여부
public class CMapConInfinityDestroy : CMapCondition
{
    private int m_iNowInfinityMonsterCount;
    private int m_iMaxInfinityMonsterCount;

    List<int> m_lstMonsterIndex;
    int m_iCount;
    public CMapConInfinityDestroy()
    {
        m_eCondition = e_Condition.infinity;
    }

    public int GetNowInfinityMonsterCount()
    {
        return m_iNowInfinityMonsterCount;
    }

    public int GetMaxInfinityMonsterCount()
    {
        return m_iMaxInfinityMonsterCount;
    }

    public override bool Condition(CGameMain pGameMain)
    {
        CMapManager pMap = (CMapManager)pGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
        return pMap.PossibleInfinityNextRound(ref m_iNowInfinityMonsterCount, ref m_iMaxInfinityMonsterCount);
    }

    public List<int> lstMonsterIndex
    {
        get { return m_lstMonsterIndex; }
    }

    public int iCount
    {
        get { return m_iCount; }
    }
}
