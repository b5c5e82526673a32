using System.Xml.Serialization;

namespace NorriLix
{
	/// <summary>
	/// Progress on one achievement.
	/// </summary>
	public class AchievementProfileData
	{
		/// <summary>
		/// Achievement.Id of the config entry.
		/// </summary>
		[XmlAttribute("ID")]
		public string Id;
		/// <summary>
		/// Achievement.Object, an AchievementType name.
		/// </summary>
		[XmlAttribute("Object")]
		public string Obj;
		/// <summary>
		/// Index of the next tier to claim.
		/// </summary>
		public int Level;
		/// <summary>
		/// Progress towards that tier.
		/// </summary>
		public int Amount;
	}
}
