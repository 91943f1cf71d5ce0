/*
 * Forwards one skill-hit follow-up to the unit manager at start. It looks up the unit by the other
 * index and passes that unit along with the attacker index, option, time, point and the optional
 * values.
 */
using UnityEngine;

public class CTriggerSkillHitAfterOption : CTrigger
{
    private int m_iOtherIndex   = 0;
    private int m_iAttackIndex  = 0;

    private stMonsterSkill.e_Option m_eOption = stMonsterSkill.e_Option.end;
    private float m_fTime = 0.0f;

    private Vector3 m_v3Point = Vector3.zero;

    private float m_fTypeValue = 0.0f;
    private int m_iSkillIndex  = 0;
    private float m_fSlowPercent = 0.0f;

    /// <summary>
    /// The base index is 0; the affected unit's index is kept in m_iOtherIndex instead.
    /// </summary>
    public CTriggerSkillHitAfterOption(float fStartTime, float fDurationTime, int iOtherIndex, int iAttackIndex, stMonsterSkill.e_Option eOption, float fTime, Vector3 v3Point, float fTypeValue = 0.0f, int iSkillIndex = 0, float fSlowPercent = 0.0f) : base(fStartTime, fDurationTime, 0)
    {
        m_iOtherIndex = iOtherIndex;
        m_iAttackIndex = iAttackIndex;
        m_eOption = eOption;
        m_fTime = fTime;
        m_v3Point = v3Point;

        m_fTypeValue = fTypeValue;
        m_iSkillIndex = iSkillIndex;
        m_fSlowPercent = fSlowPercent;
    }

    public override void Start()
    {
        CUnitManager unitManager = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);

        // Unlike most triggers here, a missing unit is not filtered out; the lookup result goes
        // straight to SkillHitAfterOption.
        CUnit pUnit = unitManager.GetUnit(m_iOtherIndex);

        unitManager.SkillHitAfterOption(pUnit, m_iAttackIndex, m_eOption, m_fTime, m_v3Point, m_fTypeValue, m_iSkillIndex, m_fSlowPercent);
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
    }
}
