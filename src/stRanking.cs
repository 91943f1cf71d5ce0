/// <summary>
/// One leaderboard row of achieve_table (랭킹): the Google Play id a score of eType is posted to.
/// </summary>
public struct stRanking
{
	// The table's type column is this enum as a byte; CAchieveControl.Init makes lists for 0 to 5.
	public enum e_Type
	{
		level,
		hunterRank,
		stage,
		infinity,
		round,
	}

	public int iIndex;
	public string strID;
	public string strID_pay;
	public byte btCharacter;
	public e_Type eType;
	public int iCount;
}
