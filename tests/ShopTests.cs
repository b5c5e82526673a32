/*
 * Checks the lobby's material sale, sponsor offers, achievements and in-app purchases. Each test
 * taps through the lobby and reads controller state, the saved profile XML and rows in the Parse
 * store. Data is seeded through the Game constructor before the lobby loads, so the lobby reads
 * the seeded profile, achievement file and server rows. Offer seeds one sponsor row with its art,
 * and Held sums a material across inventory entries.
 */
using System;
using System.IO;
using System.Linq;
using NorriLix;
using Parse;
using UnityEngine;
using Xunit;

/// <summary>The lobby's inventory, sponsor offers, achievements and in-app shop.</summary>
public class ShopTests
{
	/// <summary>One Requite row current on the server's date, with its art in the data folder.</summary>
	static void Offer(string data)
	{
		// Builds a Parse Date object in UTC, offset by the given days. Start at -1 and End at +3
		// put the current time inside the offer's window.
		string day(int days) => "{\"__type\":\"Date\",\"iso\":\"" + DateTime.UtcNow.AddDays(days).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'") + "\"}";
		// Parse File object whose url names the art file written next; Image, Banner and Icon all
		// share it.
		string file = "{\"__type\":\"File\",\"name\":\"art.png\",\"url\":\"art.png\"}";
		// Empty content: only the art's name matters, and the tests check it as the texture name
		// "art".
		File.WriteAllText(Path.Combine(data, "art.png"), string.Empty);
		Seed.Server(data, "{\"Requite\":[{\"quiteId\":\"spon\",\"url\":\"http://offer.invalid/\",\"Start\":" + day(-1) + ",\"End\":" + day(3)
			+ ",\"Image\":" + file + ",\"Banner\":" + file + ",\"Icon\":" + file + "}]}");
	}

	static int Held(string id)
	{
		// Sums every entry with the id, so split stacks add up; an id with no entry gives 0.
		return Game.Player.InventoryMatList.Where(m => m.Id == id).Sum(m => m.Amount);
	}

	[Fact]
	public void SellingMaterialsPaysTheirCostPerUnitWithinTheHeldAmount()
	{
		using Game game = new Game(data => Seed.Profile(data, "InventoryMatList", Seed.Items(("bolt", 3), ("chip", 1))));
		// The "@bolt" suffix taps the bolt's card.
		game.Run("wait 9", "tap InventoryController.OpenInventory", "tap InventoryInfoScript.SelectInventory@bolt", "tap InventoryController.OpenSalePopup");
		InventoryController inventory = InventoryController.Instance;
		Assert.Equal(2, inventory.grid.gameObject.GetComponentsInChildren<InventoryInfoScript>().Length);
		Assert.Equal("bolt", inventory.matSpr.spriteName);
		// The sale opens at one unit, so the previous-amount button is hidden.
		Assert.False(inventory.salePrevBT.gameObject.activeSelf);

		// Two steps reach 3, the held amount, at a cost of 30, so 10 each; the next-amount button
		// hides at that cap.
		game.Run("tap InventoryController.SaleNextAmount", "tap InventoryController.SaleNextAmount");
		Assert.Equal("30", inventory.saleCostLB.text);
		Assert.False(inventory.saleNextBT.gameObject.activeSelf);
		// Back to 2 units and sold: money 20 and one bolt left.
		game.Run("tap InventoryController.SalePrevAmount", "tap InventoryController.Sale");
		Assert.Equal("20", TopUIController.Instance.moneyLB.text);
		Assert.Equal(1, Held("bolt"));
		Assert.Equal("x1", inventory.grid.gameObject.GetComponentsInChildren<InventoryInfoScript>()[0].amountLB.text);

		// The sale reopens at one unit and sells the last bolt for 10. The card is removed, only
		// chip remains, and the money is saved.
		game.Run("tap InventoryController.OpenSalePopup", "tap InventoryController.Sale", "wait 0.1");
		Assert.Equal(30, Game.Player.Money);
		Assert.Equal("chip", Assert.Single(inventory.grid.gameObject.GetComponentsInChildren<InventoryInfoScript>()).matData.Id);
		Assert.Contains("<Money>30</Money>", File.ReadAllText(Path.Combine(game.Data, "PlayerProfile.xml")));
		// The sold-out card is no longer chosen: no sale opens on it.
		Assert.Contains("disabled", game.Run("tap InventoryController.OpenSalePopup"));
		Assert.Equal(0, Held("bolt"));
		game.Run("tap InventoryController.CloseInventory");
		Assert.False(inventory.inventoryPanel.activeSelf);
	}

