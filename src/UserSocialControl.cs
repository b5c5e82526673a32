using UnityEngine;
using NorriLix;

/// <summary>
/// One row of a leaderboard: the rank, the name and the score, and the picture once it arrives.
/// </summary>
public class UserSocialControl : MonoBehaviour {

	public UIDragScrollView dragScrollView;
	public UILabel orderLabel;
	public UILabel nameLabel;
	public UILabel scoreLabel;
	public UITexture picTexture;

	private UserInfo userInfo;
	private bool hasPicture = false;

	public void SetupData (int order, UserInfo data, UIScrollView scrollview, bool isTopWorld) {
		userInfo = data;
		dragScrollView.scrollView = scrollview;
		orderLabel.text = order + string.Empty;
		nameLabel.text = data.firstName + " " + data.lastName;
		scoreLabel.text = data.score + string.Empty;
	}

	void Update () {
		if (!hasPicture && userInfo != null && userInfo.picture != null) {
			hasPicture = true;
			picTexture.mainTexture = userInfo.picture;
		}
	}
}
