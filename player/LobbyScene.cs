// The host's part: what the Lobby scene held (see Scenes.cs). Each controller stands on its own object; what its
// code shows and hides by SetActive or by moving sits in the panels below it, and the rest of its fields get
// blank widgets in the panel they belong to (Fill).
using System.Collections.Generic;
using System.Linq;
using NorriLix;
using UnityEngine;

static partial class Scenes
{
	/// <summary>
	/// Builds the lobby's tree in a fixed order: the lobby controller and its panels first, then
	/// the dialogue, top bar, setting, news, loading and particle objects, and last the hero
	/// roster, boosts, offers, inventory, achievements and shop. Those last sections hang their
	/// buttons on panels made earlier, and Heroes finds "Lobby/mainPanel" by path, so the lobby
	/// section has to stay ahead of them.
	/// </summary>
	static void Lobby()
	{
		GameObject root = UIRoot();
		// Tagged MainCamera so that Camera.main finds it; Commands.OnScreen projects through
		// Camera.main whenever NGUI has no current UI camera, and with no camera at all it counts
		// every object as on screen.
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();

		// The name "Lobby" is the first part of the path that Heroes uses to reach mainPanel.
		LobbyController lobby = Add<LobbyController>(root, "Lobby");
		GameObject main = lobby.mainPanel = Child(lobby.gameObject, "mainPanel");
		lobby.mainBottomPanel = Child(lobby.gameObject, "mainBottomPanel");
		lobby.mainGroup = Child(main, "mainGroup");
		GameObject rank = lobby.topRankGroup = Child(lobby.mainGroup, "topRankGroup");
		lobby.achievementGroup = Child(lobby.mainGroup, "achievementGroup");
		// The three rank tab buttons are kept on the controller; the achievement and rank tab
		// buttons after them are only wired to the lobby, not stored.
		lobby.friendTabBT = Button(rank, "friendTabBT", lobby, "OpenFriendTab");
		lobby.worldTabBT = Button(rank, "worldTabBT", lobby, "OpenWorldTab");
		lobby.alltimeTabBT = Button(rank, "alltimeTabBT", lobby, "OpenAllTimeTab");
		Button(lobby.mainGroup, "achievementTabBT", lobby, "OpenAchievement");
		Button(lobby.mainGroup, "rankTabBT", lobby, "OpenTopRank");
		lobby.friendPanel = Child(rank, "friendPanel");
		// Each rank list is a vertical grid of 30-unit rows placed 300 units above its panel (see
		// List).
		lobby.topFriendGrid = List(lobby.friendPanel, "topFriendGrid", 30);
		lobby.worldPanel = Child(rank, "worldPanel");
		lobby.topWorldGrid = List(lobby.worldPanel, "topWorldGrid", 30);
		lobby.topAllTimePanel = Child(rank, "topAllTimePanel");
		lobby.topAllTimeGrid = List(lobby.topAllTimePanel, "topAllTimeGrid", 30);
		// These panels get false from Child, unlike the main panels. Commands.Tap reaches a button
		// only while it is active in the hierarchy and on screen, so this panel's buttons can be
		// tapped only in the state the controller puts it in.
		lobby.mailboxPanel = Child(lobby.gameObject, "mailboxPanel", false);
		lobby.mailboxGrid = List(lobby.mailboxPanel, "mailboxGrid", 30);
		Button(lobby.mailboxPanel, "acceptAllBT", lobby, "AcceptAllGift");
		// Several panels each get a button named closeBT, each wired to a different method. Tap
		// matches by Type.Method, so the shared name does not clash.
		Button(lobby.mailboxPanel, "closeBT", lobby, "CloseMailBox");
		lobby.powerupPanel = Child(lobby.gameObject, "powerupPanel", false);
		// PowerUps later adds the detail group and one button per boost into this same panel.
		Button(lobby.powerupPanel, "startBT", lobby, "GoToGamePlay");
		Button(lobby.powerupPanel, "closeBT", lobby, "ClosePowerup");
		lobby.popupPanel = Child(lobby.gameObject, "popupPanel", false);
		lobby.popupLB = Add<UILabel>(lobby.popupPanel, "popupLB");
		Button(lobby.popupPanel, "closeBT", lobby, "CloseSuccessPanel");
		// The main menu along the bottom.
		GameObject menu = lobby.mainBottomPanel;
		// Setting and Inventory add their own buttons, settingBT and inventoryBT, to this bottom
		// panel further down, and wire them to their own controllers rather than to the lobby.
		Button(menu, "playBT", lobby, "ShowPowerupPopup");
		Button(menu, "baseBT", lobby, "OpenBase");
		Button(menu, "requiteBT", lobby, "OpenRequite");
		Button(menu, "mailBT", lobby, "OpenMailBox");
		Button(menu, "inviteBT", lobby, "Invite");
		// The row prefabs get their components here, so each row made from them carries
		// UserSocialControl or MailControl. Tap tells rows from one prefab apart by a word in
		// their path or in their fields whose names end in "id" (Commands.Ids).
		lobby.userPF = Prefab("userPF");
		lobby.userPF.AddComponent<UserSocialControl>();
		lobby.mailPF = Prefab("mailPF");
		MailControl mail = lobby.mailPF.AddComponent<MailControl>();
		// The mail row's getButton calls GetItem on the row's own MailControl, not on the lobby.
		mail.getButton = Button(lobby.mailPF, "getButton", mail, "GetItem");
		lobby.topFriendScrollView = Add<UIScrollView>(lobby.friendPanel, "topFriendScrollView");
		lobby.topWorldScrollView = Add<UIScrollView>(lobby.worldPanel, "topWorldScrollView");
		lobby.topAllTimeScrollView = Add<UIScrollView>(lobby.topAllTimePanel, "topAllTimeScrollView");
		lobby.mailboxScrollView = Add<UIScrollView>(lobby.mailboxPanel, "mailboxScrollView");

		LobbyDialogueController dialogue = Add<LobbyDialogueController>(root, "Dialogue");
		// The dialogue panel is the controller's own object, not a child, so its next and skip
		// buttons sit directly under the controller.
		dialogue.dialoguePanel = dialogue.gameObject;
		dialogue.realTextSpeed = 0.03f;
		Button(dialogue.dialoguePanel, "nextBT", dialogue, "Next");
		Button(dialogue.dialoguePanel, "skipBT", dialogue, "Skip");
		dialogue.dialogueList = new List<string>
		{
			"The robot bosses have locked our friends away.", "Pick up to three heroes and fly out to free them.", "Shoot each boss in its weak colour!"
		};

		TopUIController top = Add<TopUIController>(root, "TopUI");
		top.topPanel = top.gameObject;
		// The level-up particle object is a child of the top panel and gets false from Child.
		top.lvUpParticle = Child(top.topPanel, "lvUpParticle", false);
		// The energy controller sits inside the top panel. heartBT is on its own object, while buy
		// and close are inside purchaseEnergyPanel.
		EnergyController energy = Add<EnergyController>(top.topPanel, "Energy");
		energy.purchaseEnergyPanel = Child(energy.gameObject, "purchaseEnergyPanel");
		Button(energy.gameObject, "heartBT", energy, "ShowPurchaseHeart");
		Button(energy.purchaseEnergyPanel, "buyBT", energy, "BuyHeart");
		Button(energy.purchaseEnergyPanel, "closeBT", energy, "ClosePurchaseHeart");

		SettingController setting = Add<SettingController>(root, "Setting");
		setting.settingPanel = Away(setting.gameObject, "settingPanel");
		// Both toggles start on (see Toggle). No button is wired to their handlers, so Tap falls
		// back to sending OnClick to the first on-screen object of the type, e.g.
		// UIToggle.OnClick@soundTG, where soundTG picks the one whose path holds that word.
		setting.soundTG = Toggle(setting.settingPanel, "soundTG", setting, "OnSoundToggleChange");
		setting.lanTG = Toggle(setting.settingPanel, "lanTG", setting, "OnLanToggleChange");
		// The settings button goes on the lobby's bottom panel, but it calls the setting
		// controller.
		Button(menu, "settingBT", setting, "OpenSetting");
		Button(setting.settingPanel, "closeBT", setting, "CloseSetting");
		Fill(setting, setting.settingPanel);

		NewsUIController news = Add<NewsUIController>(root, "News");
		news.newsPanel = Away(news.gameObject, "newsPanel");
		Button(news.newsPanel, "closeBT", news, "HideNewsPanel");
		Fill(news, news.newsPanel);

		Loading(root);
		LobbyParticle particle = Add<LobbyParticle>(root, "LobbyParticle");
		// Expects the root to have a child named Camera. If it has none, FindChild returns null
		// and the GetComponent call on that result throws.
		particle.uiCamera = root.transform.FindChild("Camera").GetComponent<Camera>();
		particle.rewardParticle = Child(particle.gameObject, "rewardParticle");
		Add<ParticleSystem>(particle.rewardParticle, "sparks");

		// Heroes returns the roster. The close button on its base panel calls the lobby's
		// CloseBase, not a roster method.
		Button(Heroes(root).basePanel, "closeBT", lobby, "CloseBase");
		PowerUps(root, lobby.powerupPanel);
		RequiteController offers = Offers(root);
		// All three offer panels get a closeBT that calls lobby.CloseRequite. Tap takes the first
		// one that is active and on screen, or the one whose path holds the word after @.
		foreach (GameObject panel in new[] { offers.requiteStorePanelObj, offers.requiteDetailPanelObj, offers.requiteShowRewardPanelObj })
			Button(panel, "closeBT", lobby, "CloseRequite");
		// The returned inventory controller becomes the target of the bottom panel's inventoryBT.
		Button(menu, "inventoryBT", Inventory(root), "OpenInventory");
		Achievements(root, lobby.achievementGroup);
		PurchaseController shop = Shop(root);
		// The money and jewel buttons on the top panel open the shop built by Shop.
		Button(top.topPanel, "moneyBT", shop, "OpenMoneyInApp");
		Button(top.topPanel, "jewelBT", shop, "OpenJewelInApp");
	}

