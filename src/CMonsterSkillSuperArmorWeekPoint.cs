/*
 * Declares a monster skill named SuperArmorWeekPoint; its Start and Update are both empty, so
 * neither touches the unit or its monster info.
 */
using e_RaceClass = CMonsterDataPool.e_RaceClass;

//=================================================================================
public class CMonsterSkillSuperArmorWeekPoint : CMonsterSkill
{
    //=================================================================================
    public CMonsterSkillSuperArmorWeekPoint()
    {
    }
    public override void Start()
    {
    }
    public override void Update()
    {
    }
}
//CMonsterSkillSuperArmorWeekPoint
