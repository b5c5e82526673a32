/*
 * XML-serialized material entries keyed by ID and Level attributes, each with a Name and an
 * integer Cost.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace NorriLix
{
	public class MaterialConfig : BentoConfig
	{
		[XmlArrayItem("MaterialData")]
		public List<MaterialData> MaterialDataList;
	}

	public class MaterialData
	{
		[XmlAttribute("ID")]
		public string Id;
		[XmlAttribute("Level")]
		public int Level;
		public string Name;
		public int Cost;
	}

}
