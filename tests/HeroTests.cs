/*
 * Drives the lobby through Game.Run command strings, and every test waits 9 seconds before its
 * first tap. Commands are waits, taps on Class.Method, an argument after a space, and an id after
 * @. Each test seeds the data folder through Seed and starts a new Game, which resets all statics
 * and boots at Init. It then asserts on the controller singletons' labels, bars and buttons. It
 * also checks Game.Player and the PlayerProfile.xml written to disk.
 */
using System.IO;
using System.Linq;
using NorriLix;
using UnityEngine;
using Xunit;

/// <summary>The lobby's heroes and boosts: the roster, buying, choosing, upgrading, the heroes on show, the boost shop.</summary>
public class HeroTests
{
	/// <summary>
	/// Single throws when no card or more than one card has that nameId, so a roster with a missing
	/// or doubled hero fails here.
	/// </summary>
	static BaseHeroInfoScript Card(string nameId)
	{
		return BaseController.Instance.heroInfoList.Single(c => c.nameId == nameId);
	}

	/// <summary>
	/// Reads the file on disk, so asserts on it check what was saved, not the profile in memory.
	/// </summary>
	static string SavedProfile(Game game)
	{
		return File.ReadAllText(Path.Combine(game.Data, "PlayerProfile.xml"));
	}

	[Fact]
	public void TheRosterShowsEachHerosNameLevelSkillStatBarsAndTheStepsLeft()
	{
		using Game game = new Game(data => Seed.Profile(data, "InventoryHeroList", Seed.Hero("noon", natk: 1, nenergy: 1)));
		game.Run("wait 9", "tap LobbyController.OpenBase");
		BaseController roster = BaseController.Instance;

		// pajoy, not owned: its level 1 row times its base stats, no level, no upgrades.
		Assert.Equal("Pajoy", roster.heroNameLB.text);
		Assert.Equal("Shield: blocks the next 3 hits.", roster.heroSkillDescLB.text);
		Assert.False(roster.heroLevelGroup.activeSelf);
		// Bar values are rounded to 3 places before comparing, since they come from float
		// products.
		Assert.Equal(new[] { 0.2f, 0.24f, 0.48f }, new[] { roster.atkPB.value, roster.hpPB.value, roster.energyPB.value }.Select(v => (float)System.Math.Round(v, 3)));
		// An unowned hero has no steps to buy, so all three plus buttons are off.
		Assert.False(roster.atkPlusBT.isEnabled || roster.hpPlusBT.isEnabled || roster.energyPlusBT.isEnabled);
		Assert.False(roster.prevHeroBT.gameObject.activeSelf);

		// noon, owned with one attack step bought: (2 + 1) x 2 / 20; only hp has a step left.
		game.Run("tap BaseController.NextHero");
		Assert.Equal("Noon", roster.heroNameLB.text);
		Assert.Equal("Level: 1", roster.heroLevelLB.text);
		Assert.Equal(new[] { 0.3f, 0.18f, 0.44f }, new[] { roster.atkPB.value, roster.hpPB.value, roster.energyPB.value }.Select(v => (float)System.Math.Round(v, 3)));
		// Seed.Hero caps each step at 1: attack and energy have their one step bought, hp has 0 of
		// 1, so only hp's button is on.
		Assert.Equal(new[] { false, true, false }, new[] { roster.atkPlusBT.isEnabled, roster.hpPlusBT.isEnabled, roster.energyPlusBT.isEnabled });
		// The show command's output names the label by its path under the panel together with its
		// text.
		Assert.Contains("basePanel/heroNameLB: Noon", game.Run("show"));

		// The last card shows that hero; next hides at the end.
		game.Run("tap BaseController.NextHero", "tap BaseController.NextHero", "tap BaseController.NextHero");
		Assert.Equal("Bear", roster.heroNameLB.text);
		Assert.False(roster.nextHeroBT.gameObject.activeSelf);
		game.Run("tap BaseController.PrevHero", "tap BaseController.OpenProfile");
		Assert.Equal("Nak", roster.profileNameLB.text);
		Assert.Equal("A sharpshooter who fires three bullets at once.", roster.profileDetailLB.text);
		game.Run("tap BaseController.CloseProfile", "tap LobbyController.CloseBase");
		Assert.False(roster.basePanel.activeSelf || roster.profilePanel.activeSelf);
		Assert.True(LobbyController.Instance.mainPanel.activeSelf);
	}