	/// <summary>The hero roster (one card per hero of HeroConfig), the buy popup and the chosen heroes on show.</summary>
	static BaseController Heroes(GameObject root)
	{
		BaseController roster = Add<BaseController>(root, "Base");
		// The base panel gets false from Child. The profile, material-popup and no-money panels
		// are children of it, so they share its active state in the hierarchy.
		GameObject panel = roster.basePanel = Child(roster.gameObject, "basePanel", false);
		roster.profilePanel = Child(panel, "profilePanel", false);
		roster.matRequirePopupPanel = Child(panel, "matRequirePopupPanel", false);
		roster.nomoneyPanel = Child(panel, "nomoneyPanel", false);
		Button(panel, "profileBT", roster, "OpenProfile");
		Button(roster.profilePanel, "closeBT", roster, "CloseProfile");
		Button(roster.matRequirePopupPanel, "closeBT", roster, "CloseMatRequirePopup");
		Button(roster.nomoneyPanel, "closeBT", roster, "CloseNotEnoughMoneyPanel");
		roster.heroLevelGroup = Child(panel, "heroLevelGroup");
		roster.heroLevelLB = Add<UILabel>(roster.heroLevelGroup, "heroLevelLB");
		roster.nextHeroBT = Button(panel, "nextHeroBT", roster, "NextHero");
		roster.prevHeroBT = Button(panel, "prevHeroBT", roster, "PrevHero");
		// All three plus buttons call OpenMatRequirePopup. To tap a given one, name it, e.g.
		// BaseController.OpenMatRequirePopup@hpPlusBT; otherwise the first active, on-screen one
		// is used.
		roster.atkPlusBT = Button(panel, "atkPlusBT", roster, "OpenMatRequirePopup");
		roster.hpPlusBT = Button(panel, "hpPlusBT", roster, "OpenMatRequirePopup");
		roster.energyPlusBT = Button(panel, "energyPlusBT", roster, "OpenMatRequirePopup");
		GameObject popup = roster.matRequirePopupPanel;
		roster.upgradeBT = Button(popup, "upgradeBT", roster, "Upgrade");
		roster.matRequireGrid = Add<UIGrid>(popup, "matRequireGrid");
		// The four material sprites are children of the grid, so they are laid out as its cells.
		roster.mat1Spr = Add<UISprite>(roster.matRequireGrid.gameObject, "mat1Spr");
		roster.mat2Spr = Add<UISprite>(roster.matRequireGrid.gameObject, "mat2Spr");
		roster.mat3Spr = Add<UISprite>(roster.matRequireGrid.gameObject, "mat3Spr");
		roster.mat4Spr = Add<UISprite>(roster.matRequireGrid.gameObject, "mat4Spr");
		roster.upgradeLB = Add<UILabel>(popup, "upgradeLB");
		GameObject profile = roster.profilePanel;
		roster.profileSpr = Add<UISprite>(profile, "profileSpr");
		roster.profileNameLB = Add<UILabel>(profile, "profileNameLB");
		roster.profileDetailSV = Add<UIScrollView>(profile, "profileDetailSV");
		roster.profileDetailLB = Add<UILabel>(profile, "profileDetailLB");
		// The centring component is added on an object named heroGrid; the hero cards below are
		// added under that object.
		roster.centerOnChild = Add<UICenterOnChild>(panel, "heroGrid");
		roster.baseScrollView = Add<UIScrollView>(panel, "baseScrollView");
		Fill(roster, panel);

		// The cards lie a screen apart; the centred one is on screen.
		HeroConfig heroes = Local.GetConfig(typeof(HeroConfig)) as HeroConfig;
		// Distinct gives one card per NameId even if HeroDataList lists a hero more than once. If
		// GetConfig returns something other than a HeroConfig, the as cast gives null and this
		// line throws.
		foreach (string nameId in heroes.HeroDataList.Select(h => h.NameId).Distinct())
		{
			BaseHeroInfoScript card = Add<BaseHeroInfoScript>(roster.centerOnChild.gameObject, nameId);
			// Count is read before this card is added at the end of the loop, so card k sits k
			// screen widths to the right. With Screen.width 1280 the third card is at x 2560, and
			// only the card near the viewport passes OnScreen.
			card.transform.localPosition = Vector3.right * Screen.width * roster.heroInfoList.Count;
			card.nameId = nameId;
			card.centerScript = card.gameObject.AddComponent<CenterScript>();
			// Each card's select and buy buttons call that card's own component. The card object
			// is named by its nameId, and the field nameId ends in "id", so
			// BaseHeroInfoScript.BuyHero@word matches either by path or through Commands.Ids.
			card.selectBT = Button(card.gameObject, "selectBT", card, "SelectUnSelectHero");
			card.selectLB = Add<UILabel>(card.selectBT.gameObject, "selectLB");
			card.buyBT = Button(card.gameObject, "buyBT", card, "BuyHero");
			card.buyLB = Add<UILabel>(card.buyBT.gameObject, "buyLB");
			card.selectNumberGroup = Child(card.gameObject, "selectNumberGroup", false);
			card.selectNumberLB = Add<UILabel>(card.selectNumberGroup, "selectNumberLB");
			card.showHero = ShowHero(card.gameObject, "showHero");
			roster.heroInfoList.Add(card);
		}

		BaseBuyHeroPopup buy = Add<BaseBuyHeroPopup>(root, "BuyHero");
		// The buy popup is a separate controller under the root, with its own buy and close
		// buttons.
		buy.baseHeroPanel = Away(buy.gameObject, "baseHeroPanel");
		buy.buyBT = Button(buy.baseHeroPanel, "buyBT", buy, "Buy");
		Button(buy.baseHeroPanel, "closeBT", buy, "ClosePopup");
		Fill(buy, buy.baseHeroPanel);

		// The chosen heroes come in from the left, stop at the base and leave to the right.
		ShowSelectedHero selected = Add<ShowSelectedHero>(root.transform.FindChild("Lobby/mainPanel").gameObject, "SelectedHero");
		selected.startPosObj = Child(selected.gameObject, "startPos");
		// The start point is 1000 units left, the point before the base 150 left and the end 1000
		// right. basePos keeps whatever position Child gives it.
		selected.startPosObj.transform.localPosition = Vector3.left * 1000;
		selected.beforeBasePosObj = Child(selected.gameObject, "beforeBasePos");
		selected.beforeBasePosObj.transform.localPosition = Vector3.left * 150;
		selected.basePosObj = Child(selected.gameObject, "basePos");
		selected.endPosObj = Child(selected.gameObject, "endPos");
		selected.endPosObj.transform.localPosition = Vector3.right * 1000;
		selected.hero1 = Child(selected.gameObject, "hero1");
		selected.hero1Co = ShowHero(selected.hero1, "show");
		selected.hero1Spr = Add<UISprite>(selected.hero1, "spr");
		selected.hero2 = Child(selected.gameObject, "hero2");
		selected.hero2Co = ShowHero(selected.hero2, "show");
		selected.hero2Spr = Add<UISprite>(selected.hero2, "spr");
		selected.nextHeroBT = Button(selected.gameObject, "nextHeroBT", selected, "NextHero");
		selected.prevHeroBT = Button(selected.gameObject, "prevHeroBT", selected, "PrevHero");
		return roster;
	}

