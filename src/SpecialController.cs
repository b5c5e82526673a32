/*
 * Tracks the boost items a player brings into a run. SetupSpecialItem spends one owned shield,
 * power-up and fuel from the profile inventory, sets the matching flags and credits boost score.
 * StartSpecialItem then turns the shield on, and Update expires the shield and power-up timers.
 * SetupDic builds the type-to-item map once, and the other methods read it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialController : MonoBehaviour {
	private static SpecialController instance;
	private NorriLix.PlayerProfile player;
	private NorriLix.BoostupConfig boostupCF;
	/// <summary>
	/// Score credited for each boost consumed in SetupSpecialItem.
	/// </summary>
	private readonly int specialScoreForBoost = 100;
	public bool isHavePowerUp = false, isHaveShield = false, isHaveFuel = false;
	Dictionary<SpecialType, NorriLix.InventoryItemData> typeToBoostupDataDic = new Dictionary<SpecialType, NorriLix.InventoryItemData> ();
	public bool isStartShield = false;
	public float cntTimeShield = 0;
	/// <summary>
	/// Shield duration in seconds, compared with a timer that sums Time.deltaTime; the power-up
	/// uses maxTimePowerup the same way.
	/// </summary>
	private int maxTimeShield = 420;
	public bool isStartPowerup = false;
	public float cntTimePowerup = 0;
	public int maxTimePowerup = 15;
	public GameObject shieldObj;

	private void Awake ()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () {
	}

	public static SpecialController Instance
	{
		get { return instance; }
	}
	
	// Update is called once per frame
	void Update () {
		// Both timers freeze while paused because they only advance here.
		if (PauseController.Instance.isPause) {
			return;
		}
		if (isStartShield) {
			cntTimeShield += Time.deltaTime;
			if (cntTimeShield >= maxTimeShield) {
				Debug.Log ("StopShield");
				isStartShield = false;
				isHaveShield = false;
				shieldObj.SetActive (false);
			}
		}
		if (isStartPowerup) {
			cntTimePowerup += Time.deltaTime;
			if (cntTimePowerup >= maxTimePowerup) {
				isStartPowerup = false;
				isHavePowerUp = false;
			}
		}
	}

	public void StartSpecialItem()
	{
		Debug.Log ("StartSpecialItem powerUp: " + isHavePowerUp + " shield: " + isHaveShield);
		if (isHaveShield) {
			cntTimeShield = 0;
			isStartShield = true;
			shieldObj.SetActive (true);
		}
	}

	public void ResetSpecialItem()
	{
		isHaveFuel = false;
		isHaveShield = false;
		shieldObj.SetActive (false);
	}

	private void SetupDic()
	{
		// The map is built only once; while it is still empty the profile is re-read on each call,
		// and an inventory with two entries sharing an Id would make Add throw.
		if (typeToBoostupDataDic.Count > 0) {
			return;
		}

		player = NorriLix.Local.GetProfile(typeof(NorriLix.PlayerProfile)) as NorriLix.PlayerProfile;
		boostupCF = NorriLix.Local.GetConfig(typeof(NorriLix.BoostupConfig)) as NorriLix.BoostupConfig;

		// Inventory entries with other Ids are not mapped.
		foreach(var itemBoost in player.InventoryBoostupList)
		{
			if (itemBoost.Id == "epu") {
				typeToBoostupDataDic.Add (SpecialType.EXPPlayerUp, itemBoost);
			} else if (itemBoost.Id == "ecu") {
				typeToBoostupDataDic.Add (SpecialType.EXPCharacterUp, itemBoost);
			} else if (itemBoost.Id == "su") {
				typeToBoostupDataDic.Add (SpecialType.ScoreUp, itemBoost);
			} else if (itemBoost.Id == "shield") {
				typeToBoostupDataDic.Add (SpecialType.Shield, itemBoost);
			} else if (itemBoost.Id == "powerup") {
				typeToBoostupDataDic.Add (SpecialType.PowerUp, itemBoost);
			} else if (itemBoost.Id == "fuel") {
				typeToBoostupDataDic.Add (SpecialType.Fuel, itemBoost);
			}
		}
	}

	public Dictionary<SpecialType, NorriLix.InventoryItemData> TypeToBoostupDataDic
	{
		get { return this.typeToBoostupDataDic; }
	}

	public void SetupSpecialItem()
	{
        SetupDic();
        if(typeToBoostupDataDic.ContainsKey(SpecialType.Shield) && typeToBoostupDataDic[SpecialType.Shield].Amount > 0){
			Debug.Log ("SetupSpecialItem: Shield");
            // The dictionary holds the profile's own item objects, so this spends one unit from
            // the inventory; an Amount of 1 leaves 0 and the next run clears the flag.
            typeToBoostupDataDic[SpecialType.Shield].Amount -= 1;
            isHaveShield = true;
			ScoreController.Instance.AddBoostupScore (specialScoreForBoost, typeToBoostupDataDic [SpecialType.Shield].Id);
        }else{
			isHaveShield = false;
		}

        if(TypeToBoostupDataDic.ContainsKey(SpecialType.PowerUp)&&typeToBoostupDataDic[SpecialType.PowerUp].Amount > 0){
			typeToBoostupDataDic [SpecialType.PowerUp].Amount -= 1;
            isHavePowerUp = true;
			ScoreController.Instance.AddBoostupScore (specialScoreForBoost, typeToBoostupDataDic [SpecialType.PowerUp].Id);
        }else{ 
			isHavePowerUp = false; }

        if(TypeToBoostupDataDic.ContainsKey(SpecialType.Fuel) && typeToBoostupDataDic[SpecialType.Fuel].Amount > 0){
			typeToBoostupDataDic [SpecialType.Fuel].Amount -= 1;
            isHaveFuel = true;
			ScoreController.Instance.AddBoostupScore (specialScoreForBoost, typeToBoostupDataDic [SpecialType.Fuel].Id);
        }else{ 
			isHaveFuel = false; }
	}
}
