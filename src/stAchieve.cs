/// <summary>
/// One achievement row of achieve_table (목록순서): the Google Play id reported when a character
/// reaches iCount of eType.
/// </summary>
public struct stAchieve
{
	// The table's type column is this enum as a byte; CAchieveControl.Init makes lists for 0 to 11.
	public enum e_Type
	{
		level,
		weapon,
		armor,
		glove,
		shoes,
		necklace,
		monster,
		box,
		noskill,
		nohit,
		nodotge,
	}

	public int iIndex;
	public string strID;
	public string strID_pay;
	public byte btCharacter;
	public e_Type eType;
	public int iCount;
}
