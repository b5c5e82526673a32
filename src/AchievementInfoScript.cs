using UnityEngine;

public class AchievementInfoScript : MonoBehaviour {

	public UIDragScrollView dragScrollView;
	public UILabel topicLB;
	public UILabel detailLB;
	public UISprite spr;
	public UIButton claimBT;

	private NorriLix.Achievement ach;
	private NorriLix.AchievementProfileData achData;

	public NorriLix.AchievementProfileData AchData {
		get {return achData;}
	}

	/// <summary>
	/// Setup must run before UpdateData or Claim, which read the cached ach and achData. A finished
	/// achievement (Level past its last tier) shows its last tier.
	/// </summary>
	public void Setup(NorriLix.Achievement _ach, NorriLix.AchievementProfileData _achData, bool _canClaim, UIScrollView _scrollView) {
		dragScrollView.scrollView = _scrollView;
		topicLB.text = _ach.AchievementDetailList[Mathf.Min(_achData.Level, _ach.AchievementDetailList.Count - 1)].Name;
		detailLB.text = _ach.AchievementDetailList[Mathf.Min(_achData.Level, _ach.AchievementDetailList.Count - 1)].Detail;

		ach = _ach;
		achData = _achData;

		if (_canClaim) {
			claimBT.isEnabled = true;
		} else {
			claimBT.isEnabled = false;
		}
	}

	public void UpdateData(bool _canClaim) {
		topicLB.text = ach.AchievementDetailList[Mathf.Min(achData.Level, ach.AchievementDetailList.Count - 1)].Name;
		detailLB.text = ach.AchievementDetailList[Mathf.Min(achData.Level, ach.AchievementDetailList.Count - 1)].Detail;

		if (_canClaim) {
			claimBT.isEnabled = true;
		} else {
			claimBT.isEnabled = false;
		}
	}

	void Start () {
	
	}
	

	void Update () {
	
	}

	/// <summary>
	/// The button is disabled first so a second tap cannot claim again. The reward shown is read at
	/// the current Level, before Claim is sent.
	/// </summary>
	public void Claim() {
		claimBT.isEnabled = false;

		UIAchievementController.Instance.ShowReward(ach.AchievementDetailList[achData.Level].Reward, ach.AchievementDetailList[achData.Level].RewardAmount);
		AchievementController.Instance.Claim(ach.Object);
	}
}
