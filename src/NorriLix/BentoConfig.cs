namespace NorriLix
{
	/// <summary>
	/// Base of every XML config class. Local.GetConfig loads a config from the shipped
	/// Resources and hands it out as this type; callers cast it to the class they asked for.
	/// </summary>
	public class BentoConfig
	{
	}
}