	/// <summary>The boost popup: one button per BoostupConfig id, and the detail with its buy, upgrade and invite.</summary>
	static void PowerUps(GameObject root, GameObject popup)
	{
		PowerUpController power = Add<PowerUpController>(root, "PowerUp");
		GameObject detail = power.detailGroup = Child(popup, "detailGroup");
		// Both the upgrade and buy buttons call Buy. Tapping PowerUpController.Buy hits the first
		// one shown unless @upgradeBT or @buyBT names it.
		power.upgradeBT = Button(detail, "upgradeBT", power, "Buy");
		power.buyBT = Button(detail, "buyBT", power, "Buy");
		power.inviteBT = Button(detail, "inviteBT", power, "Invite");
		Fill(power, detail);
		// As with HeroConfig, a missing config makes the cast null, and the loop then throws.
		BoostupConfig boosts = Local.GetConfig(typeof(BoostupConfig)) as BoostupConfig;
		foreach (BoostupData boost in boosts.BoostupDataList)
		{
			// Each boost button's object is named by its Id and also stores that Id in its id
			// field, so PowerUpBTInfo.ClickButton@Id matches by path or by Ids. The buttons follow
			// the order of BoostupDataList.
			PowerUpBTInfo info = Add<PowerUpBTInfo>(popup, boost.Id);
			info.id = boost.Id;
			info.bt = Button(info.gameObject, "bt", info, "ClickButton");
			power.powerupBTList.Add(info);
		}
	}

