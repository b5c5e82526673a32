/*
 * XML-serialized boost-up entries with ID, Consumable and Name attributes plus Detail and cost
 * elements. GetBoostupDataByID returns the first entry with that ID, or null when none matches.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace NorriLix
{
	public class BoostupConfig : BentoConfig
	{
		[XmlArrayItem("BoostupData")]
		public List<BoostupData> BoostupDataList;

		public BoostupData GetBoostupDataByID(string _id)
		{
			foreach(BoostupData _boostupData in BoostupDataList)
			{
				if(_boostupData.Id == _id)
				{
					return _boostupData;
				}
			}
			return null;
		}
	}

	public class BoostupData
	{
		[XmlAttribute("ID")]
		public string Id;
		[XmlAttribute("Consumable")]
		public int Consumable;
		[XmlAttribute("Name")]
		public string Name;
		public string Detail;
		public int cost;
	}

}
