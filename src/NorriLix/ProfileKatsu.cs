using System.Collections.Generic;

namespace NorriLix
{
	/// <summary>
	/// The set of all the player's profiles, as Local.GetProfileKatsu returns it. Objects holds
	/// the same profile objects that Local.GetProfile hands out.
	/// </summary>
	public class ProfileKatsu
	{
		public List<BentoProfile> Objects					=	new List<BentoProfile>();
	}
}