	/// <summary>The sponsor offers: 8 slots, the detail, the 9-tile reward board and the list of what was paid.</summary>
	static RequiteController Offers(GameObject root)
	{
		RequiteController offers = Add<RequiteController>(root, "Requite");
		offers.requiteNotiSpr = Add<UISprite>(offers.gameObject, "requiteNotiSpr");
		GameObject store = offers.requiteStorePanelObj = Child(offers.gameObject, "requiteStorePanel", false);
		// The number of slots is maxPerPage, whatever the controller holds for it when this runs.
		for (int i = 0; i < offers.maxPerPage; i++)
		{
			RequiteInfoScript slot = Add<RequiteInfoScript>(store, "slot" + i);
			// Four columns 300 apart and rows 300 apart, with integer division choosing the row:
			// slot 0 sits at (-450, 150), slot 3 at (450, 150) and slot 5 at (-150, -150).
			slot.transform.localPosition = new Vector3(i % 4 * 300 - 450, 150 - i / 4 * 300, 0);
			slot.bt = Button(slot.gameObject, "bt", slot, "ClickRequite");
			offers.requiteInfoList.Add(slot);
		}
		GameObject detail = offers.requiteDetailPanelObj = Child(offers.gameObject, "requiteDetailPanel", false);
		offers.welcomeBT = Button(detail, "welcomeBT", offers, "OpenURL");
		offers.detailStartBT = Button(detail, "detailStartBT", offers, "OpenRewardPanel");
		offers.bannerTexture = Add<UITexture>(detail, "bannerTexture");
		GameObject board = offers.requiteRewardPanelObj = Child(offers.gameObject, "requiteRewardPanel", false);
		for (int i = 0; i < 9; i++)
		{
			RequiteRewardInfoScript tile = Add<RequiteRewardInfoScript>(board, "tile" + i);
			// Always 9 tiles in a 3 by 3 square around the centre: tile 0 at (-200, 200), tile 4
			// at (0, 0) and tile 8 at (200, -200).
			tile.transform.localPosition = new Vector3(i % 3 * 200 - 200, 200 - i / 3 * 200, 0);
			tile.normalBoardSprName = "board";
			tile.highligthBoardSprName = "board_highlight";
			offers.requiteRewardInfoList.Add(tile);
		}
		GameObject paid = offers.requiteShowRewardPanelObj = Child(offers.gameObject, "requiteShowRewardPanel", false);
		offers.requiteShowRewardGrid = List(paid, "requiteShowRewardGrid", 60);
		offers.requiteShowRewardIconTexture = Add<UITexture>(paid, "requiteShowRewardIconTexture");
		offers.showRewardPF = Prefab("showRewardPF");
		// The row script's panel field holds the UIPanel added to the same prefab.
		offers.showRewardPF.AddComponent<RequiteShowRewardInfoScript>().panel = offers.showRewardPF.AddComponent<UIPanel>();
		Fill(offers, store);
		return offers;
	}

