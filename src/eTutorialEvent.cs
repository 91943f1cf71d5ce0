/// <summary>
/// What a tutorial step explains (event in demong_tutorial_table, as a number).
/// </summary>
public enum eTutorialEvent
{
	none,
	explain_main,
	explain_start,
	explain_shop,
	explain_move,
	explain_skill,
	explain_evade,
}
