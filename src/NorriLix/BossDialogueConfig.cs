/*
 * XML-serialized dialogue lines grouped under a Name attribute, each group holding its lines in
 * order as Dialogue elements.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace NorriLix
{
	public class BossDialogueConfig : BentoConfig
	{
		[XmlArrayItem("BossDialogueData")]
		public List<BossDialogueData> BossDialogueDataList;
	}

	public class BossDialogueData
	{
		[XmlAttribute("Name")]
		public string Name;
		[XmlArrayItem("Dialogue")]
		public List<string> Dialogues;
	}


}
