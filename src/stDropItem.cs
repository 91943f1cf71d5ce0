/// <summary>
/// One drop row of domong_dropitem_table; iPercent is the row's rate in tenths of a percent.
/// </summary>
public struct stDropItem
{
	public int iIndex;
	public int iMonsterIndex;
	public CItem.e_DropCondition eCondition;
	public CItem.e_ItemType eType;
	public string strModel;
	public float fModelSize;
	public float fShadowSize;
	public int iItemIndex;
	public float fFeverTime;
	public float fRecoverHp;
	public float fRecoverTime;
	public int iPercent;
}
