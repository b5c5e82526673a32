using System.Xml.Serialization;

namespace NorriLix
{
	/// <summary>
	/// One store product.
	/// </summary>
	public class IAPItem
	{
		/// <summary>
		/// The store's product id, passed to IAP.Purchase.
		/// </summary>
		[XmlAttribute("ID")]
		public string Id;
		/// <summary>
		/// A title containing "money" sells silver coins; one containing "jewel" sells gold.
		/// </summary>
		public string Title;
		/// <summary>
		/// Starts with the amount credited and a space, e.g. "100 jewels".
		/// </summary>
		public string Description;
		/// <summary>
		/// Shown as text.
		/// </summary>
		public string Price;
	}
}
