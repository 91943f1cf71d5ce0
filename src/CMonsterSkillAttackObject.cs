/*
 * Switches the owning monster to attack objects as soon as the skill starts, with its
 * follow-target index reset to 0.
 */
using e_RaceClass = CMonsterDataPool.e_RaceClass;

//=================================================================================
public class CMonsterSkillAttackObject : CMonsterSkill
{
    //=================================================================================
    public CMonsterSkillAttackObject()
    {
    }
    public override void Start()
    {
        m_pUnit.pMonsterInfo.eAttackTarget = CMonsterInfo.e_AttackTarget.Object;
        m_pUnit.pMonsterInfo.iFollowTargetIndex = 0;
    }
    public override void Update()
    {
        // Update only calls OnDestroy, so the target change made in Start is the skill's only
        // effect.
        OnDestroy();
    }
}
//CMonsterSkillAttackObject
