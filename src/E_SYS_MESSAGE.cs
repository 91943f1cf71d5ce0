/// <summary>
/// The kinds of system message; CSystemMessageControl polls the values 0 to 3.
/// </summary>
public enum E_SYS_MESSAGE
{
	dropitem,
	notification,
	questitem,
	getItem,
}
