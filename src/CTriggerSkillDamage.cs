/*
 * Damages one target unit with a skill every half second while the trigger runs. Each tick
 * resolves the skill record, the caster and the target, computes damage with CalcDamage using the
 * skill's missile index, and applies it at the target's head height. It then plays that missile's
 * explosion effect and sound.
 */
using UnityEngine;

public class CTriggerSkillDamage : CTrigger
{
    private int m_iOtherUnit = 0;
    private int m_iSkillindex = 0;

    /// <summary>
    /// Half-second accumulator; any overshoot past 0.5 is dropped when it resets to 0.
    /// </summary>
    private float m_fUpdateTime = 0f;

    public CTriggerSkillDamage(float fStartTime, float fDurationTime, int iIndex, int iOtherIndex, int iSkillIndex) : base(fStartTime, fDurationTime, iIndex)
    {
        m_iOtherUnit = iOtherIndex;
        m_iSkillindex = iSkillIndex;
    }

    public override void Start()
    {
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
        m_fUpdateTime += Time.deltaTime;
        if (m_fUpdateTime < 0.5f)
            return;

        m_fUpdateTime = 0f;

        CUIManager tUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        CSoundManager tSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
        CSkillControl tSkillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
        stSkillInfo skill = tSkillControl.GetSkillInfo(m_iSkillindex);
        // An unknown skill skips the tick after the timer has already reset, so the next attempt
        // comes another half second later.
        if (skill.iIndex == 0)
            return;

        CUnitManager tUnitManager = (CUnitManager) Manager (CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = tUnitManager.GetUnit (iIndex);
        if (unit == null)
            return;

        CUnit otherUnit = tUnitManager.GetUnit(m_iOtherUnit);
        if (otherUnit == null)
            return;

        if (tUnitManager.AttackAble(unit, otherUnit))
        {
            float fDamage = tUnitManager.CalcDamage(unit, otherUnit, 0f, CUnitManager.e_CriticalType.none, 0f, skill.iMissileIndex, m_iSkillindex);
            // Damage lands at the position raised by GetHeight on y, while the explosion effect
            // below uses the bare position.
            tUnitManager.DamageProcess(unit, otherUnit, otherUnit.pMove.vPosition + new Vector3(0, otherUnit.GetHeight(), 0), fDamage);

            // Hit Effect
            CMissileManager tMissileManager = (CMissileManager) Manager (CManager.EManagerID.MI_MISSILE_MANAGER);
            stMissileInfo missileInfo = tMissileManager.GetMissileInfo(skill.iMissileIndex);
            if (missileInfo.iIndex != 0)
            {
                tUIManager.AddDamageFX(missileInfo.strExplosionFile, otherUnit.pMove.vPosition, missileInfo.fExplosionScale);
                tSoundManager.AddPlay(missileInfo.strExplosionSound);
            }
        }


    }
}