	[Fact]
	public void AnOfferFillsASlotCountsTheClickAndItsLinkGivesThreeJewelsOnce()
	{
		using Game game = new Game(Offer);
		game.Run("wait 9", "tap LobbyController.OpenRequite");
		RequiteController offers = RequiteController.Instance;
		// Only the first slot is filled and enabled, and the notification sprite shows.
		Assert.True(offers.requiteInfoList[0].bt.isEnabled && offers.requiteNotiSpr.gameObject.activeSelf);
		Assert.Equal("art", offers.requiteInfoList[0].requiteTexture.mainTexture.name);
		Assert.All(offers.requiteInfoList.Skip(1), slot => Assert.False(slot.bt.isEnabled));

		game.Run("tap RequiteInfoScript.ClickRequite@spon");
		// A click raises the row's count on the server to 1.
		Assert.Equal(1, ParseObject.GetQuery("Requite").FirstAsync().Result.Get<int>("count"));
		Assert.True(offers.requiteDetailPanelObj.activeSelf && offers.welcomeBT.gameObject.activeSelf);
		// Two link taps pay 3 jewels in total: only the first pays.
		string log = game.Run("tap RequiteController.OpenURL", "tap RequiteController.OpenURL");
		Assert.Equal(3, Game.Player.Jewel);
		Assert.Contains("OpenURL: http://offer.invalid/", log);
		game.Run("tap LobbyController.CloseRequite");
		Assert.False(offers.requiteDetailPanelObj.activeSelf || offers.requiteStorePanelObj.activeSelf);
	}

	[Fact]
	public void ATakenOfferWaitsFourHoursFromTheStoredServerTime()
	{
		using Game game = new Game(data =>
		{
			Offer(data);
			// A taken time an hour ago, stored as DateTime.ToBinary ticks.
			Seed.Profile(data, "RequiteTimeList", "<RequiteTime ID=\"spon\"><time>" + DateTime.UtcNow.AddHours(-1).ToBinary() + "</time></RequiteTime>");
		});
		game.Run("wait 9", "tap LobbyController.OpenRequite");
		RequiteInfoScript slot = RequiteController.Instance.requiteInfoList[0];

		Assert.False(slot.bt.isEnabled);
		// With a four-hour wait, 3 h remain, so the label starts at 02:59 and the slot stays
		// disabled.
		Assert.InRange(slot.span, TimeSpan.FromMinutes(179), TimeSpan.FromMinutes(180));
		Assert.StartsWith("02:59:", slot.cntTimeLB.text);
		Assert.False(RequiteController.Instance.requiteNotiSpr.gameObject.activeSelf);
		// The countdown keeps to the clock: six seconds take six off.
		TimeSpan before = slot.span;
		// A 6.1 s wait takes exactly 6 s off the span, so the countdown moves in whole seconds.
		game.Run("wait 6.1");
		Assert.Equal(before - TimeSpan.FromSeconds(6), slot.span);
	}

	[Fact]
	public void TheRewardBoardDrawsOneTileAndPaysWhatItLists()
	{
		using Game game = new Game(Offer);
		game.Run("wait 9", "tap LobbyController.OpenRequite", "tap RequiteInfoScript.ClickRequite", "tap RequiteController.OpenRewardPanel");
		RequiteController offers = RequiteController.Instance;
		RewardData[] board = offers.requiteRewardInfoList.Select(t => t.reward).ToArray();
		// Tile 4 holds no reward and shows the offer's art; the other 8 tiles hold distinct
		// rewards.
		Assert.Null(board[4]);
		Assert.Equal("art", offers.requiteRewardInfoList[4].rewardTexture.mainTexture.name);
		Assert.Equal(8, board.Where(r => r != null).Distinct().Count());
		// The jewel entry is on the board: on the last tile unless an earlier tile drew it.
		Assert.Contains(board, r => r != null && r.reward == "jewel");

		// The 12 s wait lets the draw finish; exactly one reward is shown.
		game.Run("wait 12");
		RequiteShowRewardInfoScript paid = Assert.Single(offers.requiteShowRewardGrid.gameObject.GetComponentsInChildren<RequiteShowRewardInfoScript>());
		RewardData won = board.Single(r => r != null && r.reward == paid.spr.spriteName);
		Assert.Equal("x" + won.Amount, paid.lb.text);
		bool coins = won.reward == "money" || won.reward == "jewel";
		// Money and jewels are credited by the tile's amount, and any other reward adds 1 to the
		// held material, which starts at none.
		Assert.Equal(coins ? won.Amount : 1, won.reward == "money" ? Game.Player.Money : won.reward == "jewel" ? Game.Player.Jewel : Held(won.reward));
		RequiteTime wait = Game.Player.GetRequiteTimeByID("spon");
		// The taken time stored is the server's current time give or take 10 s, so the slot starts
		// counting down and the time is saved.
		Assert.InRange((CloudControl.Instance.DateTime - DateTime.FromBinary(wait.time)).TotalSeconds, 0, 10);
		Assert.True(offers.requiteInfoList[0].isNeedCntTime);
		Assert.Contains("<RequiteTime ID=\"spon\">", File.ReadAllText(Path.Combine(game.Data, "PlayerProfile.xml")));
	}

