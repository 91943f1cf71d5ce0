/*
 * Fires a volley of missiles along the aim ray, with as many missiles as fValue1. Launches are
 * staggered in time by the missile data's delay. Update cancels the skill when the owner rolls.
 * Damage and hit callbacks do nothing.
 */
using UnityEngine;

public class CPlayerSkillPenetrateArrow : CPlayerSkill
{
    public CPlayerSkillPenetrateArrow() : base()
    {

    }

    public override void Start()
    {
    }

    public override void Update()
    {
        if (m_pUnit.pUnitInfo.bRoll)
        {
            OnDestroy();
            return;
        }      
    }

    public override bool Shoot(Ray ray)
    {
        CMissileManager pMissileManager = (CMissileManager)Manager(CManager.EManagerID.MI_MISSILE_MANAGER);
        stMissileInfo MissileInfo = pMissileManager.GetMissileInfo(sSkillInfo.iMissileIndex);

        // Index zero marks a missing missile entry, so nothing is fired.
        if (MissileInfo.iIndex == 0)
            return false;
        
        // The loop compares a byte counter against a float, so a fractional count rounds up. For
        // example, fValue1 = 2.5 fires i = 0, 1 and 2, which is three missiles.
        for (byte i=0; i < sSkillInfo.fValue1; ++i)
        {
            // Every missile aims at the point 100 units along the ray from its origin. Its start
            // time is Time.time + i × fDiffDelayTime, so with a 0.2 delay the launches come at 0,
            // 0.2 and 0.4 seconds.
            pMissileManager.CreateMissile(m_pUnit
                                                        , ray.origin + ray.direction * 100.0f
                                                        , sSkillInfo.iMissileIndex
                                                        , MissileInfo.strLaunchSound
                                                        , sSkillInfo.iIndex
                                                        , Time.time + i * MissileInfo.fDiffDelayTime
                                                        , "ArrowSocket"
                                                        , Vector3.zero
                                                        , ray.origin
                                                        , CUnit.e_UnitType.user
                                                        , default(Vector3)
                                                        , false
                                                        , 0
                                                        );
        }
        return true;
    }

    public override void DamageAfterProcess()
    {
    }

    public override void HitAfterProcess(Vector3 v3Point , float SLOW_PERCENT = 0)
    {
    }
}
