/// <summary>
/// What sets a passive skill off (발동 in demong_skill_table, as a byte).
/// </summary>
public enum e_InvokeType
{
	activeSkill,
	assailant,
	rangeAttack,
}
