/*
 * Steps through tutorial pages, each pairing a texture with the text at the same index. After the
 * last page it hides the panel, starts the game and records progress in the profile. textPages
 * needs at least as many entries as tutorialPages.
 */
using UnityEngine;
using NorriLix;
using System.Collections.Generic;

public class GamePlayTutorial : MonoBehaviour
{
	private static GamePlayTutorial instance;
	public GameObject tutorialPanel;
	public UITexture texture;
	public UILabel lb;
	public List<Texture2D> tutorialPages;
	public List<string> textPages;
	public int page;

	public PlayerProfile player;
	public GamePlayTutorial()
	{
	}

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
		player = Local.GetProfile(typeof(PlayerProfile)) as PlayerProfile;
		tutorialPanel.transform.localPosition = Vector3.zero;
		texture.mainTexture = tutorialPages[page];
		lb.text = textPages[page];
	}

	public void NextPage ()
	{
		page++;
		if(tutorialPages.Count > page)
		{
			texture.mainTexture = tutorialPages[page];
			lb.text = textPages[page];
		}
		else
		{
			tutorialPanel.transform.localPosition = Vector3.up * 10000f;
			GamePlayController.Instance.InvokeStartGame();
			// isTutorial is raised as a counter and then saved to the cloud profile.
			player.isTutorial++;
			Cloud.SaveProfile ();

		}
	}

	public static GamePlayTutorial Instance {
		get {
			return instance;
		}
	}
}
