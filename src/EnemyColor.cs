/// <summary>
/// Bullet, pickup and weak-point colour. The names are sprite names. white is the colourless
/// bullet and the 0 member, so an unassigned EnemyColor field is colourless; none, NONE and Null
/// are the other spellings the callers use for it, with the same value.
/// </summary>
public enum EnemyColor
{
	white,
	red,
	blue,
	yellow,
	none = white,
	NONE = white,
	Null = white
}
