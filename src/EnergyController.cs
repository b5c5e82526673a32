/*
 * Tracks the player's energy, shows it on a label and, while energy is below five, keeps a
 * countdown string to the next regained point. Start reads the setting config and profile and,
 * when online, asks CloudControl to load the energy update; that callback marks loading done and
 * decides whether the timer runs. While the timer runs, Update calls SetTime once per new cloud
 * timestamp, which either grants the whole intervals elapsed since LastEnergyUpdated or rewrites
 * dateTimeStr. AddEnergy and RemoveEnergy change the profile and save through the cloud.
 */
using UnityEngine;
using NorriLix;
using Cloud = NorriLix.Cloud;

public class EnergyController : MonoBehaviour
{
	private static EnergyController instance;
	public UILabel energyLB;

	private PlayerProfile playerProfile;
	private SettingConfig settingConfig;
	/// <summary>
	/// Gates the per-frame timer; set by CheckNeedShowTime and cleared when energy is granted while
	/// offline.
	/// </summary>
	private bool needShowTime = false;
	/// <summary>
	/// The cloud timestamp SetTime last handled, so SetTime runs at most once for each distinct
	/// timestamp.
	/// </summary>
	private long lastTime = 0;
	
	private bool isFinishedHeartLoading = false;

	public GameObject purchaseEnergyPanel;

	private Vector3 heartShopPos;

	public string dateTimeStr = string.Empty;

	public static EnergyController Instance
	{
		get
		{
			return instance;
		}
	}

	public bool Canplay
	{
		get
		{
			return (playerProfile.Energy > 0);
		}
	}

	public bool IsFinishedHeartLoading
	{
		get
		{
			return isFinishedHeartLoading;
		}
	}

	void Awake()
	{
		instance = this;
	}

	void Start ()
	{	
		if (purchaseEnergyPanel != null)
		{
			// The panel is activated and its layout position stored, then parked at a large upward
			// offset; ShowPurchaseHeart and ClosePurchaseHeart toggle it by position, so it stays
			// active.
			purchaseEnergyPanel.SetActive(true);
			heartShopPos = purchaseEnergyPanel.transform.localPosition;
			purchaseEnergyPanel.transform.localPosition = Vector3.up * 2000000;
		}

		settingConfig = Local.GetConfig(typeof(SettingConfig)) as SettingConfig;
		playerProfile = Local.GetProfile(typeof(PlayerProfile)) as PlayerProfile;

		// Offline, no load is requested, so isFinishedHeartLoading stays false and the timer is
		// not started here.
		if (!CloudControl.IsConnectingInternet)
		{
			return;
		}

		CloudControl.Instance.LoadEnergyUpdate(new Cloud.CloudSuccessCallback(LoadHeartUpdateHandle));

	}
	
	void Update ()
	{
		if (needShowTime)
		{
			if (lastTime != CloudControl.Instance.TimeStamp)
			{
				SetTime();
			}
		}
	}

	void LoadHeartUpdateHandle(bool success)
	{
		// Set whether or not the load succeeded.
		isFinishedHeartLoading = true;
		CheckNeedShowTime();
	}

	void CheckNeedShowTime()
	{
		if (playerProfile.Energy < 5)
		{
			needShowTime = true;
		}
		else
		{
			needShowTime = false;
		}

		SetupHeart();
	}

	void SetTime()
	{
		lastTime = CloudControl.Instance.TimeStamp;
		int seconds = (int)(CloudControl.Instance.TimeStamp - CloudControl.Instance.LastEnergyUpdated);
		// Whole intervals are granted only when elapsed time is strictly longer than one interval:
		// with MinuteToGetEnergy 10 the interval is 600, and 1500 seconds gives times 2, while
		// exactly 600 falls to the countdown branch.
		if (seconds > settingConfig.MinuteToGetEnergy * 60)
		{
			int times = seconds / (settingConfig.MinuteToGetEnergy * 60);

			// Energy is capped at 5, so energy 4 with times 2 ends at 5.
			if (playerProfile.Energy + times >= 5)
			{
				playerProfile.Energy = 5;
				// Offline, the grant stays in the profile without a save, and the timer stops.
				if (!CloudControl.IsConnectingInternet)
				{
					needShowTime = false;
				}
				else
				{
					CloudControl.Instance.SaveEnergyUpdate(true);
					CheckNeedShowTime();
				}
			}
			else
			{
				playerProfile.Energy += times;
				if (!CloudControl.IsConnectingInternet)
				{
					needShowTime = false;
				}
				else
				{
					CloudControl.Instance.SaveEnergyUpdate(true);
					CheckNeedShowTime();
				}
			}					
		}
		else
		{
			// Remaining time: with an interval of 600 and 125 seconds elapsed, 475 remain, giving
			// "07:55"; hours appear only from 3600 up, so 3725 gives "01:02:05".
			seconds = settingConfig.MinuteToGetEnergy * 60 - seconds;
			int sec = seconds % 60;
			int minute = seconds / 60;
			int hour = minute / 60;


			string hourStr;
			if (hour > 0)
			{
				minute = minute - (hour * 60);
				if (hour > 9)
				{
					hourStr = hour.ToString() + ":";
				}
				else
				{
					hourStr = "0" + hour.ToString() + ":";
				}
			}
			else
			{
				hourStr = string.Empty;
			}

			string minuteStr;
			if (minute > 9)
			{
				minuteStr = minute.ToString() + ":";
			}
			else
			{
				minuteStr = "0" + minute + ":";
			}

			string secStr;
			if (sec > 9)
			{
				secStr = sec.ToString() + string.Empty;
			}
			else
			{
				secStr = "0" + sec + string.Empty;
			}

			dateTimeStr = hourStr  + minuteStr + secStr;
		}
	}

	void SetupHeart()
	{
		energyLB.text = playerProfile.Energy + string.Empty;
	}

	public void AddEnergy(int value)
	{
		playerProfile.Energy += value;
		CloudControl.Instance.SaveEnergyUpdate(true);
		CheckNeedShowTime();
	}

	public void RemoveEnergy(Cloud.CloudSuccessCallback callback)
	{
		// Energy is lowered before any check, and the label is refreshed only below MaxEnergy.
		playerProfile.Energy--;

		if (playerProfile.Energy < settingConfig.MaxEnergy)
		{
			energyLB.text = playerProfile.Energy + string.Empty;
		}

		// Only a drop from exactly MaxEnergy goes through SaveEnergyUpdate; any other value just
		// saves the profile, and the callback is passed on either way.
		if (playerProfile.Energy == settingConfig.MaxEnergy - 1)
		{
			CloudControl.Instance.SaveEnergyUpdate(true, callback);
		}
		else
		{
			Cloud.SaveProfile(callback);
		}
	}

	public void ShowPurchaseHeart()
	{
		// Restores the position captured in Start, so it needs Start to have run with a panel
		// assigned.
		purchaseEnergyPanel.transform.localPosition = heartShopPos;
	}

	public void ClosePurchaseHeart()
	{
		purchaseEnergyPanel.transform.localPosition = Vector3.up * 2000000;
	}

	public void BuyHeart(GameObject btObj)
	{
	}
}
