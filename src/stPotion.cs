/// <summary>
/// One potion of domong_dropitem_table.
/// </summary>
public struct stPotion
{
	public int iIndex;
	public CItem.e_PotionType eType;
	public float fValue;
	public float fTime;
	public int iItemCode;
}
