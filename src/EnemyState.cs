/// <summary>
/// State of a boss or minion and of its animation.
/// </summary>
public enum EnemyState
{
	IDLE,
	HURT,
	ATTACK,
	BUMP,
	DIE
}
