using UnityEngine;
using NorriLix;

/// <summary>
/// After the last boss: the friend freed from the prison. Closing it starts the next round with
/// the first boss.
/// </summary>
public class UIPrisoner : MonoBehaviour {

	private static UIPrisoner instance;

	public GameObject prisonerPanel;
	public UILabel nameLB;
	public UITexture pictureTexture;

	public static UIPrisoner Instance {
		get {
			return instance;
		}
	}

	void Awake () {
		instance = this;
	}

	public void ShowFriendPrisoner (UserInfo _friend) {
		nameLB.text = _friend.firstName + " " + _friend.lastName;
		pictureTexture.mainTexture = _friend.picture;
		prisonerPanel.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// NextStage counts on from BossIndex, so -1 brings the first boss.
	/// </summary>
	public void Close () {
		prisonerPanel.transform.localPosition = Vector3.up * 10000f;
		GamePlayController.Instance.BossIndex = -1;
		GamePlayController.Instance.NextStage();
	}
}
