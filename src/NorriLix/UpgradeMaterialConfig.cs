/*
 * XML-serialized upgrade recipes, one per hero NameID and Level, each naming a Result, a Money
 * cost and up to four Materail strings.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace NorriLix
{
	public class UpgradeMaterialConfig : BentoConfig
	{
		[XmlArrayItem("UpgradeMaterialData")]
		public List<UpgradeMaterialData> UpgradeMaterialDataList;

		/// <summary>
		/// Matches on both NameID and Level. A level below 1 returns null without scanning, and a
		/// pair with no entry also gives null.
		/// </summary>
		public UpgradeMaterialData GetUpgradeMatData(string _nameID, int _level)
		{
			Debug.Log("GetUpgradeMatData level: "+_level+" nameID: "+_nameID);
			if(_level < 1) return null;

			foreach(UpgradeMaterialData _data in UpgradeMaterialDataList)
			{
				if(_data.NameId == _nameID && _data.Level == _level)
				{
					return _data;
				}
			}
			return null;
		}
	}
	
	public class UpgradeMaterialData
	{
		[XmlAttribute("NameID")]
		public string NameId;
		[XmlAttribute("Level")]
		public int Level;
		public string Result;
		public int Money;
		public string Materail1;
		public string Materail2;
		public string Materail3;
		public string Materail4;
	}
}
