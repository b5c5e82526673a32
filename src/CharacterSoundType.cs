/// <summary>
/// Hero sound effects.
/// </summary>
public enum CharacterSoundType
{
	fire,
	item,
	skill,
	getBullet,
	getSpecialItem,
	runoutgas
}