	[Fact]
	public void AReachedAchievementIsClaimedForItsRewardAndMovesToTheNextTier()
	{
		using Game game = new Game(data => File.WriteAllText(Path.Combine(data, "AchievementProfile.xml"),
			"<AchievementProfile><AchievementList><AchievementProfileData ID=\"A01\" Object=\"HaveCharacter\"><Level>0</Level><Amount>2</Amount></AchievementProfileData>"
			+ "<AchievementProfileData ID=\"A02\" Object=\"Score\"><Level>0</Level><Amount>6000</Amount></AchievementProfileData></AchievementList></AchievementProfile>"));
		// A01 is seeded at level 0 with amount 2, and A02 at level 0 with score 6000.
		game.Run("wait 9", "tap LobbyController.OpenAchievement");
		AchievementInfoScript[] rows = UIAchievementController.Instance.achGrid.gameObject.GetComponentsInChildren<AchievementInfoScript>();
		// Both seeded rows can be claimed and the third cannot.
		Assert.Equal(new[] { true, true, false }, rows.Take(3).Select(r => r.claimBT.isEnabled));

		// A tap without a suffix claims the first row, which pays 200 money; claiming A02 brings
		// the total to 400.
		game.Run("tap AchievementInfoScript.Claim");
		Assert.Equal("คุณได้รับ 200 เหรียญเงิน", UIAchievementController.Instance.rewardLB.text);
		Assert.Equal("200", TopUIController.Instance.moneyLB.text);
		game.Run("tap AchievementInfoScript.Claim@A02");
		Assert.Equal(400, Game.Player.Money);
		game.Run("tap UIAchievementController.CloseReward");

		// HaveCharacter keeps its count (2 of 5 for "Full team"); Score spends the tier's 5000.
		Assert.Equal(new[] { "Full team", "High scorer" }, rows.Take(2).Select(r => r.topicLB.text));
		// A02's 6000 less the tier's 5000 leaves 1000. Neither row can be claimed again, and level
		// 1 is saved.
		Assert.Equal(new[] { 2, 1000 }, rows.Take(2).Select(r => r.AchData.Amount));
		Assert.False(rows[0].claimBT.isEnabled || rows[1].claimBT.isEnabled);
		Assert.Contains("<Level>1</Level>", File.ReadAllText(Path.Combine(game.Data, "AchievementProfile.xml")));
	}

	[Fact]
	public void TheLastTierIsClaimedOnceAndItsRowStaysAtTheNextLoad()
	{
		using Game game = new Game(data => File.WriteAllText(Path.Combine(data, "AchievementProfile.xml"),
			"<AchievementProfile><AchievementList><AchievementProfileData ID=\"A02\" Object=\"Score\"><Level>1</Level><Amount>20000</Amount></AchievementProfileData></AchievementList></AchievementProfile>"));
		// A02 at level 1 with 20000 is on its last tier, and claiming it pays 5 jewels.
		game.Run("wait 9", "tap LobbyController.OpenAchievement", "tap AchievementInfoScript.Claim@A02", "tap UIAchievementController.CloseReward");
		Assert.Equal(5, Game.Player.Jewel);
		AchievementInfoScript row = UIAchievementController.Instance.achGrid.gameObject.GetComponentsInChildren<AchievementInfoScript>().Single(r => r.AchData.Id == "A02");
		Assert.Equal("High scorer", row.topicLB.text);
		Assert.False(row.claimBT.isEnabled);

		// After the reload, the list opens without any exception in the log and shows one row per
		// achievement in the profile.
		game.Restart();
		game.Run("wait 9", "tap LobbyController.OpenAchievement");
		Assert.DoesNotContain("Exception", game.Log);
		Assert.Equal(AchievementController.Instance.AchievPrF.AchievementList.Count, UIAchievementController.Instance.achGrid.gameObject.GetComponentsInChildren<AchievementInfoScript>().Length);
	}

