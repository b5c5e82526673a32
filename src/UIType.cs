/// <summary>
/// Interface sound effects.
/// </summary>
public enum UIType
{
	RequiteRandom,
	RequiteSuccess
}
