/*
 * XML-serialized per-boss stats: HP, two attacks each with a min and max delay, color flags,
 * experience, score and three material values.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace NorriLix
{
	public class BossConfig : BentoConfig
	{
		[XmlArrayItem("BossData")]
		public List<BossData> bossDataList					=	new List<BossData>();
	}

	public class BossData
	{
		[XmlAttribute("ID")]
		public string Id;
		[XmlAttribute("Name")]
		public string Name;
		public string AnimName;
		public int Hp;
		public int Atk;
		public int MinDelay1;
		public int MaxDelay1;
		public int Atk2;
		public int MinDelay2;
		public int MaxDelay2;
		public int RandomColor;
		/// <summary>
		/// The boss controller treats NoBulletColor 1 as letting colorless bullets deal half
		/// damage; AnimName selects the sprite set by name.
		/// </summary>
		public int NoBulletColor;
		public int ExpPlayer;
		public int ExpCharacter;
		public int Score;
		public int Matlv1;
		public int Matlv2;
		public int Matlv3;
	}
	
}
