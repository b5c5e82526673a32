/*
 * Pools candy drop items and keeps a single energy recovery item, reached through the static
 * instance set in Awake. Start creates ten candy children and parks them far off screen at local y
 * 10000. DropCandy takes an idle candy, or makes a new child when none is idle, then places and
 * activates it. ResetCandy moves it back to the idle list. The energy item is activated at once,
 * but it is moved to its drop position only one second later.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class EnemyAssistSpawnItemController : MonoBehaviour
{
	public GameObject candyItemPF;
	public EnergyRecoveryItem energyRecoveryItemPF;
	
	private Vector2 pos;
	
	private static EnemyAssistSpawnItemController instance;
	private List<CandyDropScript> candyDropList = new List<CandyDropScript>();
	/// <summary>
	/// Candies currently out in the scene. ResetCandy accepts only members of this list.
	/// </summary>
	private List<CandyDropScript> activeCandyDropList = new List<CandyDropScript>();
	void Start()
	{
		for(var i=0; i<10; i++){
			var obj = NGUITools.AddChild(gameObject, candyItemPF).GetComponent<CandyDropScript>();
			obj.transform.localPosition = Vector2.up*10000;
			candyDropList.Add(obj);
		}
		// The prefab field is overwritten with the spawned child, so every later energy call acts
		// on that one clone.
		energyRecoveryItemPF = NGUITools.AddChild(gameObject, energyRecoveryItemPF.gameObject).GetComponent<EnergyRecoveryItem>();		
		energyRecoveryItemPF.transform.localPosition = Vector2.up*10000;
	}
	
	public static EnemyAssistSpawnItemController Instance{
		get { 
			return instance;
		}
	}
	
	void Awake () {
		instance = this;
	}
	
	void Update(){
	}
	
	public void EnergyRecoveryDrop(Vector2 _pos){
		// The position is held in a field for the delayed EnergyDrop. A second call within one
		// second overwrites the first position.
		pos = _pos;		
		Invoke("EnergyDrop", 1);
		energyRecoveryItemPF.Active();
	}
	
	private void EnergyDrop(){
		energyRecoveryItemPF.transform.position = pos;	
	}
	
	public void DropCandy(Vector2 pos){
		CandyDropScript cd = GetCandy();
		cd.gameObject.SetActive(true);
		cd.transform.position = pos;	
		cd.Active();		
	}
	
	private CandyDropScript GetCandy(){
		CandyDropScript itemObj = null;
		
		if(candyDropList.Count > 0){
			itemObj = candyDropList[0];
			candyDropList.RemoveAt(0);
		}else{
			itemObj = NGUITools.AddChild(gameObject, candyItemPF).GetComponent<CandyDropScript>();
		}		
		activeCandyDropList.Add(itemObj);
		return itemObj;
	}
	
	public void ResetAllItemDrop(){
		if(activeCandyDropList.Count == 0){
			return;
		}
		// Walks backwards because ResetCandy removes each entry from this list while it is being
		// iterated.
		for(var i=activeCandyDropList.Count-1; i>=0; i--){
			ResetCandy(activeCandyDropList[i]);
		}
	}
	
	public void ResetCandy(CandyDropScript _candy){
		if(activeCandyDropList.Contains(_candy)){
			activeCandyDropList.Remove(_candy);
			candyDropList.Add(_candy);
			_candy.gameObject.SetActive(false);
		}else{
			Debug.Log ("Beware Item not in active");
		}
	}
	
	public void ResetEnergyRecovery(){
		energyRecoveryItemPF.transform.localPosition = Vector2.up*10000;
	}
}
