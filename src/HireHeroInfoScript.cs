/*
 * One row of the hire list: Setup binds the hero data, sets its sprite and fixes the jewel price
 * and invite threshold, and its buttons forward to HireHeroController.
 */
using UnityEngine;
using NorriLix;
using Parse;

public class HireHeroInfoScript : MonoBehaviour
{
	public UIDragScrollView dragScrollView;
	public UIButton hireBT;
	public UILabel hireLB;
	public UIButton inviteBT;
	public UISprite heroSpr;
	public HeroData heroData;
	public HeroProfileData heroProfileData;
	public int price;
	public int invite;

	public HireHeroInfoScript ()
	{

	}

	void Start ()
	{
	
	}

	void Update ()
	{
	
	}

	public void Setup (UIScrollView _scrollView, HeroData _heroData, HeroProfileData _heroprofileData)
	{
		dragScrollView.scrollView = _scrollView;
		heroData = _heroData;
		heroProfileData = _heroprofileData;
		heroSpr.spriteName = _heroData.NameId;
		// An unowned hero gets a fresh profile at experience 0, copied from the hero data, and
		// costs 10 jewels or 10 invites; an owned hero costs 5 jewels or 3 invites.
		if(heroProfileData == null)
		{
			heroProfileData = new HeroProfileData();
			heroProfileData.Exp = 0;
			heroProfileData.Id = heroData.Id;
			heroProfileData.Level = heroData.Level;
			heroProfileData.NameId = heroData.NameId;
			hireLB.text = "10";
			price = 10;
			invite = 10;
		}
		else
		{
			hireLB.text = "5";
			price = 5;
			invite = 3;
		}
	}

	public void Hire ()
	{
		HireHeroController.Instance.HireHero(this);
	}

	public void Invite ()
	{
		HireHeroController.Instance.InviteFriend(this);
	}
}
