/*
 * XML-serialized settings: minutes per energy gain, maximum energy, a color-bullet limit, and
 * lists of path and move ID strings.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NorriLix
{
	public class SettingConfig : BentoConfig
	{
		public int MinuteToGetEnergy;
		public int MaxEnergy;
		public int LimitColorBullet;
		[XmlArrayItem("PathID")]
		public List<string> PathIDList;
		[XmlArrayItem("MoveID")]
		public List<string> MoveIDList;
	}
}
