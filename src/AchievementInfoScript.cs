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
		topicLB.text = ShownTier(_ach, _achData).Name;
		detailLB.text = ShownTier(_ach, _achData).Detail;

		ach = _ach;
		achData = _achData;

		if (_canClaim) {
			claimBT.isEnabled = true;
		} else {
			claimBT.isEnabled = false;
		}
	}

	public void UpdateData(bool _canClaim) {
		topicLB.text = ShownTier(ach, achData).Name;
		detailLB.text = ShownTier(ach, achData).Detail;

		if (_canClaim) {
			claimBT.isEnabled = true;
		} else {
			claimBT.isEnabled = false;
		}
	}

	// The next unclaimed tier, or the last one once every tier is claimed.
	static NorriLix.AchievementDetail ShownTier(NorriLix.Achievement _ach, NorriLix.AchievementProfileData _achData) {
		return _ach.AchievementDetailList[Mathf.Min(_achData.Level, _ach.AchievementDetailList.Count - 1)];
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
