/// <summary>
/// The hero skill in use, from the SkillConfig Detail: shield, transformation, burn,
/// tripplebullet, colorbullet.
/// </summary>
public enum SKILLTYPE
{
	NONE,
	SHIELD,
	TRANSFORM,
	BURN,
	TRIPPLEBULLET,
	COLORBULLET
}
