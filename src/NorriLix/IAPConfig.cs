/*
 * Holds the store's product list, loaded once from Resources by Local.GetConfig.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NorriLix
{
	/// <summary>
	/// The store's products.
	/// </summary>
	public class IAPConfig : BentoConfig
	{
		[XmlArrayItem("IAPItem")]
		public List<IAPItem> Items							=	new List<IAPItem>();
	}
}
