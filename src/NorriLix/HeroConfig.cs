/*
 * XML-serialized hero stages: each HeroData has a unique ID, a NameID shared by one hero's stages,
 * a Level, stats, material counts and a nextID naming the following stage. Lookups scan
 * HeroDataList linearly in list order and return the first match or null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace NorriLix
{
	public class HeroConfig : BentoConfig
	{
		[XmlArrayItem("HeroData")]
		public List<HeroData> HeroDataList;

		public HeroData GetHeroDataByNameID(string _id)
		{
			foreach(HeroData _heroData in HeroDataList)
			{
				if(_heroData.NameId == _id)
				{
					return _heroData;
				}
			}
			return null;
		}

		public HeroData GetHeroDataByID(string _id)
		{
			foreach(HeroData _heroData in HeroDataList)
			{
				if(_heroData.Id == _id)
				{
					return _heroData;
				}
			}
			return null;
		}

		/// <summary>
		/// _id must name an existing entry, otherwise reading nextID throws a
		/// NullReferenceException; a nextID that matches nothing gives null.
		/// </summary>
		public HeroData GetNextLevelByID(string _id)
		{
			HeroData _heroData = GetHeroDataByID(_id);

			foreach(HeroData _upgrade in HeroDataList)
			{
				if(_upgrade.Id == _heroData.nextID)
				{
					return _upgrade;
				}
			}
			return null;
		}

		/// <summary>
		/// Picks Natk, Nhp or Nenergy by _type ("atk", "hp" or "energy") and sums the positive
		/// counts over this hero's entries in list order. It returns the Level at which the running
		/// sum equals _requireAmount exactly. With atk counts 2, 3, 5 on levels 1 to 3 and
		/// _requireAmount 5, the sum 2+3 gives level 2. Overshooting the target or an unknown _type
		/// gives 0.
		/// </summary>
		public int GetLevelAndTypeForMat(string _nameId,string _type,int _requireAmount)
		{
			int cnt = 0;
			foreach(HeroData _heroData in HeroDataList)
			{
				if(_heroData.NameId == _nameId)
				{
					if(_type == "atk" && _heroData.Natk > 0)
					{
						Debug.Log("GetLevelAndTypeForMat cnt: "+cnt+" require: "+_requireAmount);
						cnt +=_heroData.Natk;
						if(cnt == _requireAmount)
						{
							return _heroData.Level;
						}
					}
					else if(_type == "hp" && _heroData.Nhp > 0)
					{
						cnt +=_heroData.Nhp;
						if(cnt == _requireAmount)
						{
							return _heroData.Level;
						}
					}
					else if(_type == "energy" && _heroData.Nenergy > 0)
					{
						cnt +=_heroData.Nenergy;
						if(cnt == _requireAmount)
						{
							return _heroData.Level;
						}
					}
				}
			}
			return 0;
		}


	}

	public class HeroData
	{
		[XmlAttribute("ID")]
		public string Id;
		[XmlAttribute("NameID")]
		public string NameId;
		public int Jewel;
		public string Name;
		public string Detail;
		public int Level;
		public int Atk;
		public int HP;
		public int Energy;
		public int Speed;
		public int SkillP;
		[XmlElement("SkillID")]
		public string skillID;
		public string nextID;
		public int Natk;
		public int Nhp;
		public int Nenergy;
		public int Exp;
		public int Bullet;
	}
	
}
