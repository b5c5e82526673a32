/// <summary>
/// Hero animation; the names are part of the animation keys (e.g. "normal_idle").
/// </summary>
public enum CharacterAnimState
{
	idle,
	up,
	down,
	shock
}