	/// <summary>The materials held, and the sale popup.</summary>
	static InventoryController Inventory(GameObject root)
	{
		InventoryController inventory = Add<InventoryController>(root, "Inventory");
		GameObject panel = inventory.inventoryPanel = Child(inventory.gameObject, "inventoryPanel", false);
		// The material rows use 60-unit rows, twice the height of the lobby lists.
		inventory.grid = List(panel, "grid", 60);
		inventory.saleBT = Button(panel, "saleBT", inventory, "OpenSalePopup");
		GameObject sale = inventory.salePopupPanel = Child(panel, "salePopupPanel", false);
		inventory.saleNextBT = Button(sale, "saleNextBT", inventory, "SaleNextAmount");
		inventory.salePrevBT = Button(sale, "salePrevBT", inventory, "SalePrevAmount");
		Button(sale, "sellBT", inventory, "Sale");
		Button(sale, "closeBT", inventory, "CloseSalePopup");
		Button(panel, "closeBT", inventory, "CloseInventory");
		inventory.matSpr = Add<UISprite>(sale, "matSpr");
		inventory.saleAmountLB = Add<UILabel>(sale, "saleAmountLB");
		inventory.saleCostLB = Add<UILabel>(sale, "saleCostLB");
		inventory.inventoryPF = Prefab("inventoryPF");
		InventoryInfoScript card = inventory.inventoryPF.AddComponent<InventoryInfoScript>();
		// The prefab's bt button calls the row's own InventoryInfoScript, so each row made from it
		// selects itself.
		card.bt = Button(inventory.inventoryPF, "bt", card, "SelectInventory");
		Fill(inventory, panel);
		return inventory;
	}

