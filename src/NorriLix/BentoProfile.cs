using System.IO;
using System.Xml.Serialization;

namespace NorriLix
{
	/// <summary>
	/// Base of the player's saved profiles (PlayerProfile, AchievementProfile). Local keeps one
	/// object per profile type and saves it as the XML this class writes.
	/// </summary>
	public class BentoProfile
	{
		public string GetXML()
		{
			using(StringWriter writer = new StringWriter())
			{
				new XmlSerializer(GetType()).Serialize(writer, this);
				return writer.ToString();
			}
		}
	}
}
