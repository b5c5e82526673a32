/// <summary>
/// The boss of the current stage; the names are also sprite names of the boss HP bar.
/// </summary>
public enum BossType
{
	ROBOTCHICK,
	ROBOTCOW,
	ROBOTSHEEP,
	SPECIAL
}
