/// <summary>
/// The equipment parts a character upgrades.
/// </summary>
public enum e_ItemPart
{
	weapon,
	armor,
	helm,
	glove,
	shoes,
	necklace,
	ring,
	earring,
}
