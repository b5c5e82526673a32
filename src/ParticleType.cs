/// <summary>
/// Particle effects shown by ParticleController.ShowParticle.
/// </summary>
public enum ParticleType
{
	RightBullet,
	PickUpOrMiniDie,
	NoonSkill,
	BossDie,
	MiniHurt,
	MiniDie,
	HRKSkill,
	JokSkill
}
