/// <summary>
/// One speech bubble of the comment table.
/// </summary>
public struct stCommentInfo
{
	// CEventControl.Init makes a list for each of the 13 values.
	public enum e_Type
	{
		login,
		loginWeek,
		min3,
		min5,
		min10,
		friend,
		mission,
		mail,
		present,
		rotation,
		touch,
		ingame,
		skill,
	}

	public int iIndex;
	public string strPrefab;
	public float fWidth;
	public float fHeight;
	public byte btLine;
	public float fTime;
	public e_Type eType;
	public string strComment;
	public int iCodeComment;
}
