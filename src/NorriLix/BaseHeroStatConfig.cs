/*
 * XML-serialized base attack, HP and energy per hero, keyed by the NameID attribute.
 * GetBaseStatByNameID returns the first entry whose NameId matches, or null when none does.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace NorriLix
{
	public class BaseHeroStatConfig : BentoConfig
	{
		[XmlArrayItem("BaseStatData")]
		public List<BaseStatData> BaseStatDataList;

		public BaseStatData GetBaseStatByNameID(string _id)
		{
			foreach(BaseStatData _baseStat in BaseStatDataList)
			{
				if(_baseStat.NameId == _id)
				{
					return _baseStat;
				}
			}
			return null;
		}
	}


	public class BaseStatData
	{
		[XmlAttribute("NameID")]
		public string NameId;
		public int BaseAtk;
		public int BaseHp;
		public int BaseEnergy;
	}
	
}
