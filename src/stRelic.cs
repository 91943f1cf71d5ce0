/// <summary>
/// The relic a stage gives at one grade (the relic section of domong_dropitem_table).
/// </summary>
public struct stRelic
{
	public int iIndex;
	public byte btRank;
	public string strItem;
	public CItem.e_RelicType eType;
	public float fValue;
	public string strIcon;
	public int iCodeName;
	public string strOption;
	public int iCodeOption;
}
