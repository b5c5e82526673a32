/*
 * XML-serialized skills keyed by the SkillID attribute, each with text, a level, a float Amount
 * and a cost. GetSkillDataByID returns the first matching entry, or null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace NorriLix
{
	public class SkillConfig : BentoConfig
	{
		[XmlArrayItem("SkillData")]
		public List<SkillData> skillDataList;

		public SkillData GetSkillDataByID(string _id)
		{
			foreach(SkillData _skillData in skillDataList)
			{
				if(_skillData.Id == _id)
				{
					return _skillData;
				}
			}
			return null;
		}
	}
	
	public class SkillData
	{
		[XmlAttribute("SkillID")]
		public string Id;
		public string Desc;
		public string Detail;
		public int Level;
		public float Amount;
		public int Cost;
	}
	
}
