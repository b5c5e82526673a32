/*
 * Offers a replacement hero after a loss. Setup builds one list entry per level-1 hero, and Open
 * shows the screen at most once per scene. A hero is brought in either by paying jewels or by
 * enough friend invites; both paths close the screen and call GamePlayController.SetHireCharacter,
 * while Skip falls through to Lose.
 */
using UnityEngine;
using NorriLix;
using System.Collections.Generic;

public class HireHeroController : MonoBehaviour
{
	private static HireHeroController instance;

	public GameObject hireHeroPF;
	public UIGrid grid;
	public UIScrollView scrollView;
	public UILabel scoreLB;
	public UILabel gemLB;
	public UIButton skipBT;
	public UIButton playBT;

	private HeroConfig heroCF;
	private PlayerProfile player;

	private bool isOpened;
	private HireHeroInfoScript hireHeroInfo;
	private int inviteCnt;
	private List<HireHeroInfoScript> hireHeroInfoList = new List<HireHeroInfoScript>();
	public HireHeroController()
	{
	}

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
		transform.localPosition = Vector2.up * 10000f;
		playBT.gameObject.SetActive(false);
		Setup();
	}

	void Setup ()
	{
		if(player == null)
		{
			player = Local.GetProfile(typeof(PlayerProfile)) as PlayerProfile;
		}
		if(heroCF == null)
		{
			heroCF = Local.GetConfig(typeof(HeroConfig)) as HeroConfig;
		}

		gemLB.text = string.Empty + player.Jewel;

		foreach(HeroData heroData in heroCF.HeroDataList)
		{
			// Only level-1 entries are listed, one per hero; when the player owns that hero, the
			// entry uses the hero data that matches the owned profile's Id.
			if(heroData.Level != 1) continue;
			HeroProfileData heroPD = player.GetHeroProfileDataByNameID(heroData.NameId);
			HeroData data = heroData;
			if(heroPD != null)
			{
				data = heroCF.GetHeroDataByID(heroPD.Id);
			}
			HireHeroInfoScript item = NGUITools.AddChild(grid.gameObject, hireHeroPF).GetComponent<HireHeroInfoScript>();
			item.Setup(scrollView, data, heroPD);
			hireHeroInfoList.Add (item);
		}
		grid.repositionNow = true;
	}

	public bool Open ()
	{
		// Returns false on later calls, so GamePlayController.Lose shows the result instead of
		// reopening this screen.
		if(isOpened) return false;

		gemLB.text = string.Empty + player.Jewel;
		scoreLB.text = ScoreController.Instance.Score + string.Empty;
		transform.localPosition = Vector2.zero;
		isOpened = true;
		return true;
	}

	public void Close ()
	{
		transform.localPosition = Vector2.up * 10000f;
	}

	public void HireHero (HireHeroInfoScript _hireHeroInfo)
	{
		// With too few jewels, the jewel purchase screen opens and this screen stays open.
		if(player.Jewel >= _hireHeroInfo.price)
		{
			player.Jewel -= _hireHeroInfo.price;
			Cloud.SaveProfile();
			Close();
			GamePlayController.Instance.SetHireCharacter(_hireHeroInfo.heroData, _hireHeroInfo.heroProfileData);
		}
		else
		{
			PurchaseController.Instance.OpenJewelInApp();
		}

	}

	public void InviteFriend (HireHeroInfoScript _hireHeroInfo)
	{
		// Remembers the entry so that InviteSuccess knows which hero and which threshold to use.
		hireHeroInfo = _hireHeroInfo;
		LoadingScript.Instance.Show();
		NorriLix.Social.Invite(InviteSuccess);
	}

	void InviteSuccess (bool succeed, int cnt)
	{
		LoadingScript.Instance.Hide();
		if(succeed)
		{
			// Invite counts add up across calls and are never reset. With a threshold of 3, an
			// invite of 2 friends followed by one of 1 reaches 3 and hires the hero.
			inviteCnt += cnt;
			if(inviteCnt >= hireHeroInfo.invite)
			{
				Close();
				GamePlayController.Instance.SetHireCharacter(hireHeroInfo.heroData, hireHeroInfo.heroProfileData);
			}
		}
	}

	public void Skip ()
	{
		Close();
		GamePlayController.Instance.Lose();
	}

	public void Play ()
	{

	}

	public static HireHeroController Instance {
		get {
			return instance;
		}
	}
}