	[Fact]
	public void BuyingAHeroTakesTheJewelsAddsItAtLevelOneAndSaves()
	{
		using Game game = new Game(data => Seed.Profile(data, "Jewel", 40));
		game.Run("wait 9", "tap LobbyController.OpenBase", "tap BaseHeroInfoScript.BuyHero");
		BaseBuyHeroPopup popup = BaseBuyHeroPopup.Instance;
		// This test reads whether the popup is open from its panel's position: at the origin while
		// open, elsewhere after Buy.
		Assert.Equal(Vector3.zero, popup.baseHeroPanel.transform.localPosition);
		Assert.Equal("30", popup.coseLB.text);

		game.Run("tap BaseBuyHeroPopup.Buy");
		// 40 jewels minus the cost of 30 leaves 10.
		Assert.Equal("10", TopUIController.Instance.jewelLB.text);
		Assert.Contains("<HeroProfileData ID=\"pajoy_1\" NameID=\"pajoy\">", SavedProfile(game));
		Assert.True(Card("pajoy").selectBT.gameObject.activeSelf && !Card("pajoy").buyBT.gameObject.activeSelf);
		Assert.Equal(2, AchievementController.Instance.ObjectToAchievementDataDic["HaveCharacter"].Amount);
		Assert.NotEqual(Vector3.zero, popup.baseHeroPanel.transform.localPosition);
		// The bought hero shows as owned at once, and its achievement can be claimed.
		BaseController roster = BaseController.Instance;
		Assert.Equal("Level: 1", roster.heroLevelLB.text);
		Assert.True(roster.heroLevelGroup.activeSelf && roster.atkPlusBT.isEnabled);
		game.Run("tap LobbyController.CloseBase", "tap LobbyController.OpenAchievement", "tap AchievementInfoScript.Claim@A01");
		Assert.Equal(200, Game.Player.Money);
		game.Run("tap LobbyController.OpenBase");

		// heartrocker, two cards on, costs 50: the popup's button is off.
		game.Run("tap BaseController.NextHero", "tap BaseController.NextHero", "tap BaseHeroInfoScript.BuyHero");
		Assert.Equal("50", popup.coseLB.text);
		// 50 is more than the 10 jewels left, so the tap is refused and the jewels stay at 10.
		Assert.Contains("disabled", game.Run("tap BaseBuyHeroPopup.Buy"));
		Assert.Equal(10, Game.Player.Jewel);
	}

	[Fact]
	public void UpToThreeHeroesAreChosenAFourthDropsTheOldestAndTheLastOneStays()
	{
		using Game game = new Game(data => Seed.Profile(data, "InventoryHeroList", Seed.Hero("noon") + Seed.Hero("pajoy") + Seed.Hero("nak") + Seed.Hero("bear")));
		game.Run("wait 9", "tap LobbyController.OpenBase");

		// The cards in order: pajoy, noon, heartrocker, nak, bear; the one in the middle of the screen is tapped.
		string select = "tap BaseHeroInfoScript.SelectUnSelectHero", next = "tap BaseController.NextHero", prev = "tap BaseController.PrevHero";
		// Only pajoy and nak are tapped here, so noon at the head of the list comes from the
		// shipped profile's selection.
		game.Run(select, next, next, next, select);
		Assert.Equal(new[] { "noon", "pajoy", "nak" }, Game.Player.SelectedHeroList);
		Assert.Equal("3", Card("nak").selectNumberLB.text);

		// Choosing bear as a fourth hero drops noon, the oldest, and the numbers shift to 1, 2, 3.
		game.Run(next, select);
		Assert.Equal(new[] { "pajoy", "nak", "bear" }, Game.Player.SelectedHeroList);
		Assert.False(Card("noon").selectNumberGroup.activeSelf);
		Assert.Equal(new[] { "1", "2", "3" }, new[] { "pajoy", "nak", "bear" }.Select(h => Card(h).selectNumberLB.text));

		// Trace: four taps of prev go from bear to pajoy, which is unselected, leaving nak and
		// bear. Three taps of next reach nak, which is unselected, leaving bear. One more next
		// reaches bear, whose tap is ignored because it is the last chosen hero.
		game.Run(prev, prev, prev, prev, select, next, next, next, select, next, select);
		Assert.Equal(new[] { "bear" }, Game.Player.SelectedHeroList);
		Assert.Equal("1", Card("bear").selectNumberLB.text);
	}

