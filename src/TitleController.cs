using UnityEngine;
using NorriLix;

/// <summary>
/// The title: signs the player in, loads the profiles, sets up the achievements once, then
/// opens the lobby.
/// </summary>
public class TitleController : MonoBehaviour {

	void Start () {
		NorriLix.Social.Login(LoginCallback);
	}

	void LoginCallback () {
		Local.GetProfileKatsu();
		AchievementController.Instance.SetupAchiev();
		Application.LoadLevel("Lobby");
	}
}
