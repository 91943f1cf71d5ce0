/*
 * Switches the owning monster to attack the player as soon as the skill starts, with its
 * follow-target index reset to 0.
 */
using e_RaceClass = CMonsterDataPool.e_RaceClass;

//=================================================================================
public class CMonsterSkillAttackPlayer : CMonsterSkill
{
    //=================================================================================
    public CMonsterSkillAttackPlayer()
    {
    }
    public override void Start()
    {
        m_pUnit.pMonsterInfo.eAttackTarget = CMonsterInfo.e_AttackTarget.player;
        m_pUnit.pMonsterInfo.iFollowTargetIndex = 0;
    }
    public override void Update()
    {
        // Update only calls OnDestroy, so the target change made in Start is the skill's only
        // effect.
        OnDestroy();
    }
}
//CMonsterSkillAttackPlayer