	[Fact]
	public void UpgradingAStepTakesTheRecipesMaterialsAndMoneyThenSaves()
	{
		using Game game = new Game(data => Seed.Profile(data, "Money", 150, "InventoryHeroList", Seed.Hero("noon"), "InventoryMatList", Seed.Items(("bolt", 2), ("gear", 1))));
		game.Run("wait 9", "tap LobbyController.OpenBase", "tap BaseController.NextHero", "tap BaseController.OpenMatRequirePopup atk");
		BaseController roster = BaseController.Instance;
		// The atk recipe for noon's level 1 is bolt, bolt, gear with a cost of 100, so the fourth
		// slot is hidden.
		Assert.Equal(new[] { "bolt", "bolt", "gear" }, new[] { roster.mat1Spr, roster.mat2Spr, roster.mat3Spr }.Select(s => s.spriteName));
		Assert.False(roster.mat4Spr.gameObject.activeSelf);
		Assert.Equal("100", roster.upgradeLB.text);

		game.Run("tap BaseController.Upgrade");
		Assert.Equal("Success! \n You got 1 Attack", LobbyController.Instance.popupLB.text);
		// 150 minus the cost of 100 leaves 50.
		Assert.Equal(50, Game.Player.Money);
		// Two bolts and one gear are all used, so every material count drops to 0.
		Assert.All(Game.Player.InventoryMatList, m => Assert.Equal(0, m.Amount));
		Assert.Contains("<Natk>1</Natk>", SavedProfile(game));
		// The one attack step under the cap is now bought, so the plus button goes off and the
		// popup closes.
		Assert.False(roster.atkPlusBT.isEnabled || roster.matRequirePopupPanel.activeSelf);
	}

	/// <summary>
	/// Each case misses one need: one bolt against a recipe of two, or two bolts with 99 money
	/// against a cost of 100.
	/// </summary>
	[Theory]
	[InlineData(1, 150)]
	[InlineData(2, 99)]
	public void TheUpgradeButtonNeedsEveryMaterialCountedWithItsDuplicatesAndTheMoney(int bolts, int money)
	{
		using Game game = new Game(data => Seed.Profile(data, "Money", money, "InventoryHeroList", Seed.Hero("noon"), "InventoryMatList", Seed.Items(("bolt", bolts), ("gear", 1))));
		game.Run("wait 9", "tap LobbyController.OpenBase", "tap BaseController.NextHero", "tap BaseController.OpenMatRequirePopup atk");
		BaseController roster = BaseController.Instance;

		Assert.False(roster.upgradeBT.isEnabled);
		// The second bolt slot is counted against the same stock as the first, so with one bolt it
		// shows gray while the first slot stays white.
		Assert.Equal(bolts == 2 ? Color.white : Color.gray, roster.mat2Spr.color);
		Assert.Equal(Color.white, roster.mat1Spr.color);
	}

	[Fact]
	public void TheChosenHeroesTakeTurnsOnTheMainScreen()
	{
		using Game game = new Game(data => Seed.Profile(data, "SelectedHeroList", "<NameID>noon</NameID><NameID>pajoy</NameID>", "InventoryHeroList", Seed.Hero("noon") + Seed.Hero("pajoy")));
		game.Run("wait 9");
		ShowSelectedHero show = ShowSelectedHero.Instance;
		Assert.Equal("noon", show.heroNameLB.text);
		Assert.True(show.nextHeroBT.isEnabled && show.prevHeroBT.isEnabled);

		// With no tap, the main screen moves on from noon to pajoy within 16 seconds.
		game.Run("wait 16");
		Assert.Equal("pajoy", show.heroNameLB.text);
		// Each tap is followed by a second of waiting, and the name is read after that, not at the
		// tap itself.
		game.Run("tap ShowSelectedHero.NextHero", "wait 1");
		Assert.Equal("noon", show.heroNameLB.text);
		game.Run("tap ShowSelectedHero.PrevHero", "wait 1");
		Assert.Equal("pajoy", show.heroNameLB.text);
	}

	[Fact]
	public void WithOneChosenHeroBothArrowsAreOff()
	{
		using Game game = new Game();
		game.Run("wait 9");

		// A new player has a single chosen hero, so there is nothing to step to.
		Assert.False(ShowSelectedHero.Instance.nextHeroBT.isEnabled || ShowSelectedHero.Instance.prevHeroBT.isEnabled);
	}