	[Fact]
	public void TheShopListsItemsInPagesOfThreeAndAnUnpaidPurchaseCreditsNothing()
	{
		using Game game = new Game();
		game.Run("wait 9", "tap PurchaseController.OpenJewelInApp");
		PurchaseController shop = PurchaseController.Instance;
		Assert.Equal(Vector3.zero, shop.purchasePanel.transform.localPosition);
		// Four jewel items in pages of three: the first page shows Next only, and after Next only
		// Prev shows.
		Assert.Equal(4, shop.purchaseJewelGrid.gameObject.GetComponentsInChildren<IAPInfoScript>().Length);
		Assert.False(shop.purchaseMoneyGrid.gameObject.activeSelf);
		Assert.True(shop.nextPageBT.gameObject.activeSelf && !shop.prevPageBT.gameObject.activeSelf);
		game.Run("tap PurchaseController.NextPage");
		Assert.True(!shop.nextPageBT.gameObject.activeSelf && shop.prevPageBT.gameObject.activeSelf);
		game.Run("tap PurchaseController.PrevPage");
		Assert.True(shop.nextPageBT.gameObject.activeSelf && !shop.prevPageBT.gameObject.activeSelf);

		// Without a paid answer the buy fails. It shows the failure text, credits no jewels and
		// stores no history row.
		game.Run("tap IAPInfoScript.Buy", "wait 0.1");
		Assert.Equal("Can't Buy Item", LobbyController.Instance.popupLB.text);
		game.Run("tap LobbyController.CloseSuccessPanel");
		Assert.False(LobbyController.Instance.popupPanel.activeSelf);
		Assert.Equal(0, Game.Player.Jewel);
		Assert.Empty(ParseObject.GetQuery("PurchasedHistory").FindAsync().Result);
		game.Run("tap PurchaseController.OpenMoneyInApp");
		// The two money items fit on one page, so neither paging button shows.
		Assert.Equal(2, shop.purchaseMoneyGrid.gameObject.GetComponentsInChildren<IAPInfoScript>().Length);
		Assert.False(shop.nextPageBT.gameObject.activeSelf || shop.prevPageBT.gameObject.activeSelf);
		game.Run("tap PurchaseController.CloseInApp");
		Assert.NotEqual(Vector3.zero, shop.purchasePanel.transform.localPosition);
	}

	[Fact]
	public void APaidPurchaseCreditsTheAmountStoresTheJewelHistoryAndSaves()
	{
		using Game game = new Game(data => Seed.Profile(data, "Jewel", 5));
		// Makes the store answer purchases as paid.
		IAP.answerPaid = true;
		game.Run("wait 9", "tap PurchaseController.OpenJewelInApp", "tap IAPInfoScript.Buy", "wait 0.1");

		Assert.Equal("Success", LobbyController.Instance.popupLB.text);
		Assert.Equal("15", TopUIController.Instance.jewelLB.text);
		ParseObject history = Assert.Single(ParseObject.GetQuery("PurchasedHistory").FindAsync().Result);
		// The history row records the jewels held before the buy (5) and the jewels bought (10);
		// the new total of 15 is saved.
		Assert.Equal(new[] { 5, 10 }, new[] { history.Get<int>("lastRuby"), history.Get<int>("buyRuby") });
		Assert.Contains("<Jewel>15</Jewel>", File.ReadAllText(Path.Combine(game.Data, "PlayerProfile.xml")));

		game.Run("tap PurchaseController.OpenMoneyInApp");
		// A paid money purchase credits 1000 but adds no history row: only the jewel purchase is
		// stored.
		game.Run("tap IAPInfoScript.Buy@money_1000", "wait 0.1");
		Assert.Equal(1000, Game.Player.Money);
		Assert.Single(ParseObject.GetQuery("PurchasedHistory").FindAsync().Result);
	}
}
