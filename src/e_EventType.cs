/// <summary>
/// The mark of a shop row (이벤트구분 in demong_shop_table, as a byte).
/// </summary>
public enum e_EventType
{
	none,
	sale,
	popular,
	newitem,
}
