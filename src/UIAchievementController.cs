/*
 * Achievement list screen. Start builds one AchievementInfoScript row per achievement in
 * AchievementController's profile and hides the group afterward. ShowReward opens a popup with a
 * Thai reward message. Closing the popup refreshes every row's claimable state through
 * UpdateAchievement.
 */
using UnityEngine;
using NorriLix;
using System.Collections.Generic;

public class UIAchievementController : MonoBehaviour
{
	private static UIAchievementController instance;
	public static UIAchievementController Instance
	{
			get { return instance; }
	}

	public GameObject achievementPF;
	public GameObject achievementGroup;
	public GameObject rewardPanel;
	public UILabel rewardLB;
	public UIGrid achGrid;
	public UIScrollView achScrollView;

	private List<AchievementInfoScript> achUIList = new List<AchievementInfoScript>();

	void Awake()
	{
			instance = this;
	}

	void Start()
	{ 
			// The group is switched on only while rows are created and the grid is flagged to
			// reposition, then hidden again.
			achievementGroup.SetActive(true);
			foreach(AchievementProfileData data in AchievementController.Instance.AchievPrF.AchievementList)
			{
					AchievementInfoScript sc = NGUITools.AddChild(achGrid.gameObject,achievementPF).GetComponent<AchievementInfoScript>();
					// The dictionary indexer throws if an achievement's Obj has no matching entry.
					sc.Setup(AchievementController.Instance.ObjectToAchievementDic[data.Obj],data,AchievementController.Instance.CanClaim(data.Obj),achScrollView);
					achUIList.Add(sc);
			}

			achGrid.repositionNow = true;
			achievementGroup.SetActive(false);
	}

	// Update is called once per frame
	void Update ()
	{

	}

	public void ShowReward(string reward, int amount)
	{
			// Builds the Thai message "you received" plus the amount and the reward name.
			rewardLB.text = "คุณได้รับ " + amount + " " + ChangeRewardToThai(reward);
			rewardPanel.SetActive(true);
	}

	private string ChangeRewardToThai(string reward)
	{
			// Only the exact string "money" maps to the silver-coin word; any other reward,
			// including jewels, gets the gold-coin word.
			if(reward == "money")
			{
					return "เหรียญเงิน";
			}
			else
			{
					return "เหรียญทอง";
			}
	}

	public void CloseReward()
	{
			rewardPanel.SetActive(false);
			UpdateAchievement();
	}

	public void UpdateAchievement()
	{
			foreach(AchievementInfoScript script in achUIList)
			{
					script.UpdateData(AchievementController.Instance.CanClaim(script.AchData.Obj));
			}
	}
}
