/*
 * XML-serialized rewards, each a reward string and an integer Amount.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace NorriLix
{
	public class RewardConfig : BentoConfig
	{
		[XmlArrayItem("RewardData")]
		public List<RewardData> RewardDataList;

	}

	public class RewardData
	{
		public string reward;
		public int Amount;
	}
}
