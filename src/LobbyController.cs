/*
 * Drives the lobby screen. Start requests the gift list and three leaderboards, each through its
 * own callback that fills a grid with prefab rows, then reads the profile and hero config and
 * starts the lobby music. Update drops the loading panel and closes the intro dialogue once the
 * friend and world boards have loaded. The public methods are button handlers that swap panels,
 * open other controllers' screens, show popups and start a run after spending energy; the static
 * instance lets other scripts reach the popups and loadingPanel.
 */
using UnityEngine;
using Parse;
using NorriLix;
using System.Collections.Generic;
using Cloud = NorriLix.Cloud;
using Social = NorriLix.Social;

public class LobbyController : MonoBehaviour
{
	private static LobbyController instance;

	public GameObject userPF;
	public GameObject mailPF;

	public GameObject loadingPanel;

	public GameObject mainPanel;
	public GameObject mainBottomPanel;

	public GameObject mainGroup;
	public GameObject topRankGroup;
	public GameObject achievementGroup;

	public GameObject powerupPanel;

	public UIButton friendTabBT;
	public UIButton worldTabBT;
	public UIButton alltimeTabBT;

	public GameObject friendPanel;
	public UIGrid topFriendGrid;
	public UIScrollView topFriendScrollView;

	public GameObject worldPanel;
	public UIGrid topWorldGrid;
	public UIScrollView topWorldScrollView;
	
	public GameObject topAllTimePanel;
	public UIGrid topAllTimeGrid;
	public UIScrollView topAllTimeScrollView;

	public GameObject mailboxPanel;
	public UIScrollView mailboxScrollView;
	public UIGrid mailboxGrid;

	/// <summary>
	/// Makes the loading teardown in Update run only once.
	/// </summary>
	private bool isLoadingFinish = false;

	private bool isLoadFriendFinish = false;
	private bool isLoadWorldFinish = false;
	private bool isLoadAllTimeFinish = false;

	private List<UserSocialControl> uiTopFriendList = new List<UserSocialControl>();
	private List<UserSocialControl> uiTopWorldList = new List<UserSocialControl>();
	private List<UserSocialControl> uiTopAllTimeList = new List<UserSocialControl>();

	private List<MailControl> uiMailList = new List<MailControl>();

	private HeroConfig heroConfig;
	private PlayerProfile player;

	public GameObject popupPanel;
	public UILabel popupLB;

	public static LobbyController Instance
	{
		get
		{
			return instance;
		}
	}
	
	void Awake()
	{
		instance = this;
		// The loading panel stays up from Awake until Update sees the friend and world loads
		// finished.
		loadingPanel.SetActive(true);
	}

	string charSelectStr = "noon";
	void Start()
	{
		topRankGroup.SetActive(true);
		achievementGroup.SetActive(false);

		Social.GetGift(new Social.SocialCallback(GetGiftCallback));
		CloudControl.Instance.GetTopWorld(new Cloud.CloudCallback(GetTopWorldCallback));
		CloudControl.Instance.GetTopFriends(new Cloud.CloudCallback(GetTopFriendCallback));
		CloudControl.Instance.GetTopAllTime(new Cloud.CloudCallback(GetTopAllTimeCallback));

		player = Local.GetProfile(typeof(PlayerProfile)) as PlayerProfile;
		heroConfig = Local.GetConfig(typeof(HeroConfig)) as HeroConfig;

		SoundController.Instance.PlayLobbyBGM();
	}

	void Update()
	{
		// Only the friend and world flags are checked, so the all-time board does not hold up the
		// loading panel.
		if (!isLoadingFinish && isLoadFriendFinish && isLoadWorldFinish)
		{
			// Closing the dialogue also reopens the main panels, the friend tab, the top UI and
			// the news.
			LobbyDialogueController.Instance.CloseDialogue();
			isLoadingFinish = true;
			loadingPanel.SetActive(false);
		}

		// Debug builds only: E adds 10 energy and M adds 1000 jewels.
		if (Debug.isDebugBuild)
		{
			if (Input.GetKeyDown(KeyCode.E))
			{
				EnergyController.Instance.AddEnergy(10);
			}

			if (Input.GetKeyDown(KeyCode.M))
			{
				TopUIController.Instance.AddJewel(1000);
			}
		}
	}

