/// <summary>
/// Kinds of pickup.
/// </summary>
public enum ItemType
{
	SCORE,
	BULLET,
	SKILL,
	HP,
	ENERGY
}
