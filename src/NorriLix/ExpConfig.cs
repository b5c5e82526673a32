/*
 * Reads a total experience value against a table of per-level Exp amounts, whose running sum marks
 * where each band ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace NorriLix
{
	public class ExpConfig : BentoConfig
	{
		[XmlArrayItem("ExpData")]
		public List<ExpData> expDataList;

		/// <summary>
		/// Returns the entry before the first one whose running sum exceeds exp. With Exp 0, 100,
		/// 200: exp 50 reaches sum 100 at i=1 and gives entry 0; exp 150 reaches 300 at i=2 and
		/// gives entry 1; beyond the total it gives the last entry.
		/// </summary>
		public ExpData GetDataByExp(int exp)
		{
			if(exp == 0){
				return expDataList[0];
			}
			int cntExp = 0;
			for(int i=0;i<expDataList.Count;i++)
			{
				cntExp += expDataList[i].Exp;
				if(exp < cntExp)
				{
					if(i-1 < 0) {
						return expDataList[0];
					}
					else {
						return expDataList[i-1];
					}
				}
			}
			return expDataList[expDataList.Count-1];
		}

		/// <summary>
		/// Returns the Exp of the first entry whose running sum exceeds exp, which is the size of
		/// that band; exp 150 in the table above gives 200. Exp 0 reads entry 1, so it needs two
		/// entries.
		/// </summary>
		public int GetNextExp(int exp)
		{
			if(exp == 0){
				return expDataList[1].Exp;
			}
			int cntExp = 0;
			for(int i=0;i<expDataList.Count;i++)
			{
				cntExp +=expDataList[i].Exp;
				if(exp < cntExp)
				{
					return expDataList[i].Exp;
				}
			}
			return expDataList[expDataList.Count-1].Exp;
		}

		/// <summary>
		/// Subtracts the sum of the earlier bands: exp 150 gives 150 − 100 = 50. Past the end of
		/// the table, exp is returned unchanged.
		/// </summary>
		public int GetCurrentExp(int exp)
		{
			int cntExp = 0;
			for(int i=0;i<expDataList.Count;i++)
			{
				cntExp +=expDataList[i].Exp;
				if(exp < cntExp)
				{
					cntExp-=expDataList[i].Exp;
					return exp-cntExp;
				}
			}
			return exp;
		}
		
	}
	
	public class ExpData
	{
		[XmlAttribute("Level")]
		public int Level;
		[XmlAttribute("EXP")]
		public int Exp;
	}
	
}