	[Fact]
	public void BoostsUpgradeWithMoneyUpToThePlayersLevelAndConsumablesAreBoughtOnceUnlocked()
	{
		using Game game = new Game(data =>
		{
			Seed.Account(data, 3);
			// Exp 100 ends level 1's band, so the player is level 2 and may hold up to 2 of a
			// boost.
			Seed.Profile(data, "Money", 1000, "Exp", 100);
		});
		game.Run("wait 9", "tap LobbyController.ShowPowerupPopup", "tap PowerUpBTInfo.ClickButton@ecu");
		PowerUpController power = PowerUpController.Instance;
		Assert.Equal("Hero exp +0% after every run.", power.detailLB.text);
		// ecu is upgraded with money, so neither the buy nor the invite button shows for it.
		Assert.False(power.buyBT.gameObject.activeSelf || power.inviteBT.gameObject.activeSelf);

		// A new player holds no boost: the first upgrade costs the base cost, the next cost x held; player level 2 (exp 100 ends
		// level 1's band) is the cap.
		Assert.Equal("100", power.upgradeCostLB.text);
		game.Run("tap PowerUpController.Buy");
		Assert.Equal(900, Game.Player.Money);
		// After one is held, the next cost is the base of 100 times the 1 held, still 100.
		Assert.Equal("100", power.upgradeCostLB.text);
		game.Run("tap PowerUpController.Buy");
		Assert.Equal(800, Game.Player.Money);
		Assert.Equal(2, Game.Player.GetBoostItemByID("ecu").Amount);
		Assert.Equal("2", power.powerupBTList.Single(b => b.id == "ecu").amountLB.text);
		// Two held equals the level-2 cap, so the upgrade button hides.
		Assert.False(power.upgradeBT.gameObject.activeSelf);

		game.Run("tap PowerUpBTInfo.ClickButton@shield");
		Assert.True(power.inviteBT.gameObject.activeSelf && !power.buyBT.gameObject.activeSelf);
		// With three friends on the account, one Invite reaches the three invites that unlock
		// shield; the short wait lets the answer arrive.
		game.Run("tap PowerUpController.Invite", "wait 0.1");
		Assert.True(power.buyBT.gameObject.activeSelf && power.buyBT.isEnabled);
		// Unlocking grants 30 days, and the countdown drops by one second for each second waited.
		Assert.Equal("30days 00:00:00", power.timeoutLB.text);
		game.Run("wait 1");
		Assert.Equal("29days 23:59:59", power.timeoutLB.text);
		game.Run("tap PowerUpController.Buy");
		// 800 minus 600 shows that shield costs 200.
		Assert.Equal(600, Game.Player.Money);
		Assert.Equal(1, Game.Player.GetBoostItemByID("shield").Amount);
		Assert.Contains("<InventoryItemData ID=\"shield\">", SavedProfile(game));
		game.Run("tap LobbyController.ClosePowerup");
		Assert.False(LobbyController.Instance.powerupPanel.activeSelf);
	}

	[Fact]
	public void AConsumableUnlocksAtThreeInvitesAndLocksAgainAtExpiry()
	{
		using Game game = new Game(data => Seed.Account(data, 2));
		game.Run("wait 9", "tap LobbyController.ShowPowerupPopup");
		PowerUpController power = PowerUpController.Instance;
		game.Run("tap PowerUpBTInfo.ClickButton@fuel");

		game.Run("tap PowerUpController.Invite", "wait 0.1");
		// With two friends, the first Invite records a count of 2, below the three needed, so the
		// invite button stays.
		Assert.Equal(2, Game.Player.BUFuelCount);
		Assert.True(power.inviteBT.gameObject.activeSelf);
		game.Run("tap PowerUpController.Invite", "wait 0.1");
		// The second Invite reaches three, and the same field now holds an expiry 30 days ahead in
		// ticks, checked to within one second.
		Assert.Equal(CloudControl.Instance.DateTime.AddDays(30).Ticks, Game.Player.BUFuelCount, (double)System.TimeSpan.TicksPerSecond);
		Assert.True(power.buyBT.gameObject.activeSelf);

		// The expiry is moved to 2 seconds ahead, so waiting 3 seconds passes it.
		Game.Player.BUFuelCount = CloudControl.Instance.DateTime.AddSeconds(2).Ticks;
		// The taps switch to shield and back to fuel before the wait, so fuel's buttons are shown
		// again from its state.
		game.Run("tap PowerUpBTInfo.ClickButton@shield", "tap PowerUpBTInfo.ClickButton@fuel", "wait 3");
		// At expiry the field goes back to 0, locking fuel again, so invite shows and buy hides.
		Assert.Equal(0, Game.Player.BUFuelCount);
		Assert.True(power.inviteBT.gameObject.activeSelf && !power.buyBT.gameObject.activeSelf);
	}
}
