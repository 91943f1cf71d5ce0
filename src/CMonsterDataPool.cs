/// <summary>
/// Named only for its race enum, which some monster skills alias and never use.
/// </summary>
public class CMonsterDataPool
{
	public enum e_RaceClass
	{
	}
}
