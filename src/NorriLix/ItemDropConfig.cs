/*
 * XML-serialized drop entries with ID and Name attributes and integer Detail and chance elements.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace NorriLix
{
	public class ItemDropConfig : BentoConfig
	{
		[XmlArrayItem("ItemDropData")]
		public List<ItemDropData> ItemDropDataList;
	}

	public class ItemDropData
	{
		[XmlAttribute("ID")]
		public string Id;
		[XmlAttribute("Name")]
		public string Name;
		
		public int Detail;
		public int chance;
	}

}
