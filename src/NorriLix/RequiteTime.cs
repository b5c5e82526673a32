using System.Xml.Serialization;

namespace NorriLix
{
	/// <summary>
	/// When an offer was last claimed.
	/// </summary>
	public class RequiteTime
	{
		/// <summary>
		/// The offer's id.
		/// </summary>
		[XmlAttribute("ID")]
		public string Id;
		/// <summary>
		/// DateTime.ToBinary() of the claim time.
		/// </summary>
		public long time;
	}
}
