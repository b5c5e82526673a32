/*
 * XML-serialized stats per regular enemy, keyed by ID and Name attributes: HP, Bump, a second
 * attack with its delay range, Move, experience and score.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace NorriLix
{
	public class EnemyConfig : BentoConfig
	{
		[XmlArrayItem("EnemyData")]
		public List<EnemyData> enemyDataList				=	new List<EnemyData>();
	}
	
	public class EnemyData
	{
		[XmlAttribute("ID")]
		public string Id;
		[XmlAttribute("Name")]
		public string Name;
		public int HP;
		public int Bump;		//ทำดาเมจ
		public int ATK2;
		/// <summary>
		/// These delays are floats, unlike the int delays in BossData.
		/// </summary>
		public float MinDelay2;
		public float MaxDelay2;
		public float Move;
		public int ExpPlayer;
		public int ExpCharacter;
		public int Score;

	}
	
}
