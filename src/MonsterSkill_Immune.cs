/// <summary>
/// Declares five CMonsterSkill subclasses whose constructor, Start and Update bodies are all empty,
/// so none adds behavior beyond what it inherits from CMonsterSkill. Each is still a separate type,
/// so code that holds a skill can tell these five apart by type alone.
/// </summary>
public class CMonsterSkillDamagePercentImmune : CMonsterSkill
{
  public CMonsterSkillDamagePercentImmune()
  {
  }

  public override void Start()
  {
  }

  public override void Update()
  {
  }
}

public class CMonsterSkillLinkImmune : CMonsterSkill
{
  public CMonsterSkillLinkImmune()
  {
  }

  public override void Start()
  {
  }

  public override void Update()
  {
  }
}

public class CMonsterSkillKnuckbackImmune : CMonsterSkill
{
  public CMonsterSkillKnuckbackImmune()
  {
  }

  public override void Start()
  {
  }

  public override void Update()
  {
  }
}

public class CMonsterSkillOptionImmune : CMonsterSkill
{
  public CMonsterSkillOptionImmune()
  {
  }

  public override void Start()
  {
  }

  public override void Update()
  {
  }
}

public class CMonsterSkillStunOptionImmune : CMonsterSkill
{
  public CMonsterSkillStunOptionImmune()
  {
  }

  public override void Start()
  {
  }

  public override void Update()
  {
  }
}
