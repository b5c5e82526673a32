/// <summary>
/// Minion and helper sound effects.
/// </summary>
public enum EnemySoundType
{
	fly,
	hit,
	die
}
