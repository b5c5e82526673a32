/*
 * Drives one hero card on the base screen. Its nameId links it to BaseController, which calls it
 * to show the select or buy button and the selection number. Buying spends jewels, adds the hero
 * to the inventory, refreshes the controller's info, submits an achievement and saves the profile.
 */
using UnityEngine;

public class BaseHeroInfoScript : MonoBehaviour {

    public UIDragScrollView dragScrollView;
    public string nameId;
    public CenterScript centerScript;

    public UIButton selectBT;
    public UILabel selectLB;
    public UIButton buyBT;
    public UILabel buyLB;

    public GameObject selectNumberGroup;
    public UILabel selectNumberLB;

    public NorriLix.HeroData heroData;
    public int cost;

    public LobbyShowHeroScript showHero;

	void Start () {
        // nameId must be the exact name of a PlayerType member; Enum.Parse throws otherwise.
        showHero.ActiveHero((PlayerType)System.Enum.Parse(typeof(PlayerType), nameId));
	}

    void Update() {
    }

    public void SetDrag(UIScrollView _scrollView) {
        dragScrollView.scrollView = _scrollView;
    }

    public void CanSelectHero() {
        buyBT.gameObject.SetActive(false);
        selectBT.gameObject.SetActive(true);
    }

    /// <summary>
    /// heroData and cost are set only here, so Buy and the popup need the hero to have been marked
    /// as needing purchase first.
    /// </summary>
    public void NeedBuyHero(NorriLix.HeroData _heroData) {
        buyBT.gameObject.SetActive(true);
        selectBT.gameObject.SetActive(false);
        heroData = _heroData;
        cost = _heroData.Jewel;
        buyLB.text = _heroData.Jewel + "";
    }

    public void MoveToThisHero() {
        centerScript.Center();
    }

    /// <summary>
    /// Whether the number badge is visible decides whether a click selects or unselects the hero.
    /// </summary>
    public void SelectUnSelectHero() {
        if(selectNumberGroup.activeSelf) {
            BaseController.Instance.UnSelectHero(nameId);
        } else {
            BaseController.Instance.SetSelectHero(nameId);
        }
    }

    public void SelectHero(int num) {
        if(selectLB != null) selectLB.text = "Selected";
        selectNumberLB.text = num + "";

        selectNumberGroup.SetActive(true);
    }

    public void UnSelectHero() {
        if(selectLB != null) selectLB.text = "Select";

        selectNumberGroup.SetActive(false);
    }

    public void BuyHero() {
        BaseBuyHeroPopup.Instance.OpenPopup(this);
    }

    /// <summary>
    /// The jewel count is checked again here, so a popup left open after the balance changed still
    /// cannot overspend. On success the controller is updated before this card switches to the
    /// select button.
    /// </summary>
    public void Buy() {
        if(BaseController.Instance.Player.Jewel >= cost) {
            LobbyParticle.Instance.ShowRewardParticle(buyBT.gameObject);
            TopUIController.Instance.RemoveJewel(cost);
            BaseController.Instance.Player.AddHeroToInventory(heroData);
            BaseController.Instance.AddOwnedHero(heroData.NameId);
            this.CanSelectHero();
            AchievementController.Instance.SubmitAchievement(AchievementType.HaveCharacter, 1);
            NorriLix.Cloud.SaveProfile(null);
            BaseBuyHeroPopup.Instance.ClosePopup();
        } else {
            BaseController.Instance.OpenNotEnoughMoneyPanel();
        }
        
    }
}