	void GetTopFriendCallback()
	{
		if (CloudControl.Instance.TopFriend.Count > 0)
		{
			SetupUser(CloudControl.Instance.TopFriend,uiTopFriendList,topFriendGrid,topFriendScrollView,false);
		}

		// Scrolling is turned off at two entries or fewer, including an empty friend list, while
		// the world and all-time boards do this only when non-empty.
		if (CloudControl.Instance.TopFriend.Count <=2)
		{
			topFriendScrollView.enabled = false;
		}

		isLoadFriendFinish = true;
	}

	void GetTopWorldCallback()
	{
		if (CloudControl.Instance.TopWorld.Count > 0)
		{
			SetupUser(CloudControl.Instance.TopWorld,uiTopWorldList,topWorldGrid,topWorldScrollView,true);
			
			if (CloudControl.Instance.TopWorld.Count <= 2)
			{
				topWorldScrollView.enabled = false;
			}
		}
		isLoadWorldFinish = true;
	}

	void GetTopAllTimeCallback()
	{
		if (CloudControl.Instance.TopAllTime.Count > 0)
		{
			SetupUser(CloudControl.Instance.TopAllTime,uiTopAllTimeList,topAllTimeGrid,topAllTimeScrollView,true);
			
			if (CloudControl.Instance.TopAllTime.Count <= 2)
			{
				topAllTimeScrollView.enabled = false;
			}
		}

		isLoadAllTimeFinish = true;
	}

	/// <summary>
	/// Rows are numbered from 1 in list order; a missing grid skips the whole board.
	/// </summary>
	void SetupUser(List<UserInfo> dataList,List<UserSocialControl> userControlList,UIGrid grid,UIScrollView scrollview,bool isTopWorld)
	{
		if (grid == null)
		{
			return;
		}

		int order = 1;
		foreach (UserInfo data in dataList)
		{
			// Each call appends rows and keeps the existing ones.
			GameObject userObj = NGUITools.AddChild(grid.gameObject,userPF); 
			UserSocialControl userControl = userObj.GetComponent<UserSocialControl>();
			userControl.SetupData(order,data,scrollview,isTopWorld);
			userControlList.Add(userControl);
			order++;
		}
		grid.repositionNow = true;
	}

	#region Mail
	/// <summary>
	/// One MailControl row per gift returned by the social service.
	/// </summary>
	void GetGiftCallback()
	{
		foreach(RequestInfo data in Social.Gifts)
		{
			GameObject mailObj = NGUITools.AddChild(mailboxGrid.gameObject,mailPF);
			MailControl mailControl = mailObj.GetComponent<MailControl>();
			mailControl.SetupData(data,mailboxScrollView);
			uiMailList.Add(mailControl);
		}
		mailboxGrid.repositionNow = true;
	}

	public void OpenMailBox()
	{
		mainGroup.SetActive(false);
		mailboxPanel.SetActive(true);
	}

	public void AcceptAllGift()
	{	
		// Going from the end keeps the indices valid if an accept handler removes its row from
		// uiMailList before the loop moves on.
		for (int i=uiMailList.Count - 1;i >= 0;i--)
		{
			uiMailList[i].GetAllItem();
		}
	}

	public void RemoveGift(MailControl gift)
	{
		uiMailList.Remove(gift);
		Destroy(gift.gameObject);
		mailboxGrid.repositionNow = true;
		
		// After accept-all, the loading panel is hidden here once the last gift row is gone, since
		// MailControl leaves it up for bulk accepts.
		if (uiMailList.Count == 0)
		{
			loadingPanel.SetActive(false);
		}
	}

	public void CloseMailBox()
	{
		mailboxPanel.SetActive(false);
		mainGroup.SetActive(true);
	}
	#endregion

	public void OpenFriendTab()
	{
		mainPanel.SetActive(true);
		// Tabs switch by moving panels off view rather than deactivating them; the open tab's
		// button is disabled to mark it.
		friendPanel.transform.localPosition = Vector3.zero;
		worldPanel.transform.localPosition = Vector3.up * 10000;
		topAllTimePanel.transform.localPosition = Vector3.up * 10000;
		friendTabBT.isEnabled = false;
		worldTabBT.isEnabled = true;
		alltimeTabBT.isEnabled = true;
	}

