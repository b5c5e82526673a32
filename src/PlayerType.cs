/// <summary>
/// The heroes. The names are the hero NameIds of HeroConfig (Enum.Parse) and sprite names;
/// none means no hero given.
/// </summary>
public enum PlayerType
{
	none,
	pajoy,
	noon,
	heartrocker,
	nak,
	bear
}
