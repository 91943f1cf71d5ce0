/*
 * Declares a super-armor monster skill whose Start and Update are both empty, so neither touches
 * the unit or its monster info.
 */
using e_RaceClass = CMonsterDataPool.e_RaceClass;

//=================================================================================
public class CMonsterSkillSuperArmor : CMonsterSkill
{
    //=================================================================================
    public CMonsterSkillSuperArmor()
    {
    }
    public override void Start()
    {
    }
    public override void Update()
    {
    }
}

//CMonsterSkillSuperArmor