	/// <summary>The achievement list (in the lobby's achievement group) and its reward panel.</summary>
	static void Achievements(GameObject root, GameObject group)
	{
		UIAchievementController achievements = Add<UIAchievementController>(root, "Achievement");
		// The achievement controller does not own its list's panel: it builds its grid and scroll
		// view inside the lobby's achievement group passed in.
		achievements.achievementGroup = group;
		achievements.achGrid = List(group, "achGrid", 60);
		achievements.achScrollView = Add<UIScrollView>(group, "achScrollView");
		achievements.rewardPanel = Child(achievements.gameObject, "rewardPanel", false);
		achievements.rewardLB = Add<UILabel>(achievements.rewardPanel, "rewardLB");
		Button(achievements.rewardPanel, "closeBT", achievements, "CloseReward");
		achievements.achievementPF = Prefab("achievementPF");
		AchievementInfoScript row = achievements.achievementPF.AddComponent<AchievementInfoScript>();
		row.claimBT = Button(achievements.achievementPF, "claimBT", row, "Claim");
	}

	/// <summary>The in-app shop: IAPConfig's items in a money grid and a jewel grid, pages of 3.</summary>
	static PurchaseController Shop(GameObject root)
	{
		PurchaseController shop = Add<PurchaseController>(root, "Purchase");
		GameObject panel = shop.purchasePanel = Child(shop.gameObject, "purchasePanel");
		shop.purchaseMoneyGrid = Add<UIGrid>(panel, "purchaseMoneyGrid");
		// Each grid gets a UICenterOnChild on its own object.
		shop.moneyCenterOnChild = shop.purchaseMoneyGrid.gameObject.AddComponent<UICenterOnChild>();
		shop.purchaseJewelGrid = Add<UIGrid>(panel, "purchaseJewelGrid");
		shop.jewelCenterOnChild = shop.purchaseJewelGrid.gameObject.AddComponent<UICenterOnChild>();
		// A chained assignment sets the same 400-unit cell width on both grids.
		shop.purchaseMoneyGrid.cellWidth = shop.purchaseJewelGrid.cellWidth = 400;
		shop.nextPageBT = Button(panel, "nextPageBT", shop, "NextPage");
		shop.prevPageBT = Button(panel, "prevPageBT", shop, "PrevPage");
		Button(panel, "closeBT", shop, "CloseInApp");
		shop.purchasePF = Prefab("purchasePF");
		IAPInfoScript item = shop.purchasePF.AddComponent<IAPInfoScript>();
		// Each shop item also carries a CenterScript, next to the one set on its IAPInfoScript.
		item.center = shop.purchasePF.AddComponent<CenterScript>();
		Button(shop.purchasePF, "buyBT", item, "Buy");
		Fill(shop, panel);
		return shop;
	}

	/// <summary>The loading overlay that LoadingScript moves on and off the screen.</summary>
	static LoadingScript Loading(GameObject root)
	{
		return Add<LoadingScript>(root, "Loading");
	}

	/// <summary>A grid that lays its rows out downwards from near the top of the screen.</summary>
	static UIGrid List(GameObject parent, string name, float rowHeight)
	{
		UIGrid grid = Add<UIGrid>(parent, name);
		// A vertical grid with the given cell height. Its object is moved 300 units up from the
		// parent's centre, so the first row starts near the top.
		grid.vertical = true;
		grid.cellHeight = rowHeight;
		grid.transform.localPosition = Vector3.up * 300;
		return grid;
	}

	/// <summary>A toggle that starts on and tells its handler of each change.</summary>
	static UIToggle Toggle(GameObject parent, string name, MonoBehaviour target, string method)
	{
		UIToggle toggle = Add<UIToggle>(parent, name);
		// The value is set before the delegate is added, so the handler is not yet wired when the
		// start value is set.
		toggle.value = true;
		toggle.onChange.Add(new EventDelegate(target, method));
		return toggle;
	}
}
