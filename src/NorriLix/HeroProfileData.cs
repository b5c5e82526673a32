using System.Xml.Serialization;

namespace NorriLix
{
	/// <summary>
	/// An owned hero. The same object is shared by every screen, so a level-up through
	/// PlayerProfile.AddHeroToInventory is seen wherever it is held.
	/// </summary>
	public class HeroProfileData
	{
		/// <summary>
		/// HeroConfig Id of the hero's current level row.
		/// </summary>
		[XmlAttribute("ID")]
		public string Id;
		[XmlAttribute("NameID")]
		public string NameId;
		public int Level;
		/// <summary>
		/// Exp inside the current level.
		/// </summary>
		public int Exp;
		/// <summary>
		/// Upgrades bought with materials.
		/// </summary>
		public int Natk;
		public int Nhp;
		public int Nenergy;
		/// <summary>
		/// Upgrades the current level allows.
		/// </summary>
		public int MaxNatk;
		public int MaxNhp;
		public int MaxNenergy;
	}
}
