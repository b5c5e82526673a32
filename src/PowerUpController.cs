/*
 * Runs the power-up detail panel. A selected button's id is looked up in BoostupConfig.
 * Non-consumables then get an upgrade offer priced by owned amount and player level, and
 * consumables get either a buy button or an invite button. Owned amounts and invite counters live
 * on the shared PlayerProfile and are saved to the cloud after changes. A consumable unlocks at
 * three invites, when its counter turns into the ticks of a 30-day deadline that Update counts
 * down.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NorriLix;

public class PowerUpController : MonoBehaviour {

	private static PowerUpController instance;

	public GameObject detailGroup;

	public UILabel detailLB;

	public UISprite detailSpr;

	public UILabel upgradeLB;

	public UIButton upgradeBT;

	public UILabel upgradeCostLB;

	public UIButton buyBT;

	public UILabel buyCostLB;

	public UIButton inviteBT;

	public UILabel timeoutLB;

	public List<PowerUpBTInfo> powerupBTList = new List<PowerUpBTInfo>();

	private PlayerProfile player;

	private BoostupConfig boostupCF;

	private ExpConfig expCF;

	/// <summary>
	/// Filled in Start from powerupBTList; a repeated id makes Add throw.
	/// </summary>
	private Dictionary<string, PowerUpBTInfo> idToPowerupBTDic = new Dictionary<string, PowerUpBTInfo>();

	private Dictionary<string, BoostupData> idToBoostupDic = new Dictionary<string, BoostupData>();
	
	/// <summary>
	/// Holds null for a non-consumable the player does not own; CheckCanUpgrade and Buy test for
	/// that.
	/// </summary>
	private Dictionary<string, InventoryItemData> idToInventoryDic = new Dictionary<string, InventoryItemData>();

	private string currentID;

	private int currentPlayerLv;

	private int currentCost;

	private UIButton currentPowerupBT;

	private TimeSpan expireTimeSpan = new TimeSpan(0,0,0);

	private bool isShowTimeOut;

	private string format = "d days h:mm yy";

	private TimeSpan timeSpan;

	private DateTime timeOut;

	public static PowerUpController Instance {
		get {
			return instance;
		}
	}
	
	void Awake () {
		instance = this;
	}

	// Use this for initialization
	void Start () {
		boostupCF = Local.GetConfig(typeof(BoostupConfig)) as BoostupConfig;
		player = Local.GetProfile(typeof(PlayerProfile)) as PlayerProfile;
		expCF = Local.GetConfig(typeof(ExpConfig)) as ExpConfig;
		foreach (PowerUpBTInfo info in powerupBTList) {
			idToPowerupBTDic.Add(info.id, info);
		}
		if (player.InventoryBoostupList.Count > 0) {
			foreach (InventoryItemData item in player.InventoryBoostupList) {
				// Inventory items without a matching button are skipped.
				if (idToPowerupBTDic.ContainsKey(item.Id)) {
					idToPowerupBTDic[item.Id].SetAmount(item.Amount);
				}
			}
		}
		currentPlayerLv = expCF.GetDataByExp(player.Exp).Level;
	}

	// Update is called once per frame
	void Update () {
		// Holding Left Shift and Space while pressing M adds 100000 money.
		if (Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.Space) && Input.GetKeyDown(KeyCode.M)) {
			TopUIController.Instance.AddMoney(100000);
		}
		if (isShowTimeOut) {
			timeSpan = timeOut - CloudControl.Instance.DateTime;
			string outStr = string.Format("{0:D}days {1:D2}:{2:D2}:{3:D2}", timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
			// Updating and testing only when the text differs runs the expiry check about once per
			// displayed second.
			if (timeoutLB.text != outStr) {
				timeoutLB.text = outStr;
				if (timeSpan <= expireTimeSpan) {
					ReturnToNeedInvite();
				}
			}
		}
	}


	public void HideDetail () {
		// Closes the detail only while no power-up button is selected.
		if (currentPowerupBT == null) {
			detailGroup.SetActive(false);
		}
	}

	public void SetShowDetail (string id, UIButton _bt) {
		// Re-enables the previous selection so that only the current button stays disabled.
		if (currentPowerupBT != null) {
			currentPowerupBT.isEnabled = true;
		}
		currentPowerupBT = _bt;
		currentPowerupBT.isEnabled = false;
		detailGroup.SetActive(true);
		currentID = id;

		if (!idToBoostupDic.ContainsKey(id)) {
			idToBoostupDic.Add(id, boostupCF.GetBoostupDataByID(id));
		}
		detailSpr.spriteName = id;
		detailLB.text = idToBoostupDic[id].Detail;
		if (idToBoostupDic[id].Consumable == 0) {
			ResetShowTime();
			inviteBT.gameObject.SetActive(false);
			CheckCanUpgrade();
			// CheckCanUpgrade has just added this key, maybe with null, so the lookup cannot miss;
			// '[x]' in the detail becomes the owned amount.
			if (idToInventoryDic[currentID] != null) {
				detailLB.text = detailLB.text.Replace("[x]", string.Empty+idToInventoryDic[currentID].Amount);
			} else {
				detailLB.text = detailLB.text.Replace("[x]", string.Empty+0);
			}
			buyBT.gameObject.SetActive(false);
		} else {
			upgradeBT.gameObject.SetActive(false);
			buyBT.gameObject.SetActive(true);
			inviteBT.gameObject.SetActive(false);
			CheckCanBuy();
		}
	}

	private void CheckCanBuy () {
		// Unlike CheckCanUpgrade, a missing entry is created with amount 0 and added to the
		// profile, so it is never null here.
		if (!idToInventoryDic.ContainsKey(currentID)) {
			InventoryItemData data = player.GetBoostItemByID(currentID);
			if (data == null) {
				data = new InventoryItemData();
				data.Id = currentID;
				data.Amount = 0;
				player.InventoryBoostupList.Add(data);
			}
			idToInventoryDic.Add(currentID, data);
		}
		long count;
		bool isShowInvite = IsShowInvieButton(currentID, out count);
		if (isShowInvite) {
			StartShowTime(count);
			currentCost = idToBoostupDic[currentID].cost;
			buyCostLB.text = idToBoostupDic[currentID].cost + string.Empty;
			buyBT.gameObject.SetActive(true);
			inviteBT.gameObject.SetActive(false);
			// Buying is allowed only while fewer than 99 are owned, so the amount tops out at 99.
			if (player.Money >= idToBoostupDic[currentID].cost && idToInventoryDic[currentID].Amount < 99) {
				buyBT.isEnabled = true;
			} else {
				buyBT.isEnabled = false;
			}
			
		} else {
			ResetShowTime();
			buyBT.gameObject.SetActive(false);
			inviteBT.gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Reads currentID, not _id; other ids never show the buy button. Three or more counts as
	/// unlocked, which stored deadline ticks also satisfy.
	/// </summary>
	private bool IsShowInvieButton (string _id, out long _count) {
		if (currentID == "shield") {
			_count = player.BUShieldCount;
			return player.BUShieldCount >= 3;
		} else if (currentID == "powerup") {
			_count = player.BUPowerupCount;
			return player.BUPowerupCount >= 3;
		} else if (currentID == "fuel") {
			_count = player.BUFuelCount;
			return player.BUFuelCount >= 3;
		}
		_count = 0;
		return false;
	}

	private void ResetShowTime () {
		timeoutLB.text = string.Empty;
		isShowTimeOut = false;
	}
	/// <summary>
	/// Runs when the countdown lapses: zeroes the counter so three new invites are needed, saves,
	/// and rebuilds the buttons.
	/// </summary>
	private void ReturnToNeedInvite () {
		ResetShowTime();
		if (currentID == "shield") {
			player.BUShieldCount = 0;
		} else if (currentID == "powerup") {
			player.BUPowerupCount = 0;
		} else if (currentID == "fuel") {
			player.BUFuelCount = 0;
		}
		Cloud.SaveProfile(null);
		CheckCanBuy();
	}
	private void StartShowTime (long _tick) {
		timeOut = new DateTime(_tick);
		timeoutLB.text = string.Empty;
		isShowTimeOut = true;
	}

	private void CheckCanUpgrade () {
		if (!idToInventoryDic.ContainsKey(currentID)) {
			InventoryItemData data = player.GetBoostItemByID(currentID);
			idToInventoryDic.Add(currentID, data);
		}
		// Null means not owned, so the first upgrade costs the base cost.
		if (idToInventoryDic[currentID] == null) {
			upgradeBT.gameObject.SetActive(true);
			currentCost = idToBoostupDic[currentID].cost;
			upgradeCostLB.text = idToBoostupDic[currentID].cost + string.Empty;
			if (player.Money >= currentCost) {
				upgradeBT.isEnabled = true;
			} else {
				upgradeBT.isEnabled = false;
			}
		} else {
			// Offered while the owned amount is below the player level; e.g. cost 100, amount 3,
			// level 5 costs 300, while amount 5 hides the button.
			if (idToInventoryDic[currentID].Amount < currentPlayerLv) {
				currentCost = idToBoostupDic[currentID].cost * idToInventoryDic[currentID].Amount;
				upgradeCostLB.text = currentCost + string.Empty;
				upgradeBT.gameObject.SetActive(true);
				if (player.Money >= currentCost) {
					upgradeBT.isEnabled = true;
				} else {
					upgradeBT.isEnabled = false;
				}
			} else {
				upgradeBT.gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Spends currentCost as set by the last CheckCanUpgrade or CheckCanBuy for currentID.
	/// </summary>
	public void Buy () {
		TopUIController.Instance.RemoveMoney(currentCost);
		Debug.Log("currentCost: " + currentCost);
		if (idToInventoryDic[currentID] == null) {
			idToInventoryDic[currentID] = new InventoryItemData();
			idToInventoryDic[currentID].Id = currentID;
			player.InventoryBoostupList.Add(idToInventoryDic[currentID]);
		}
		idToInventoryDic[currentID].Amount++;
		if (idToBoostupDic[currentID].Consumable == 0) {
			CheckCanUpgrade();
		} else {
			CheckCanBuy();
		}
		idToPowerupBTDic[currentID].SetAmount(idToInventoryDic[currentID].Amount);
		// Re-running SetShowDetail redraws the text, cost and button states for the new amount.
		SetShowDetail(currentID, currentPowerupBT);
		Cloud.SaveProfile(null);
	}
	public void Invite () {
		LoadingScript.Instance.Show();
		Social.Invite(new Social.SocialInviteSuccess(InviteCallback));
	}
	private void InviteCallback (bool succeed, int _cnt) {
		Debug.Log("InviteCallback cnt: " + _cnt + " currentID: " + currentID);
		if (succeed) {
			// The deadline is 30 days after cloud time.
			DateTime timeOut = CloudControl.Instance.DateTime.AddDays(30);
			if (currentID == "shield") {
				player.BUShieldCount += _cnt;
				// E.g. counts 1 and 2 stay counts; reaching 3 replaces the counter with deadline
				// ticks and shows the buy button with its countdown.
				if (player.BUShieldCount >= 3) {
					player.BUShieldCount = timeOut.Ticks;
					CheckCanBuy();
				}
			} else if (currentID == "powerup") {
				player.BUPowerupCount += _cnt;
				Debug.Log("powerupCount: " + player.BUPowerupCount + "DateTimeNow: " + CloudControl.Instance.DateTime.ToString() + "TimeOut: " + timeOut.ToString());
				if (player.BUPowerupCount >= 3) {
					player.BUPowerupCount = timeOut.Ticks;
					CheckCanBuy();
				}
			} else if (currentID == "fuel") {
				player.BUFuelCount += _cnt;
				if (player.BUFuelCount >= 3) {
					player.BUFuelCount = timeOut.Ticks;
					CheckCanBuy();
				}
			}

			Cloud.SaveProfile(new Cloud.CloudSuccessCallback(SaveProfileCallback));
		} else {
			LoadingScript.Instance.Hide();
		}
	}

	void SaveProfileCallback (bool succeed) {
		LoadingScript.Instance.Hide();
	}
}
