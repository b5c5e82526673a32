using System.Collections.Generic;
using System.Xml.Serialization;

namespace NorriLix
{
	/// <summary>
	/// The player's achievement progress, one entry per AchievementConfig achievement.
	/// </summary>
	public class AchievementProfile : BentoProfile
	{
		[XmlArrayItem("AchievementProfileData")]
		public List<AchievementProfileData> AchievementList	=	new List<AchievementProfileData>();
	}
}