	public void OpenWorldTab()
	{
		mainPanel.SetActive(true);
		friendPanel.transform.localPosition = Vector3.up * 10000;
		topAllTimePanel.transform.localPosition = Vector3.up * 10000;
		worldPanel.transform.localPosition = Vector3.zero;
		friendTabBT.isEnabled = true;
		worldTabBT.isEnabled = false;
		alltimeTabBT.isEnabled = true;
	}

	public void OpenAllTimeTab()
	{
		mainPanel.SetActive(true);
		friendPanel.transform.localPosition = Vector3.up * 10000;
		topAllTimePanel.transform.localPosition = Vector3.zero;

		worldPanel.transform.localPosition = Vector3.up * 10000;
		friendTabBT.isEnabled = true;
		worldTabBT.isEnabled = true;
		alltimeTabBT.isEnabled = false;
	}

	public void OpenAchievement()
	{
		topRankGroup.SetActive(false);
		achievementGroup.SetActive(true);
		// Achievements are refreshed on every open.
		UIAchievementController.Instance.UpdateAchievement();
	}

	public void OpenTopRank()
	{
		topRankGroup.SetActive(true);
		achievementGroup.SetActive(false);
	}

	public void CloseAllMainPanel()
	{
		mainPanel.SetActive(false);
		mainBottomPanel.SetActive(false);
	}

	public void OpenAllMainPanel()
	{
		mainPanel.SetActive(true);
		mainBottomPanel.SetActive(true);
	}

	public void OpenBase()
	{
		mainPanel.SetActive(false);
		mainBottomPanel.SetActive(false);
		BaseController.Instance.OpenBasePanel();
	}
	
	public void CloseBase()
	{
		BaseController.Instance.CloseBasePanel();
		mainPanel.SetActive(true);
		mainBottomPanel.SetActive(true);
	}

	public void OpenRequite()
	{
		mainPanel.SetActive(false);
		mainBottomPanel.SetActive(false);
		RequiteController.Instance.OpenRequitePanel();
	}
	
	public void CloseRequite()
	{
		mainPanel.SetActive(true);
		mainBottomPanel.SetActive(true);
		RequiteController.Instance.CloseRequitePanel();
	}

	public void ShowPowerupPopup()
	{
		// With no energy the powerup popup does not open.
		if (!EnergyController.Instance.Canplay)
		{
			return;
		}
		powerupPanel.SetActive(true);
		PowerUpController.Instance.HideDetail();
	}

	public void ClosePowerup()
	{
		powerupPanel.SetActive(false);
	}

	public void GoToGamePlay()
	{
		// Energy is spent first, and the scene loads from the save callback whatever its success
		// value.
		EnergyController.Instance.RemoveEnergy(new NorriLix.Cloud.CloudSuccessCallback(LoadGamePlay));

		loadingPanel.SetActive(true);
	}

	void LoadGamePlay(bool success)
	{
		Application.LoadLevel("RobotChick1");
	}

	public void Invite()
	{
		Social.Invite(null);
	}

	public void CloseMainPanel()
	{
		mainPanel.SetActive(false);
	}

	public void OpenMainPanel()
	{
		mainPanel.SetActive(true);
	}

	public void OpenSuccessPanel()
	{
		popupLB.text = "Success";
		popupPanel.SetActive(true);
	}
	/// <summary>
	/// OpenPopup and ShowPopup do the same thing; CloseSuccessPanel closes whichever popup text is
	/// shown.
	/// </summary>
	public void OpenPopup(string str)
	{
		popupLB.text = str;
		popupPanel.SetActive(true);
	}

	public void OpenFailPanel()
	{
		popupLB.text = "Fail";
		popupPanel.SetActive(true);
	}
 
	public void ShowPopup(string _str)
	{
		popupLB.text = _str;
		popupPanel.SetActive(true);
	}

	public void CloseSuccessPanel()
	{
		popupPanel.SetActive(false);
	}
}
