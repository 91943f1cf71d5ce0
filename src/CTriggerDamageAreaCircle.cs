/*
 * Deals area damage in a flat circle around a fixed point: Start makes one pass and Update repeats
 * it every half second. Each pass checks units of other types and accepts one if its position, or
 * any non-weapon collision part, lies within m_fRange in 2D. Accepted units then get damage, a hit
 * effect and a sound. m_bFirstAttack persists across passes, so only the first successful hit is
 * passed as the first attack.
 */
using UnityEngine;

public class CTriggerDamageAreaCircle : CTrigger
{
    private Vector3 m_v3Position = Vector3.zero;
    private int m_iSkillindex = 0;

    /// <summary>
    /// Sums Time.deltaTime between Update calls and is reset to 0 after each half-second tick.
    /// </summary>
    private float m_fUpdateTime = 0f;

    /// <summary>
    /// The radius compared with CDefine.GetDistance2D; the constructor always replaces the 0.3
    /// default.
    /// </summary>
    private float m_fRange = 0.3f;

    // 데미지 넘버를 표시하기 위해 첫 공격 체크는 넘긴다
    private bool m_bFirstAttack = true;

    public CTriggerDamageAreaCircle(float fStartTime, float fDurationTime, int iIndex, Vector3 v3Position, int iSkillIndex, float fRange) : base(fStartTime, fDurationTime, iIndex)
    {
        m_v3Position = v3Position;
        m_iSkillindex = iSkillIndex;
        m_fRange = fRange;
    }

    public override void Start()
    {
        Damage();
    }

    public override void OnDestroy()
    {
    }

    public override void Update()
    {
        // Example: with frames of 0.2s the sum runs 0.2, 0.4, 0.6, so damage fires on the third
        // frame and the leftover 0.1 is thrown away.
        m_fUpdateTime += Time.deltaTime;
        if (m_fUpdateTime < 0.5f)
            return;

        m_fUpdateTime = 0f;

        Damage();
    }

    private void Damage()
    {
        CUIManager tUIManager = (CUIManager)Manager(CManager.EManagerID.MI_UI_MANAGER);
        CSoundManager tSoundManager = (CSoundManager)Manager(CManager.EManagerID.MI_SOUND_MANAGER);
        CSkillControl tSkillControl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);

        CUnitManager tUnitManager = (CUnitManager) Manager (CManager.EManagerID.MI_UNIT_MANAGER);

        CUnit unit = tUnitManager.GetUnit (iIndex);

        if (unit == null)
            return;

        // For user casters the skill must resolve to a record with a nonzero iIndex, or the whole
        // pass is skipped; other casters need no skill record.
        CUnit.e_UnitType eUnitType = unit.eUnitType;

        if (eUnitType == CUnit.e_UnitType.user)
        {
            stSkillInfo skill = tSkillControl.GetSkillInfo(m_iSkillindex);
            if (skill.iIndex == 0)
                return;
        }

        CUnit friend = null;
        for (int i = 0; i < tUnitManager.lstUnit.Count; ++i)
        {
            friend = tUnitManager.lstUnit[i];
            if (friend == null)
                continue;

            // Units that share the caster's type are never candidates.
            if (friend.eUnitType == eUnitType)
                continue;

            // 광역 데미지 처리시 유닛의 위치 외에 콜리젼 위치도 범위 안에 있는지 체크

            bool bDamageTarget = false;

            Vector3 vDamagePosition = friend.pMove.vPosition;

            if (CDefine.GetDistance2D(m_v3Position, friend.pMove.vPosition) <= m_fRange)
                bDamageTarget = true;

            // Collision parts are checked only when the unit's own position misses; the first
            // non-weapon part in range also becomes the damage position.
            if (!bDamageTarget)
            {
                CCollisionProcess collisionProcess = null;
                for (int j = 0; j < friend.lstCollisionProcess.Count; ++j)
                {
                    collisionProcess = friend.lstCollisionProcess[j];
                    if (collisionProcess == null)
                        continue;

                    if (collisionProcess.COLLISION_PART != CCollisionProcess.e_CollisionPart.WEAPON)
                    {
                        if (CDefine.GetDistance2D(m_v3Position, collisionProcess.transform.position) <= m_fRange)
                        {
                            bDamageTarget = true;
                            vDamagePosition = collisionProcess.transform.position;
                            break;
                        }
                    }
                }
            }

            if (bDamageTarget)
            {
                // Being in range is not enough: the unit manager must allow the attack and the
                // target's BODY collision must be enabled.
                if (tUnitManager.AttackAble(unit, friend) 
                    && friend.IsEnableCollision(CCollisionProcess.e_CollisionPart.BODY))
                {
                    // Skill 데미지일때 위치를 조금씩 오프셋
                    Vector3 vOffset = Vector3.zero;

                    int iMissileIndex = 0;

                    if (eUnitType == CUnit.e_UnitType.user)
                    {
                        stSkillInfo skillOffset = tSkillControl.GetSkillInfo(m_iSkillindex);
                        iMissileIndex = skillOffset.iMissileIndex;

                        // Two name substrings each select an offset scaled by target height.
                        // Height 2 gives y 0.5 and z -0.667 for the first, and y 0.4 and z -0.667
                        // for the second.
                        if (skillOffset.strName.Contains("폭격"))
                        {
                            vOffset.y = friend.GetHeight() / 4f;
                            vOffset.z = -(friend.GetHeight() / 3f);
                        }
                        else if (skillOffset.strName.Contains("산성"))
                        {
                            vOffset.y = friend.GetHeight() / 5f;
                            vOffset.z = -(friend.GetHeight() / 3f);
                        }
                    }

                    tUnitManager.DamageProcess(unit, friend, vDamagePosition + vOffset, 0f, m_bFirstAttack, CCollisionProcess.e_CollisionPart.BODY,0f,0f, iMissileIndex, m_iSkillindex);

                    // Hit Effect
                    CMissileManager tMissileManager = (CMissileManager) Manager (CManager.EManagerID.MI_MISSILE_MANAGER);

                    // Non-user casters keep iMissileIndex 0. The effect and sound play only when
                    // GetMissileInfo returns a record with a nonzero iIndex.
                    stMissileInfo missileInfo = tMissileManager.GetMissileInfo(iMissileIndex);
                    if (missileInfo.iIndex != 0)
                    {
                        tUIManager.AddDamageFX(missileInfo.strExplosionFile, vDamagePosition + vOffset, missileInfo.fExplosionScale);
                        tSoundManager.AddPlay(missileInfo.strExplosionSound);
                    }

                    m_bFirstAttack = false;
                }
            }
        }
    }
}
