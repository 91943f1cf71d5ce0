/*
 * Puts a unit into motion stop for the trigger's lifetime. Start sets the unit info's motion-stop
 * flag and, for non-user units, clears the monster's dont-move skills. OnDestroy clears the flag
 * and recreates the skills listed in the monster's skill backup through the AI manager, then
 * empties that list.
 */
using UnityEngine;

public class CTriggerMotionStop : CTrigger
{
    private bool m_bFrezee = false;

    public CTriggerMotionStop(float fStartTime, float fDurationTime, int iIndex, bool bFrezee) : base(fStartTime, fDurationTime, iIndex)
    {
        m_bFrezee = bFrezee;
    }

    public override void Start()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit pUnit = unitManager.GetUnit(iIndex);
        if (pUnit == null)
        {
            return;
        }

        if (pUnit.pUnitInfo == null)
        {
            return;
        }

        pUnit.pUnitInfo.bMotionStop = true;

        if (pUnit.eUnitType != CUnit.e_UnitType.user)
        {
            pUnit.pMonsterInfo.ClearDontMoveSkill();
        }
    }

    public override void OnDestroy()
    {
        CCardControl pCardCon = (CCardControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CARD_CONTROL);

        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit pUnit = unitManager.GetUnit(iIndex);
        if (pUnit == null)
        {
            return;
        }

        if (pUnit.pUnitInfo == null)
        {
            return;
        }

        pUnit.pUnitInfo.bMotionStop = false;

        if (pUnit.eUnitType != CUnit.e_UnitType.user)
        {
            CAIManager aiManager = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);
            for (int i = 0; i < pUnit.pMonsterInfo.lstMonsterSkillBackup.Count; ++i)
            {
                stMonsterSkill pSkill = pCardCon.GetMonsterSkill(pUnit.pMonsterInfo.lstMonsterSkillBackup[i]);

                // With freeze on, backed-up skills of the throwStone type are not recreated; with
                // freeze off, every backed-up skill is recreated.
                if (m_bFrezee == false || (m_bFrezee == true && pSkill.eType != stMonsterSkill.e_Type.throwStone))
                {
                    aiManager.CreateMonsterSkill(pUnit, pUnit.pMonsterInfo.lstMonsterSkillBackup[i], true, true, true, false);
                }
            }
            // Emptying the backup list after recreation keeps a later motion stop from recreating
            // the same skills again.
            pUnit.pMonsterInfo.lstMonsterSkillBackup.Clear();
        }
    }

    public override void Update()
    {
    }
}
