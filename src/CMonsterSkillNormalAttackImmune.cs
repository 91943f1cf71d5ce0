/*
 * Declares a monster skill named for immunity to normal attacks; its Start and Update are both
 * empty, so neither changes the unit or its monster info.
 */
using e_RaceClass = CMonsterDataPool.e_RaceClass;

//=================================================================================
public class CMonsterSkillNormalAttackImmune : CMonsterSkill
{
    //=================================================================================
    public CMonsterSkillNormalAttackImmune()
    {
    }
    public override void Start()
    {

    }
    public override void Update()
    {
    }
}
//CMonsterSkillNormalAttackImmune
