/// <summary>
/// Defines skills that come as ON and OFF pairs, plus one clearing skill. The ON types have empty
/// bodies. The OFF types and the clearing type act once, in Start: each looks up skills of given
/// types on the same unit through pMonsterInfo.GetHaveMonsterSkill, calls OnDestroy on every one it
/// finds, then calls OnDestroy on itself. Update is empty in all of them.
/// </summary>
public class CMonsterSkillUnbeatAbleON : CMonsterSkill
{
  public CMonsterSkillUnbeatAbleON()
  {
  }

  public override void Start()
  {
  }

  public override void Update()
  {
  }
}
public class CMonsterSkillUnbeatAbleOFF : CMonsterSkill
{
  public CMonsterSkillUnbeatAbleOFF()
  {
  }

  public override void Start()
  {
    // A null result means the unit holds no skill of this type, so that case is skipped.
    CMonsterSkill skill = m_pUnit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.unbeatableOn);
    if (skill != null)
      skill.OnDestroy();

    // This skill destroys itself whether or not a target skill was found.
    OnDestroy();
  }

  public override void Update()
  {
  }
}

public class CMonsterSkillOnlyWeakPointDamageON : CMonsterSkill
{
  public CMonsterSkillOnlyWeakPointDamageON()
  {
  }

  public override void Start()
  {
  }

  public override void Update()
  {
  }
}
public class CMonsterSkillOnlyWeakPointDamageOFF : CMonsterSkill
{
  public CMonsterSkillOnlyWeakPointDamageOFF()
  {
  }

  public override void Start()
  {
    CMonsterSkill skill = m_pUnit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.onlyWeakpointDamageOn);
    if (skill != null)
      skill.OnDestroy();

    OnDestroy();
  }

  public override void Update()
  {
  }
}

public class CMonsterSkillClearQuestTarget : CMonsterSkill
{
  public CMonsterSkillClearQuestTarget()
  {
  }

  public override void Start()
  {
    // The four types are looked up and destroyed one after another. A missing one is skipped
    // without stopping the rest.
    CMonsterSkill skill = m_pUnit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.questTarget);
    if (skill != null)
      skill.OnDestroy();

    skill = m_pUnit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.whiteTarget);
    if (skill != null)
      skill.OnDestroy();

    skill = m_pUnit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.redTarget);
    if (skill != null)
      skill.OnDestroy();

    skill = m_pUnit.pMonsterInfo.GetHaveMonsterSkill(stMonsterSkill.e_Type.colorRed);
    if (skill != null)
      skill.OnDestroy();

    OnDestroy();
  }

  public override void Update()
  {
  }
}
