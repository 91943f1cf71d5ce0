/*
 * Gives a non-user unit a monster skill, picked by skill index or by skill type depending on which
 * constructor built the trigger. Update resolves the unit and forwards the request to the AI
 * manager, and user units are ignored.
 */
using UnityEngine;

public class CTriggerCreateMonsterSkill : CTrigger 
{
    private int m_iSkillIndex;
    private stMonsterSkill.e_Type m_eType;
    private bool m_bActive;
    private bool m_bFirstUser;

    public CTriggerCreateMonsterSkill(float fStartTime, float fDurationTime, int iIndex, int iSkillIndex, bool bActive = true, bool bFirstUser = true) : base(fStartTime, fDurationTime, iIndex)
    {
        m_iSkillIndex = iSkillIndex;
        m_bActive = bActive;
        m_bFirstUser = bFirstUser;
    }

    /// <summary>
    /// This overload leaves m_iSkillIndex at 0, which sends Update into the type-based branch.
    /// </summary>
    public CTriggerCreateMonsterSkill(float fStartTime, float fDurationTime, int iIndex, stMonsterSkill.e_Type eType, bool bActive = true, bool bFirstUser = true) : base(fStartTime, fDurationTime, iIndex)
    {
        m_eType = eType;
        m_bActive = bActive;
        m_bFirstUser = bFirstUser;
    }

    public override void Start()
    {
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
        CUnitManager tUnitManager = (CUnitManager) Manager (CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = tUnitManager.GetUnit(iIndex);

        if (unit == null)
            return;

        if (unit.eUnitType != CUnit.e_UnitType.user)
        {
            CAIManager tAIManager = (CAIManager)Manager(CManager.EManagerID.MI_AI_MANAGER);

            // A nonzero index takes priority. The index constructor given 0 falls through to
            // m_eType, which it never set, so the enum's zero value is used.
            if (m_iSkillIndex != 0)
                tAIManager.CreateMonsterSkill(unit, m_iSkillIndex, m_bActive, m_bFirstUser);
            else
                tAIManager.CreateMonsterSkill(unit, m_eType, m_bActive, m_bFirstUser);
        }
    }
}
