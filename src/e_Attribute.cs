/// <summary>
/// The element of an active skill (속성 in demong_skill_table); no code tells the values apart.
/// </summary>
public enum e_Attribute
{
}
