/// <summary>
/// Whether a boss controller is the one in play.
/// </summary>
public enum BossState
{
	Inactive,
	Active
}
