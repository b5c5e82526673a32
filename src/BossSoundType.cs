/// <summary>
/// Boss sound effects.
/// </summary>
public enum BossSoundType
{
	start,
	standby,
	attack,
	attack2,
	shield,
	hit,
	die
}
