/// <summary>
/// Phase of a run.
/// </summary>
public enum GamePlayState
{
	START,
	ANIMATION,
	GAMEPLAY,
	BONUSSTAGE,
	END
}
