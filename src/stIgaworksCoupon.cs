/// <summary>
/// A coupon reward of demong_shop_table: a shop item or iLinkIndex rubies.
/// </summary>
public struct stIgaworksCoupon
{
	// The coupon row's type column is this enum as a byte.
	public enum e_Type
	{
		item,
		ruby,
	}

	public int iIndex;
	public e_Type eType;
	public int iLinkIndex;
}
