/*
 * XML-serialized achievement data: each Achievement has ID and Object attributes and a list of
 * per-level details with amounts, names and rewards.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace NorriLix
{
	public class AchievementConfig : BentoConfig
	{
		[XmlArrayItem("Achievement")]
		public List<Achievement> AchievementList;

		/// <summary>
		/// Scans the list linearly and returns the first entry whose Id equals _id, so duplicates
		/// resolve to the earlier one; null when none matches.
		/// </summary>
		public Achievement GetAchievementByID(string _id)
		{
			foreach(Achievement _achievement in AchievementList)
			{
				if(_achievement.Id == _id)
				{
					return _achievement;
				}
			}
			return null;
		}
	}

	public class Achievement
	{
		[XmlAttribute("ID")]
		public string Id;
		[XmlAttribute("Object")]
		public string Object;
		[XmlArrayItem("AchievementDetail")]
		public List<AchievementDetail> AchievementDetailList			=	new List<AchievementDetail>();
	}

	public class AchievementDetail
	{
		[XmlAttribute("Level")]
		public int Level;
		public int Amount;
		public string Name;
		public string Detail;
		public string Reward;
		public int RewardAmount;
	}

}
