/*
 * Switches the owning monster to attack anything as soon as the skill starts, with its
 * follow-target index reset to 0.
 */
using e_RaceClass = CMonsterDataPool.e_RaceClass;

//=================================================================================
public class CMonsterSkillAttackAnything : CMonsterSkill
{
    //=================================================================================
    public CMonsterSkillAttackAnything()
    {
    }
    public override void Start()
    {
        m_pUnit.pMonsterInfo.eAttackTarget = CMonsterInfo.e_AttackTarget.anything; 
        m_pUnit.pMonsterInfo.iFollowTargetIndex = 0;
    }
    public override void Update()
    {
        // Update does nothing but call OnDestroy, so Start holds the whole effect of this skill.
        OnDestroy();
    }
}
//CMonsterSkillAttackAnything
