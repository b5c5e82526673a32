/*
 * Runs the hero base screen as a singleton. Start loads the configs and the player profile,
 * indexes them into dictionaries keyed by hero name id, replays the saved hero selection and sets
 * each hero card to select or buy. Centering a card, or using next and previous, sets heroIndex
 * and redraws the name, level, skill and stat bars through SetBaseInfo. A stat's plus button opens
 * a popup that checks and tints the four material icons; Upgrade then spends materials and money,
 * raises that stat by one and saves the profile.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseController : MonoBehaviour {

    private static BaseController instance;

    public GameObject basePanel;
    public GameObject profilePanel;
    public UIScrollView baseScrollView;
    public UICenterOnChild centerOnChild;

    public UIButton nextHeroBT;
    public UIButton prevHeroBT;

    /// <summary>
    /// Position in heroInfoList of the hero shown in the info area; NextHero, PrevHero and
    /// OnCenterFinish change it.
    /// </summary>
    private int heroIndex;
    private string currentNameID;
    /// <summary>
    /// Stat picked by the last SetupMatRequire ("atk", "hp" or "energy"); Upgrade reads it to
    /// decide which count to raise.
    /// </summary>
    private string updateType;

    private NorriLix.PlayerProfile player;
    private NorriLix.BaseHeroStatConfig baseHeroStatCF;
    private NorriLix.HeroConfig heroConfig;
    private NorriLix.UpgradeMaterialConfig upgradeMatConfig;
    private NorriLix.UpgradeMaterialData currentUGMatData;
    private NorriLix.SkillConfig skillCF;

    /// <summary>
    /// The order of this list sets the next and previous order and the meaning of heroIndex.
    /// </summary>
    public List<BaseHeroInfoScript> heroInfoList = new List<BaseHeroInfoScript>();

    private Dictionary<string, BaseHeroInfoScript> nameIdToHeroInfoDic = new Dictionary<string, BaseHeroInfoScript>();
    /// <summary>
    /// The order here gives the selection numbers shown on the cards, starting at 1.
    /// </summary>
    private List<BaseHeroInfoScript> selectedHeroInfoList = new List<BaseHeroInfoScript>();

    /// <summary>
    /// Divisors that scale the stat bars: a bar's value is the stat times its base multiplier over
    /// the matching maximum.
    /// </summary>
    public int maxATK = 20;
    public int maxHP = 50;
    public int maxEnergy = 500;

    public UILabel heroNameLB;
    public UILabel heroLevelLB;
    public UILabel heroSkillDescLB;
    public GameObject heroLevelGroup;

    public UIProgressBar atkPB;
    public UIButton atkPlusBT;
    public UIProgressBar hpPB;
    public UIButton hpPlusBT;
    public UIProgressBar energyPB;
    public UIButton energyPlusBT;

    public GameObject matRequirePopupPanel;
    public UIGrid matRequireGrid;
    public UISprite mat1Spr;
    public UISprite mat2Spr;
    public UISprite mat3Spr;
    public UISprite mat4Spr;
    public UIButton upgradeBT;
    public UILabel upgradeLB;
    public GameObject nomoneyPanel;

    public UISprite profileSpr;
    public UILabel profileNameLB;
    public UIScrollView profileDetailSV;
    public UILabel profileDetailLB;

    /// <summary>
    /// Holds only heroes the player owns, so ContainsKey on this dictionary is the test for
    /// ownership throughout the class.
    /// </summary>
    private Dictionary<string, NorriLix.HeroProfileData> nameIdToHeroProfileDataDic = new Dictionary<string, NorriLix.HeroProfileData>();
    /// <summary>
    /// Cache of hero config entries, filled on demand by SetBaseInfo.
    /// </summary>
    private Dictionary<string, NorriLix.HeroData> nameIdToHeroDataDic = new Dictionary<string, NorriLix.HeroData>();
    private Dictionary<string, NorriLix.BaseStatData> nameIdToBaseStatDic = new Dictionary<string, NorriLix.BaseStatData>();

    private Dictionary<string, NorriLix.SkillData> idToSkillDataDic = new Dictionary<string, NorriLix.SkillData>();

    private static Dictionary<string, int> et;

    public static BaseController Instance
    {
        get { return instance; }
    }

    public NorriLix.PlayerProfile Player {
        get { return player; }
    }

	void Awake() {
        instance = this;
	}

	/// <summary>
	/// The dictionaries must be filled before SetSelectHero and SetHeroInfoButton run, since both
	/// depend on them.
	/// </summary>
	void Start () {
        baseHeroStatCF = NorriLix.Local.GetConfig(typeof(NorriLix.BaseHeroStatConfig)) as NorriLix.BaseHeroStatConfig;
        player = NorriLix.Local.GetProfile(typeof(NorriLix.PlayerProfile)) as NorriLix.PlayerProfile;
        heroConfig = NorriLix.Local.GetConfig(typeof(NorriLix.HeroConfig)) as NorriLix.HeroConfig;
        upgradeMatConfig = NorriLix.Local.GetConfig(typeof(NorriLix.UpgradeMaterialConfig)) as NorriLix.UpgradeMaterialConfig;
        skillCF = NorriLix.Local.GetConfig(typeof(NorriLix.SkillConfig)) as NorriLix.SkillConfig;

        prevHeroBT.gameObject.SetActive(false);
        centerOnChild.onCenter += OnCenterFinish;

        // Dictionary.Add throws on a repeated key, so name ids and skill ids must be unique in the
        // config and the inventory.
        foreach(NorriLix.BaseStatData tempBaseStat in baseHeroStatCF.BaseStatDataList) {
            nameIdToBaseStatDic.Add(tempBaseStat.NameId, tempBaseStat);
        }

        foreach(NorriLix.HeroProfileData tempHeroProfileData in player.InventoryHeroList) {
            nameIdToHeroProfileDataDic.Add(tempHeroProfileData.NameId, tempHeroProfileData);
        }

        foreach(NorriLix.SkillData tempSkillData in skillCF.skillDataList) {
            idToSkillDataDic.Add(tempSkillData.Id, tempSkillData);
        }

        // Replays the saved selection; a name already in the list is not added to it a second
        // time.
        foreach(string nameId in player.SelectedHeroList) {
            SetSelectHero(nameId);
        }

        SetHeroInfoButton();

	}

	void Update () {
	
	}

    /// <summary>
    /// A centered card counts only if its GameObject name is a known hero name id, and the info is
    /// redrawn only when the index actually changes.
    /// </summary>
    void OnCenterFinish(GameObject centerObj) {
        Debug.Log("OnCenterFinish: " + centerObj.name);
        if(nameIdToHeroInfoDic.ContainsKey(centerObj.name) && heroIndex != heroInfoList.IndexOf(nameIdToHeroInfoDic[centerObj.name])) {
            heroIndex = heroInfoList.IndexOf(nameIdToHeroInfoDic[centerObj.name]);
            CheckToShowNextPrevBT();
        }
    }

    /// <summary>
    /// Redraws the buttons and the info for the current heroIndex each time the panel opens.
    /// </summary>
    public void OpenBasePanel() {
        basePanel.SetActive(true);

        CheckToShowNextPrevBT();
    }

    /// <summary>
    /// Owned heroes get a select button; any other hero gets a buy button priced from its config
    /// entry.
    /// </summary>
    void SetHeroInfoButton() {
        foreach(BaseHeroInfoScript heroInfo in heroInfoList) {
            heroInfo.SetDrag(baseScrollView);
            if(player.GetHeroProfileDataByNameID(heroInfo.nameId) != null) {
                heroInfo.CanSelectHero();
            } else {
                heroInfo.NeedBuyHero(heroConfig.GetHeroDataByNameID(heroInfo.nameId));
            }
        }
    }

    /// <summary>
    /// The name-id-to-card dictionary is filled on the first call, from heroInfoList.
    /// </summary>
    public void SetSelectHero(string nameId) {
        if(nameIdToHeroInfoDic.Count == 0) {
            foreach(BaseHeroInfoScript hero in heroInfoList) {
                nameIdToHeroInfoDic.Add(hero.nameId, hero);
            }
        }

        // With three heroes already selected, the first one is dropped before the new one is
        // added, so the selection holds at most three heroes.
        if(selectedHeroInfoList.Count > 2) {
            UnSelectHero(selectedHeroInfoList[0].nameId);
        }

        if(!player.SelectedHeroList.Contains(nameId)) {
            player.SelectedHeroList.Add(nameId);
        }

        selectedHeroInfoList.Add(nameIdToHeroInfoDic[nameId]);

        // The new hero is numbered by its position, so the latest pick gets the highest number.
        nameIdToHeroInfoDic[nameId].SelectHero(selectedHeroInfoList.Count);

    }

    /// <summary>
    /// Removes a hero from the selection and renumbers the rest in order; for example, removing the
    /// first of A, B, C makes B number 1 and C number 2.
    /// </summary>
    public void UnSelectHero(string nameId) {
        // The last selected hero cannot be removed, so at least one hero stays selected.
        if(selectedHeroInfoList.Count == 0 || selectedHeroInfoList.Count == 1) return;
        int i = 0;
        for(i = 0; i < selectedHeroInfoList.Count; i++) {
            if(selectedHeroInfoList[i].nameId == nameId) {
                selectedHeroInfoList[i].UnSelectHero();
                break;
            }
        }

        selectedHeroInfoList.RemoveAt(i);

        for(int j = 0; j < selectedHeroInfoList.Count; j++) {
            selectedHeroInfoList[j].SelectHero(j+1);
        }

        if(player.SelectedHeroList.Contains(nameId)) {
            player.SelectedHeroList.Remove(nameId);
        }
    }

    /// <summary>
    /// There is no bounds check here; CheckToShowNextPrevBT hides the next button at the last index
    /// and the previous button at index 0.
    /// </summary>
    public void NextHero() {
        heroIndex++;
        heroInfoList[heroIndex].MoveToThisHero();

        CheckToShowNextPrevBT();
    }

    public void PrevHero() {
        heroIndex--;
        heroInfoList[heroIndex].MoveToThisHero();

        CheckToShowNextPrevBT();
    }

    /// <summary>
    /// Besides setting whether the buttons show, this redraws the hero info, so every index change
    /// goes through here.
    /// </summary>
    void CheckToShowNextPrevBT() {
        if(heroIndex == 0) {
            prevHeroBT.gameObject.SetActive(false);
        } else {
            prevHeroBT.gameObject.SetActive(true);
        }

        if(heroIndex < heroInfoList.Count - 1) {
            nextHeroBT.gameObject.SetActive(true);
        } else {
            nextHeroBT.gameObject.SetActive(false);
        }

        SetBaseInfo(heroInfoList[heroIndex].nameId);
    }

    /// <summary>
    /// Fills the info area for one hero. An owned hero's config entry is found by its profile Id,
    /// and any other hero's by its name id. In either case the hero must also exist in the base
    /// stat and skill tables.
    /// </summary>
    public void SetBaseInfo(string nameId) {
        if(!nameIdToHeroDataDic.ContainsKey(nameId)) {
            if(!nameIdToHeroProfileDataDic.ContainsKey(nameId)) {
                nameIdToHeroDataDic.Add(nameId, heroConfig.GetHeroDataByNameID(nameId));
            } else {
                nameIdToHeroDataDic.Add(nameId, heroConfig.GetHeroDataByID(nameIdToHeroProfileDataDic[nameId].Id));
            }
        }

        heroNameLB.text = nameIdToHeroDataDic[nameId].Name;

        if(nameIdToHeroProfileDataDic.ContainsKey(nameId)) {
            heroLevelLB.text = "Level: " + nameIdToHeroProfileDataDic[nameId].Level;
            heroLevelGroup.SetActive(true);
        } else {
            heroLevelGroup.SetActive(false);
        }

        // currentNameID is read later by SetupMatRequire and OpenProfile.
        currentNameID = nameIdToHeroDataDic[nameId].NameId;

        heroSkillDescLB.text = idToSkillDataDic[nameIdToHeroDataDic[nameId].skillID].Desc;

        // A hero the player does not own shows only its config stats, and its plus buttons stay
        // off.
        if(!nameIdToHeroProfileDataDic.ContainsKey(nameId)) {
            // Example: with Atk 2, BaseAtk 3 and maxATK 20, the bar reads 6 / 20 = 0.3.
            atkPB.value = (nameIdToHeroDataDic[nameId].Atk * nameIdToBaseStatDic[nameId].BaseAtk) * 1.0f / (maxATK * 1.0f);
            hpPB.value = (nameIdToHeroDataDic[nameId].HP * nameIdToBaseStatDic[nameId].BaseHp) * 1.0f / (maxHP * 1.0f);
            energyPB.value = (nameIdToHeroDataDic[nameId].Energy * nameIdToBaseStatDic[nameId].BaseEnergy) * 1.0f / (maxEnergy * 1.0f);

            atkPlusBT.isEnabled = false;
            hpPlusBT.isEnabled = false;
            energyPlusBT.isEnabled = false;
        } else {
            // For an owned hero, each shown stat is the upgrade count N plus the config stat; for
            // example, Natk 2 plus Atk 3 gives 5.
            int atk = nameIdToHeroProfileDataDic[nameId].Natk + nameIdToHeroDataDic[nameId].Atk;
            int maxAtk = nameIdToHeroProfileDataDic[nameId].MaxNatk + nameIdToHeroDataDic[nameId].Atk;
            int hp = nameIdToHeroProfileDataDic[nameId].Nhp + nameIdToHeroDataDic[nameId].HP;
            int maxHp = nameIdToHeroProfileDataDic[nameId].MaxNhp + nameIdToHeroDataDic[nameId].HP;
            int energy = nameIdToHeroProfileDataDic[nameId].Nenergy + nameIdToHeroDataDic[nameId].Energy;
            int maxEnergy = nameIdToHeroProfileDataDic[nameId].MaxNenergy + nameIdToHeroDataDic[nameId].Energy;
            Debug.Log("maxEnergy: " + maxEnergy);

            atkPB.value = (atk * nameIdToBaseStatDic[nameId].BaseAtk) * 1.0f / (maxATK * 1.0f);
            hpPB.value = (hp * nameIdToBaseStatDic[nameId].BaseHp) * 1.0f / (maxHP * 1.0f);
            // Inside this branch the local maxEnergy hides the field, so the bar divides by
            // this.maxEnergy.
            energyPB.value = (energy * nameIdToBaseStatDic[nameId].BaseEnergy) * 1.0f / (this.maxEnergy * 1.0f);

            // A plus button stays on while its upgrade count is below its cap.
            if(nameIdToHeroProfileDataDic[nameId].Natk < nameIdToHeroProfileDataDic[nameId].MaxNatk) {
                atkPlusBT.isEnabled = true;
            } else {
                atkPlusBT.isEnabled = false;
            }

            if(nameIdToHeroProfileDataDic[nameId].Nhp < nameIdToHeroProfileDataDic[nameId].MaxNhp) {
                hpPlusBT.isEnabled = true;
            } else {
                hpPlusBT.isEnabled = false;
            }

            if(nameIdToHeroProfileDataDic[nameId].Nenergy < nameIdToHeroProfileDataDic[nameId].MaxNenergy) {
                energyPlusBT.isEnabled = true;
            } else {
                energyPlusBT.isEnabled = false;
            }
        }
    }

    /// <summary>
    /// Tells ShowSelectedHero to refresh before the panel closes, so it shows the selection made
    /// here.
    /// </summary>
    public void CloseBasePanel() {
        ShowSelectedHero.Instance.UpdateHero();
        basePanel.SetActive(false);
        profilePanel.SetActive(false);
    }

    //_type = atk,hp,energy
    public void OpenMatRequirePopup(string _type) {
        matRequirePopupPanel.SetActive(true);

        SetupMatRequire(_type);
    }

    /// <summary>
    /// Looks up the materials and money needed for the next point of the chosen stat (current count
    /// + 1) for the current hero. An unknown type only logs an error and leaves the previous
    /// material data in place.
    /// </summary>
    void SetupMatRequire(string _type) {
        updateType = _type;
        Debug.Log("SetupMatRequire type: " + _type);
        switch(_type) {
            case "atk":
                currentUGMatData = upgradeMatConfig.GetUpgradeMatData(currentNameID, heroConfig.GetLevelAndTypeForMat(currentNameID, _type, nameIdToHeroProfileDataDic[currentNameID].Natk + 1));
                break;
            case "hp":
                currentUGMatData = upgradeMatConfig.GetUpgradeMatData(currentNameID, heroConfig.GetLevelAndTypeForMat(currentNameID, _type, nameIdToHeroProfileDataDic[currentNameID].Nhp + 1));
                break;
            case "energy":
                currentUGMatData = upgradeMatConfig.GetUpgradeMatData(currentNameID, heroConfig.GetLevelAndTypeForMat(currentNameID, _type, nameIdToHeroProfileDataDic[currentNameID].Nenergy + 1));
                break;
            default:
                Debug.LogError("Type:" + _type);
                break;
        }

        mat1Spr.spriteName = currentUGMatData.Materail1;
        mat2Spr.spriteName = currentUGMatData.Materail2;
        mat3Spr.spriteName = currentUGMatData.Materail3;

        // "none" marks a missing fourth material; its icon is hidden and the grid is laid out
        // again without it.
        if(currentUGMatData.Materail4 != "none") {
            mat4Spr.spriteName = currentUGMatData.Materail4;
            mat4Spr.gameObject.SetActive(true);
        } else {
            mat4Spr.spriteName = string.Empty;
            mat4Spr.gameObject.SetActive(false);
        }

        matRequireGrid.repositionNow = true;
        upgradeLB.text = currentUGMatData.Money + "";

        if(CanUpgrade(currentUGMatData)) {
            upgradeBT.isEnabled = true;
        } else {
            upgradeBT.isEnabled = false;
        }
    }

    /// <summary>
    /// Decides whether the player can afford the upgrade and tints each material icon white (held)
    /// or gray (missing). It first counts how many of each distinct material id are needed. It
    /// returns true only when every distinct id is held in full and the player's money covers the
    /// cost. Materail1 is always counted, even when it reads "none".
    /// </summary>
    private bool CanUpgrade(NorriLix.UpgradeMaterialData ugMatData) {
        Dictionary<string, int> matIDToAmountDic = new Dictionary<string, int>();
        List<string> MatIDCheckList = new List<string>();

        matIDToAmountDic.Add(ugMatData.Materail1, 1);
        if(ugMatData.Materail2 != "none") {
            if(!matIDToAmountDic.ContainsKey(ugMatData.Materail2)) {
                matIDToAmountDic.Add(ugMatData.Materail2, 1);
            } else {
                matIDToAmountDic[ugMatData.Materail2]++;
            }
        }
        if(ugMatData.Materail3 != "none") {
            if(!matIDToAmountDic.ContainsKey(ugMatData.Materail3)) {
                matIDToAmountDic.Add(ugMatData.Materail3, 1);
            } else {
                matIDToAmountDic[ugMatData.Materail3]++;
            }
        }
        if(ugMatData.Materail4 != "none") {
            if(!matIDToAmountDic.ContainsKey(ugMatData.Materail4)) {
                matIDToAmountDic.Add(ugMatData.Materail4, 1);
            } else {
                matIDToAmountDic[ugMatData.Materail4]++;
            }
        }

        // Each flag records that its icon already has a color, so SetSpr leaves it alone after
        // that.
        bool spr1Done = false;
        bool spr2Done = false;
        bool spr3Done = false;
        bool spr4Done = false;

        foreach(NorriLix.InventoryItemData tempInvenItemData in player.InventoryMatList) {
            if(matIDToAmountDic.ContainsKey(tempInvenItemData.Id)) {
                // Enough of this id is held, so every icon that shows it turns white.
                if(matIDToAmountDic[tempInvenItemData.Id] <= tempInvenItemData.Amount) {
                    MatIDCheckList.Add(tempInvenItemData.Id);

                    if(tempInvenItemData.Id == ugMatData.Materail1) {
                        spr1Done = SetSpr(mat1Spr, spr1Done, Color.white);
                    }

                    if(tempInvenItemData.Id == ugMatData.Materail2) {
                        spr2Done = SetSpr(mat2Spr, spr2Done, Color.white);
                    }

                    if(tempInvenItemData.Id == ugMatData.Materail3) {
                        spr3Done = SetSpr(mat3Spr, spr3Done, Color.white);
                    }

                    if(tempInvenItemData.Id == ugMatData.Materail4) {
                        spr4Done = SetSpr(mat4Spr, spr4Done, Color.white);
                    }
                } else {
                    // Too few of this id are held, so the available units go to matching icons in
                    // order. Example: Materail1 and Materail2 are both "x" and one is held; mat1
                    // turns white and mat2 turns gray.
                    int heldLeft = tempInvenItemData.Amount;

                    if(tempInvenItemData.Id == ugMatData.Materail1) {
                        if(heldLeft > 0) {
                            spr1Done = SetSpr(mat1Spr, spr1Done, Color.white);
                            heldLeft--;
                        } else {
                            spr1Done = SetSpr(mat1Spr, spr1Done, Color.gray);
                        }
                    }

                    if(tempInvenItemData.Id == ugMatData.Materail2) {
                        if(heldLeft > 0) {
                            spr2Done = SetSpr(mat2Spr, spr2Done, Color.white);
                            heldLeft--;
                        } else {
                            spr2Done = SetSpr(mat2Spr, spr2Done, Color.gray);
                        }

                    }

                    if(tempInvenItemData.Id == ugMatData.Materail3) {
                        if(heldLeft > 0) {
                            spr3Done = SetSpr(mat3Spr, spr3Done, Color.white);
                            heldLeft--;
                        } else {
                            spr3Done = SetSpr(mat3Spr, spr3Done, Color.gray);
                        }
                    }

                    if(tempInvenItemData.Id == ugMatData.Materail4) {
                        if(heldLeft > 0) {
                            spr4Done = SetSpr(mat4Spr, spr4Done, Color.white);
                            heldLeft--;
                        } else {
                            spr4Done = SetSpr(mat4Spr, spr4Done, Color.gray);
                        }
                    }
                }
            }
        }

        // Icons whose material was not found in the inventory turn gray here; icons already
        // colored keep their color.
        spr1Done = SetSpr(mat1Spr, spr1Done, Color.gray);
        spr2Done = SetSpr(mat2Spr, spr2Done, Color.gray);
        spr3Done = SetSpr(mat3Spr, spr3Done, Color.gray);
        spr4Done = SetSpr(mat4Spr, spr4Done, Color.gray);

        Debug.Log("matIDToAmountDic: " + matIDToAmountDic.Count + " MatIDCheckList: " + MatIDCheckList.Count);
        // MatIDCheckList gains one entry for each inventory item that covers its need, so the
        // counts match when every needed id is covered.
        if(matIDToAmountDic.Count == MatIDCheckList.Count && player.Money >= currentUGMatData.Money) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Sets the color only the first time for each icon and reports true either way, so the
    /// caller's flag stays set once a color is applied.
    /// </summary>
    private bool SetSpr(UISprite _spr, bool isSet, Color _color) {
        if(isSet) { return true;}
        _spr.color = _color;
        return true;
    }

    /// <summary>
    /// Upgrade itself does not check costs; it runs only when upgradeBT was enabled, which happens
    /// when CanUpgrade passed for currentUGMatData.
    /// </summary>
    public void Upgrade() {
        LobbyParticle.Instance.ShowRewardParticle(upgradeBT.gameObject);

        player.RemoveMat(currentUGMatData);
        TopUIController.Instance.RemoveMoney(currentUGMatData.Money);

        string detail = "Success! \n You got";

        if(updateType == "atk") {
            detail += " 1 Attack";
            // Raising the count in the cached profile entry is what SetBaseInfo reads right after
            // to redraw the bars.
            nameIdToHeroProfileDataDic[currentNameID].Natk++;
        } else if(updateType == "hp") {
            detail += " 1 HP";
            nameIdToHeroProfileDataDic[currentNameID].Nhp++;
        } else if(updateType == "energy") {
            detail += " 1 Energy";
            nameIdToHeroProfileDataDic[currentNameID].Nenergy++;
        }

        SetBaseInfo(heroInfoList[heroIndex].nameId);

        matRequirePopupPanel.SetActive(false);

        // The profile is saved after the materials, money and stat have all changed.
        NorriLix.Cloud.SaveProfile(null);

        LobbyController.Instance.OpenPopup(detail);
    }

    /// <summary>
    /// A hero just bought shows as owned at once: its level and the plus buttons.
    /// </summary>
    public void AddOwnedHero(string nameId) {
        // An index assignment rather than Add, so this still works if the hero already has an
        // entry.
        nameIdToHeroProfileDataDic[nameId] = player.GetHeroProfileDataByNameID(nameId);
        SetBaseInfo(nameId);
    }

    public void CloseMatRequirePopup() {
        matRequirePopupPanel.SetActive(false);
    }

    public void OpenNotEnoughMoneyPanel() {
        nomoneyPanel.SetActive(true);
    }

    public void CloseNotEnoughMoneyPanel() {
        nomoneyPanel.SetActive(false);
    }

    /// <summary>
    /// Uses the hero last drawn by SetBaseInfo, so the info area must have been filled first.
    /// </summary>
    public void OpenProfile() {
        profilePanel.SetActive(true);
        profileDetailLB.text = nameIdToHeroDataDic[currentNameID].Detail;
        profileSpr.spriteName = currentNameID;
        profileNameLB.text = nameIdToHeroDataDic[currentNameID].Name;

        profileDetailSV.ResetPosition();
    }

    public void CloseProfile() {
        profilePanel.SetActive(false);
    }
}
