/// <summary>
/// Boosts taken into a run (BoostupConfig shield, powerup, fuel, su, epu, ecu).
/// </summary>
public enum SpecialType
{
	Shield,
	PowerUp,
	Fuel,
	ScoreUp,
	EXPPlayerUp,
	EXPCharacterUp
}
