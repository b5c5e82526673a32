/// <summary>
/// Kinds of achievement; the names are the Object values of AchievementConfig.
/// </summary>
public enum AchievementType
{
	HaveCharacter,
	Score,
	PlayerLevel,
	HeroLevel5,
	InGame,
	KillChickRobo,
	KillCowRobo,
	KillSheepRobo,
	KillMiniChick,
	KillMiniCow,
	KillMiniSheep
}
