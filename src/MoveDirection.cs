/// <summary>
/// A direction of movement.
/// </summary>
public enum MoveDirection
{
	LEFT,
	RIGHT,
	UP,
	DOWN
}
