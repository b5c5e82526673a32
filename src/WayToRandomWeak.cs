/// <summary>
/// How a boss picks its next weak colour: at random or in a fixed loop.
/// </summary>
public enum WayToRandomWeak
{
	RANDOM,
	LOOP
}
