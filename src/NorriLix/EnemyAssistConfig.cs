/*
 * XML-serialized HasSailor and HasTitan flags for each stage.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace NorriLix
{
	public class EnemyAssistConfig : BentoConfig
	{
		[XmlArrayItem("EnemyAssistData")]
		public List<EnemyAssistData> enemyDataList			=	new List<EnemyAssistData>();

		/// <summary>
		/// A stage below the first entry's Stage gives null, an exact match gives that entry, and
		/// any other stage gives the last entry. With stages 1, 5, 10: stage 0 gives null, stage 5
		/// gives the 5 entry, stage 7 gives the 10 entry.
		/// </summary>
		public EnemyAssistData GetEnemyAssistByStage(int stage)
		{
			if(enemyDataList[0].Stage>stage)
				return null;

			foreach (EnemyAssistData item in enemyDataList) {
				if(item.Stage == stage) return item;
			}

			return enemyDataList[enemyDataList.Count-1];
		}
	}
	
	public class EnemyAssistData
	{
		[XmlAttribute("Stage")]
		public int Stage;
		public bool HasSailor;
		public bool HasTitan;
	}
	
}
