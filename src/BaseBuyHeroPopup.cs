/*
 * Shows the hero-purchase popup as a singleton. The popup is opened by moving its panel to the
 * origin and closed by moving it far off screen.
 */
using UnityEngine;

public class BaseBuyHeroPopup : MonoBehaviour {

    private static BaseBuyHeroPopup instance;
    public GameObject baseHeroPanel;
    public UIButton buyBT;
    public UILabel coseLB;
    public UISprite heroSpr;

    private BaseHeroInfoScript baseHeroInfo;

    public static BaseBuyHeroPopup Instance
    {
        get { return instance; }
    }

	void Awake() {
        instance = this;
	}

	void Start () {
	
	}
	
	public void OpenPopup(BaseHeroInfoScript _baseHeroInfo) {
        baseHeroInfo = _baseHeroInfo;
        baseHeroPanel.transform.localPosition = Vector3.zero;
        heroSpr.spriteName = _baseHeroInfo.heroData.NameId;
        coseLB.text = baseHeroInfo.cost + "";
        // This only sets how the button looks; BaseHeroInfoScript.Buy checks the jewel count again
        // before it spends anything.
        if(BaseController.Instance.Player.Jewel >= baseHeroInfo.cost) {
            buyBT.isEnabled = true;
        } else {
            buyBT.isEnabled = false;
        }
	}

    /// <summary>
    /// Buy forwards to the hero card passed to the last OpenPopup, so OpenPopup must run first.
    /// </summary>
    public void Buy() {
        baseHeroInfo.Buy();
    }

    public void ClosePopup() {
        baseHeroPanel.transform.localPosition = Vector3.up*10000;
    }
}
