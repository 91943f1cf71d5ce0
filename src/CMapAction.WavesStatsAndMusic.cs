/*
 * Map actions run by the map's scripted flow. Each class is a CMapAction that sets its e_Action
 * kind in its constructor and resets the shared flags in Clear. Its Action method marks m_bProcess
 * and records m_fActionTime on the first call before doing its work through managers fetched from
 * CGameMain. Two classes apply skills or stat changes to living, non-object monsters whose card
 * index is listed, where 0 matches any monster. The rest forward to CMapManager (wave stop, final
 * shoot, BGM), decide a PvP result, or create random wave-invoke actions and register them under
 * free action indices.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;


// 웨이브 정지
public class CMapActWaveStop : CMapAction
{
    /// <summary>
    /// Wave passed to CMapManager.WaveStop on every Action call.
    /// </summary>
    private int m_iWaveIndex;

    /// <summary>
    /// Map action indices; on the first Action call each one that is itself a waveStop action is
    /// run as well, so one stop can cascade to others.
    /// </summary>
    public List<int> m_lstWaveIndex = new List<int>();

    public CMapActWaveStop( int iWaveIndex )
    {
        m_eAction = e_Action.waveStop;
        m_iWaveIndex = iWaveIndex;
    }

    /// <summary>
    /// Resetting m_bProcess to false makes the next Action call redo the first-call block,
    /// including the cascade over m_lstWaveIndex.
    /// </summary>
    public override void Clear()
    {
        m_bProcess = false;
        m_fActionTime = 0;
        m_bComplete = false;
        m_bKeepAction = false;
    }

    public override void Action(CGameMain pGameMain)
    {
        CMapManager pMap = (CMapManager)pGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);

        if (m_bProcess == false)
        {
            // 액션 시작시 한번만 실행
            m_bProcess = true;
            m_fActionTime = pGameMain.GameTime();

            for (int i = 0; i < m_lstWaveIndex.Count; ++i)
            {
                CMapAction action = pMap.GetMapAction(m_lstWaveIndex[i]);
                if (action.eAction == e_Action.waveStop)
                {
                    action.Action(pGameMain);
                }
            }
        }

        // Outside the first-call guard, so the wave is stopped again on every call for as long as
        // this action keeps being invoked.
        pMap.WaveStop(m_iWaveIndex);
    }
}

// 스킬 몬스터
public class CMapActSkillMonster : CMapAction
{
    /// <summary>
    /// Both lists are stored as given, not copied, so later changes made by the caller show up
    /// here.
    /// </summary>
    private List<int> m_lstMonsterIndex;
    private List<int> m_lstSkillIndex;

    public CMapActSkillMonster(List<int> lstMonsterIndex, List<int> lstSkillIndex)
    {
        m_eAction = e_Action.skillMonster;
        m_lstMonsterIndex = lstMonsterIndex;
        m_lstSkillIndex = lstSkillIndex;
    }

    public override void Clear()
    {
        m_bProcess = false;
        m_fActionTime = 0;
        m_bComplete = false;
        m_bKeepAction = false;
    }

    public override void Action(CGameMain pGameMain)
    {
        if (m_bProcess == false)
        {
            // 액션 시작시 한번만 실행
            m_bProcess = true;
            m_fActionTime = pGameMain.GameTime();
        }

        CAIManager pAI = (CAIManager)pGameMain.Manager(CManager.EManagerID.MI_AI_MANAGER);
        CUnitManager pUnit = (CUnitManager)pGameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit pCheckUnit = null;
        // Units that are null, of Object type, lacking monster info, or already dead are skipped
        // before any matching.
        for (int i = 0; i < pUnit.lstUnit.Count; ++i)
        {
            pCheckUnit = pUnit.lstUnit[i];

            if (pCheckUnit == null)
                continue;


            if (pCheckUnit.eUnitType == CUnit.e_UnitType.Object)
            {
                continue;
            }

            if (pCheckUnit.pMonsterInfo == null)
                continue;


            if (pCheckUnit.pMonsterInfo.bDied)
                continue;

            for (int j = 0; j < m_lstMonsterIndex.Count; ++j)
            {
                // A 0 entry matches any monster, and each matching entry applies the skills again.
                // With the list [0, 12] and a unit whose card index is 12, both entries match and
                // every skill is created twice.
                if (pCheckUnit.pMonsterInfo.sCardInfo.iIndex == m_lstMonsterIndex[j] || m_lstMonsterIndex[j] == 0)
                {
                    for (int k = 0; k < m_lstSkillIndex.Count; ++k)
                    {
                        // This runs on every Action call, not only the first, so repeated calls
                        // add the skills again to the current monsters.
                        pAI.CreateMonsterSkill(pCheckUnit, m_lstSkillIndex[k], true, true, false, false);
                    }
                }
            }
        }
    }
}

// PvP전용 승패 결정
public class CMapActPVPResult : CMapAction
{
    public CMapActPVPResult()
    {
        m_eAction = e_Action.pvpResult;
    }

    public override void Clear()
    {
        m_bProcess = false;
        m_fActionTime = 0;
        m_bComplete = false;
        m_bKeepAction = false;
    }

    public override void Action(CGameMain pGameMain)
    {
        if (m_bProcess == false)
        {
            // 액션 시작시 한번만 실행
            m_bProcess = true;
            m_fActionTime = pGameMain.GameTime();
        }

        // 무조건 이러이러한 상태에서만 PVP는 시작이 되기 때문에 CClient에 접근해서 셋팅해도 무방함
        CSingleton<CClient>.Instance.pGameMode.bEnd = true;

        CUnitManager pUnitMgr = (CUnitManager)pGameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit pMyUnit = pUnitMgr.GetUserUnit();
        CUnit pOtherUnit = pUnitMgr.GetOtherUserUnit(CSingleton<CClient>.Instance.pUser.lUserSeq);

        // If no opponent unit is found, the result counts as a win without comparing HP.
        if (pOtherUnit == null)
        {
            CSingleton<CClient>.Instance.pGameMode.bWin = true;
        }
        else
        {
            // HP is compared as a percentage of max HP rather than as raw values, so units with
            // different pools compare fairly. When the percentages are equal, neither bWin nor
            // bLose is set here.
            float fMyHp = CDefine.CalPercent(pMyUnit.pUnitInfo.fMaxHP, pMyUnit.pUnitInfo.fHP);
            float fOtherHp = CDefine.CalPercent(pOtherUnit.pUnitInfo.fMaxHP, pOtherUnit.pUnitInfo.fHP);


            if (fMyHp > fOtherHp)
            {
                CSingleton<CClient>.Instance.pGameMode.bWin = true;
            }
            else if (fMyHp < fOtherHp)
            {
                CSingleton<CClient>.Instance.pGameMode.bLose = true;
            }
        }

        // 결과 화면으로 전환
        CSingleton<CState>.Instance.ChangeEventState(CState.E_EVENT_STATES.ESTATE_RESULT);
        CSingleton<CState>.Instance.AddEventStateChangeTime(1.0f, true);
    }
}

public class CMapActChangeStats : CMapAction
{
    private List<int> m_lstMonsterIndex = new List<int>();
    /// <summary>
    /// Every stat listed here receives the same m_fValue on each matching monster.
    /// </summary>
    private List<stMonsterSkill.e_Stats> m_lstStats = new List<stMonsterSkill.e_Stats>();
    private float m_fValue;

    public CMapActChangeStats(List<int> lstMonsterIndex, List<stMonsterSkill.e_Stats> lstStats, float fValue)
    {
        m_eAction = e_Action.changeStats;
        m_lstMonsterIndex = lstMonsterIndex;
        m_lstStats = lstStats;

        m_fValue = fValue;
    }

    public override void Clear()
    {
        m_bProcess = false;
        m_fActionTime = 0;
        m_bComplete = false;
        m_bKeepAction = false;
    }

    public override void Action(CGameMain pGameMain)
    {
        if (m_bProcess == false)
        {
            // 액션 시작시 한번만 실행
            m_bProcess = true;
            m_fActionTime = pGameMain.GameTime();
        }

        CUnitManager pUnit = (CUnitManager)pGameMain.Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit pCheckUnit = null;
        for (int i = 0; i < pUnit.lstUnit.Count; ++i)
        {
            pCheckUnit = pUnit.lstUnit[i];

            if (pCheckUnit == null)
                continue;


            if (pCheckUnit.eUnitType == CUnit.e_UnitType.Object)
            {
                continue;
            }

            if (pCheckUnit.pMonsterInfo == null)
                continue;


            if (pCheckUnit.pMonsterInfo.bDied)
                continue;

            for (int j = 0; j < m_lstMonsterIndex.Count; ++j)
            {
                if (pCheckUnit.pMonsterInfo.sCardInfo.iIndex == m_lstMonsterIndex[j] || m_lstMonsterIndex[j] == 0)
                {
                    for (int k = 0; k < m_lstStats.Count; ++k)
                    {
                        // This runs on every Action call, so repeated calls apply the change again
                        // to every monster still alive and matching.
                        pCheckUnit.ChangeStatsMonster(m_lstStats[k], m_fValue);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies the same match and stat change to a single unit. It skips the null, object and death
    /// filters and leaves m_bProcess untouched. The unit must have non-null pMonsterInfo.
    /// </summary>
    public void Action(CUnit pUnit)
    {
        for (int j = 0; j < m_lstMonsterIndex.Count; ++j)
        {
            if (pUnit.pMonsterInfo.sCardInfo.iIndex == m_lstMonsterIndex[j] || m_lstMonsterIndex[j] == 0)
            {
                for (int k = 0; k < m_lstStats.Count; ++k)
                {
                    pUnit.ChangeStatsMonster(m_lstStats[k], m_fValue);
                }
            }
        }
    }
}

public class CMapActNextRound : CMapAction
{
    public CMapActNextRound()
    {
        m_eAction = e_Action.nextRound;
    }

    public override void Clear()
    {
        m_bProcess = false;
        m_fActionTime = 0;
        m_bComplete = false;
        m_bKeepAction = false;
    }

    /// <summary>
    /// On every call, not only the first, this calls PlayFinalShoot(0) on the map manager.
    /// </summary>
    public override void Action(CGameMain pGameMain)
    {
        if (m_bProcess == false)
        {
            // 액션 시작시 한번만 실행
            m_bProcess = true;
            m_fActionTime = pGameMain.GameTime();
        }

        // NextRound이기 때문에, Count를 무시하고 강제로 다음 레운드로 진행
        CMapManager pMap = (CMapManager)pGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);

        // FinalShoot을 쏘고 난 이후 다음 라운드
        pMap.PlayFinalShoot(0);
    }
}

public class CMapActBGMOn : CMapAction
{
    /// <summary>
    /// BGM names handed to SetActionBGM on each Action call.
    /// </summary>
    private List<string> m_lstBGM;

    public CMapActBGMOn( List<string> lstBGM )
    {
        m_eAction = e_Action.bgmOn;
        m_lstBGM = lstBGM;
    }

    public override void Clear()
    {
        m_bProcess = false;
        m_fActionTime = 0;
        m_bComplete = false;
        m_bKeepAction = false;
    }

    public override void Action(CGameMain pGameMain)
    {
        if (m_bProcess == false)
        {
            // 액션 시작시 한번만 실행
            m_bProcess = true;
            m_fActionTime = pGameMain.GameTime();
        }

        CMapManager pMap = (CMapManager)pGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
        pMap.SetActionBGM( m_lstBGM );
    }
}

public class CMapActBGMOff : CMapAction
{
    public CMapActBGMOff()
    {
        m_eAction = e_Action.bgmOff;
    }

    public override void Clear()
    {
        m_bProcess = false;
        m_fActionTime = 0;
        m_bComplete = false;
        m_bKeepAction = false;
    }

    public override void Action(CGameMain pGameMain)
    {
        if (m_bProcess == false)
        {
            // 액션 시작시 한번만 실행
            m_bProcess = true;
            m_fActionTime = pGameMain.GameTime();
        }

        CMapManager pMap = (CMapManager)pGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
        // Called on every Action call, not only the first.
        pMap.ClearActionBGM();
    }
}

public class CMapActInfinityWaveInvoke : CMapAction
{
    private int m_iInfinityCount;
    /// <summary>
    /// First round on which IsNowProcess returns true.
    /// </summary>
    private int m_iInfinityStart;
    /// <summary>
    /// Round interval used in the modulo check of IsNowProcess.
    /// </summary>
    private int m_iInfinityMult;
    private float m_fInfinityAttack;
    private float m_fInfinityHP;
    private List<string> m_lstBGM;

    /// <summary>
    /// Candidate wave indices drawn from at random, filled by the constructor.
    /// </summary>
    private List<int> m_lstWaveIndex = new List<int>();
    /// <summary>
    /// Next action index tried when registering a generated wave invoke. It is advanced only while
    /// AddMapAction returns false and is kept across calls. Each registration therefore starts at
    /// the last index used and moves upward from it.
    /// </summary>
    private int m_iRandomIndex = 100000;
    /// <summary>
    /// Indices of the wave invokes created by the latest Action call.
    /// </summary>
    private List<int> m_lstWaveInvokeIndex = new List<int>();
    public CMapActInfinityWaveInvoke(int iStartWaveIndex, int iEndWaveIndex, int iInfinityCount, int iInfinityStart, int iInfinityMult, List<string> lstBGM, float fInfinityAttack, float fInfinityHP)
    {
        m_eAction = e_Action.infinityWaveInvoke;

        m_lstWaveIndex.Clear();
        // Inclusive range: a start of 5 and an end of 8 give [5, 6, 7, 8]. An end below the start
        // leaves the list empty.
        for (int i = iStartWaveIndex; i <= iEndWaveIndex; ++i)
        {
            m_lstWaveIndex.Add(i);
        }
        m_iInfinityCount = iInfinityCount;
        m_iInfinityStart = iInfinityStart;
        m_iInfinityMult = iInfinityMult;

        m_fInfinityAttack = fInfinityAttack;
        m_fInfinityHP = fInfinityHP;

        m_lstBGM = lstBGM;
    }

    public override void Clear()
    {
        m_bProcess = false;
        m_fActionTime = 0;
        m_bComplete = false;
        m_bKeepAction = false;
    }

    public override void Action(CGameMain pGameMain)
    {
        if (m_bProcess == false)
        {
            // 액션 시작시 한번만 실행
            m_bProcess = true;
            m_fActionTime = pGameMain.GameTime();
        }

        CMapManager pMap = (CMapManager)pGameMain.Manager(CManager.EManagerID.MI_MAP_MANAGER);
        // The previous action BGM is cleared before the new list is set, so the two lists are not
        // merged.
        pMap.ClearActionBGM();
        pMap.SetActionBGM(m_lstBGM);

        CSoundControl pAction = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);

        // With a non-empty BGM list, the sound control's strActionBGM is reset to an empty string.
        if(m_lstBGM.Count != 0)
        {
            pAction.strActionBGM = string.Empty;
        }

        // Only the latest batch is kept, because the list is cleared on each call.
        m_lstWaveInvokeIndex.Clear();
        for (int i = 0; i < m_iInfinityCount; ++i)
        {
            // The first argument advances with i for each wave. The result indexes m_lstWaveIndex
            // directly, so it must stay below its Count.
            int iRandomIndex = CSingleton<CRandomTable>.Instance.GetRandom(60 + i, 0, m_lstWaveIndex.Count);
            CMapActWaveInvoke waveInvoke = new CMapActWaveInvoke(m_lstWaveIndex[iRandomIndex]);
            while(pMap.AddMapAction(m_iRandomIndex, waveInvoke) == false)
            {
                ++m_iRandomIndex;
            }
            m_lstWaveInvokeIndex.Add(m_iRandomIndex);
            // Each generated invoke runs immediately after it is registered, so all
            // m_iInfinityCount waves start within this call.
            waveInvoke.Action(pGameMain);
        }
    }

    /// <summary>
    /// Rounds before m_iInfinityStart never qualify. With start 3 and mult 2, rounds 3, 5 and 7
    /// return true and round 4 returns false. A mult of 0 throws DivideByZeroException for any
    /// round at or past the start.
    /// </summary>
    public bool IsNowProcess(int iRound)
    {
        if(iRound < m_iInfinityStart)
        {
            return false;
        }
        return (iRound - m_iInfinityStart) % m_iInfinityMult == 0;
    }

    public float GetInfinityAttack()
    {
        return m_fInfinityAttack;
    }

    public float GetInfinityHP()
    {
        return m_fInfinityHP;
    }

    public List<int> GetWaveInvokeIndex()
    {
        return m_lstWaveInvokeIndex;
    }
}
