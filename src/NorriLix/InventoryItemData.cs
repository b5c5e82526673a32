using System.Xml.Serialization;

namespace NorriLix
{
	/// <summary>
	/// A material or boost the player holds: Amount is the stock, or the level of an
	/// upgradeable boost.
	/// </summary>
	public class InventoryItemData
	{
		[XmlAttribute("ID")]
		public string Id;
		public int Amount;
	}
}
