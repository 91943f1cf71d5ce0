/// <summary>
/// A character's stats at one level (the cha_0N sections of demong_player_table).
/// </summary>
public struct stStatus
{
	public int iIndex;
	public byte btLevel;
	public float fBaseHP;
	public float fBaseAttack;
	public float fBaseDeffence;
	public float fAttackSpeed;
	public float fMoveSpeed;
	public float fCritical;
	public float fAvoidDistance;
	public float fAvoidCoolTime;
	public float fSearchRange;
}
