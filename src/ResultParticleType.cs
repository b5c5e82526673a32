/// <summary>
/// Level-up particles of the three hero slots on the result screen.
/// </summary>
public enum ResultParticleType
{
	Char1,
	Char2,
	Char3
}
