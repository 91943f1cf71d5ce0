/*
 * Heals a unit in small steps spread over the trigger's duration. Start works out the per-step
 * amount and records the unit type. Update applies one step every 0.1 s through the user or
 * monster path and keeps a running total, and OnDestroy adds whatever part of the full amount is
 * still owed. Both paths clamp HP to the maximum and refresh the matching HP display.
 */
using UnityEngine;

public class CTriggerRecoverHp : CTrigger
{
    private float fDuration;
    private float fTimeHp;
    private float fWaitTime;
    private float fTempHp;
    private bool bUpdateFxBlood;
    private int iRecoveryHp;
    private CUnit.e_UnitType eUnitType;

    public CTriggerRecoverHp(float fStartTime, float fDurationTime, int iIndex, int iHp) : base(fStartTime, fDurationTime, iIndex)
    {
        fDuration = fDurationTime;
        iRecoveryHp = iHp;
    }

    public override void Start()
    {
        // The heal is split into ten steps per second; for example, 50 HP over 2 s gives 50 / 20 =
        // 2.5 HP per step.
        fTimeHp = (float)iRecoveryHp / (fDuration * 10.0f);

        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = unitManager.GetUnit(iIndex);
        if (unit == null)
        {
            return;
        }

        eUnitType = unit.eUnitType;

        if (eUnitType == CUnit.e_UnitType.user == true)
        {
            // Records whether the user was at or below 30% HP when healing began; only in that
            // case does rising above 30% refresh the blood effect.
            bUpdateFxBlood = unit.pPlayerInfo.fHP / unit.pUnitInfo.fMaxHP * 100.0f <= 30.0f;
        }
        else
        {
            bUpdateFxBlood = false;
        }
    }

    public override void OnDestroy()
    {
        // Makes up any shortfall from steps that did not run; for example, if only 18 of 20 steps
        // ran, 50 - 45 = 5 HP is added at the end. An overshoot is not taken back.
        if (iRecoveryHp > fTempHp)
        {
            if (eUnitType == CUnit.e_UnitType.user == true)
            {
                UpdateUserHp(iRecoveryHp - fTempHp);
            }
            else
            {
                UpdateMonsterHp(iRecoveryHp - fTempHp);
            }
        }
    }

    public override void Update()
    {
        fWaitTime += Time.deltaTime;
        // Each call adds at most one step, so a long frame still yields a single step.
        if (fWaitTime < 0.1f)
        {
            return;
        }
        fWaitTime = 0.0f;

        if (eUnitType == CUnit.e_UnitType.user == true)
        {
            UpdateUserHp(fTimeHp);
        }
        else
        {
            UpdateMonsterHp(fTimeHp);
        }

        fTempHp += fTimeHp;
    }

    private void UpdateUserHp(float fHp)
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = unitManager.GetUnit(iIndex);
        if (unit == null)
        {
            return;
        }

        // Dead users are not healed.
        if (unit.eUnitType != CUnit.e_UnitType.user || unit.pPlayerInfo.bDied == true)
        {
            return;
        }

        unit.pPlayerInfo.fHP += fHp;
        if (unit.pPlayerInfo.fMaxHP < unit.pPlayerInfo.fHP)
        {
            unit.pPlayerInfo.fHP = unit.pPlayerInfo.fMaxHP;
        }

        CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);

        uiManager.UpdateHPBarLabel(unit, 0.0f);
        if (unit.pPlayerInfo.fHP / unit.pUnitInfo.fMaxHP * 100.0f > 30.0f && bUpdateFxBlood == true)
        {
            uiManager.UpdateFXBlood(unit);
        }
    }

    private void UpdateMonsterHp(float fHp)
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = unitManager.GetUnit(iIndex);
        if (unit == null)
        {
            return;
        }

        // Only monster-type units are healed on this path.
        if (unit.eUnitType != CUnit.e_UnitType.monster)
        {
            return;
        }

        float beHP = unit.pMonsterInfo.fHP;
        unit.pMonsterInfo.fHP += fHp;
        if (unit.pMonsterInfo.fMaxHP < unit.pMonsterInfo.fHP)
        {
            unit.pMonsterInfo.fHP = unit.pMonsterInfo.fMaxHP;
        }

        CUIManager uiManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);

        // Bosses refresh the boss bar using the HP from before the heal; other monsters add a
        // monster HP bar UI entry.
        if (unit.sCardInfo.eGrade == stCardInfo.e_Grade.boss)
        {
            uiManager.UpdateBossHP(unit, beHP);
        }
        else
        {
            uiManager.AddText2DUI("Prefabs/UI/play_monsterHP", unit, CUIManager.cGameText.e_Type.hpbar, "game_over");
        }
    }
}
