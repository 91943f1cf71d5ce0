/// <summary>
/// A monster skill used after iAttackCount hits of one kind, with fAttackPercent chance.
/// </summary>
public struct stHittedSkill
{
	public int iAttackUseSkill;
	public int iAttackCount;
	public float fAttackPercent;
}
