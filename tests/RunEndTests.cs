/*
 * Plays runs through RunTests.Play and ends them by knocking the hero out, then checks the hire
 * screen, the result screen and what reaches the profile file, the Parse rows, the achievements
 * and the lobby. KnockOut removes exactly the hero's remaining hp, and Offer finds one row of the
 * hire grid by hero name. The first loss of a run opens the hire screen, and a hire returns to
 * play; a second loss, or a Skip, opens the result. GoToMainMenu taps then step through the
 * result's phases (score, then exp and materials) and finally back to the lobby.
 */
using System;
using System.IO;
using System.Linq;
using NorriLix;
using Parse;
using UnityEngine;
using Xunit;
using static RunTests;

/// <summary>The run's end: hiring after a loss, the result with scores, exp, levels and materials, back to the lobby.</summary>
public class RunEndTests
{

	/// <summary>The hero in play is out: with no chosen hero left, the run is lost.</summary>
	static void KnockOut(Game game)
	{
		// Damage equal to the current hp empties it in one call; the short wait lets the game
		// react before the caller looks at the screens.
		Engine.Call(() => PlayerController.Instance.OnDamage(PlayerController.Instance.hp, null));
		game.Run("wait 0.1");
	}

	static HireHeroInfoScript Offer(string nameId)
	{
		// Single fails the test if the grid has no offer for the name or more than one.
		return HireHeroController.Instance.grid.gameObject.GetComponentsInChildren<HireHeroInfoScript>().Single(o => o.heroData.NameId == nameId);
	}

	[Fact]
	public void AfterTheFirstLossAHeroIsHiredForJewelsOnceARunThenTheNextLossShowsTheResult()
	{
		using Game game = Play(seed: data => Seed.Profile(data, "Jewel", 12));
		Engine.Call(() => ScoreController.Instance.AddBulletScore(100, Vector3.zero, EnemyColor.red));
		KnockOut(game);
		Assert.True(Shown(HireHeroController.Instance.gameObject));
		Assert.Equal("12", HireHeroController.Instance.gemLB.text);
		Assert.Equal(ScoreController.Instance.Score + string.Empty, HireHeroController.Instance.scoreLB.text);
		// The owned noon costs 5 jewels or 3 invites, a new hero 10 and 10.
		Assert.Equal((5, 3), (Offer("noon").price, Offer("noon").invite));
		Assert.All(new[] { "pajoy", "heartrocker", "nak", "bear" }, h => Assert.Equal((10, 10, "10"), (Offer(h).price, Offer(h).invite, Offer(h).hireLB.text)));

		// The hire takes 12 - 10 = 2 jewels, saves them, closes the screen and puts pajoy into
		// play.
		game.Run("tap HireHeroInfoScript.Hire@pajoy", "wait 2");
		Assert.Equal(2, Game.Player.Jewel);
		Assert.Contains("<Jewel>2</Jewel>", File.ReadAllText(Path.Combine(game.Data, "PlayerProfile.xml")));
		Assert.False(Shown(HireHeroController.Instance.gameObject));
		Assert.Equal(PlayerType.pajoy, PlayerController.Instance.currentPlayer);
		Assert.Equal(GamePlayState.GAMEPLAY, GamePlayController.Instance.state);

		game.Run("wait 2");
		// The hire was this run's one chance, so this loss goes straight to the result.
		KnockOut(game);
		Assert.False(Shown(HireHeroController.Instance.gameObject));
		Assert.True(ResultController.Instance.resultObj.activeSelf);
	}

	[Fact]
	public void WithoutAnSuBoostTheResultEndsOnTheTotalTheHireScreenShowed()
	{
		using Game game = Play();
		Engine.Call(() => ScoreController.Instance.AddBulletScore(100, Vector3.zero, EnemyColor.red));
		KnockOut(game);
		// The hero that is out takes no more pickups.
		Assert.False(PlayerController.Instance.GetComponent<Collider>().enabled);
		string total = HireHeroController.Instance.scoreLB.text;
		// The first GoToMainMenu tap skips the score count-up, so the label already holds the
		// final value.
		game.Run("wait 2", "tap HireHeroController.Skip", "wait 0.1", "tap ResultController.GoToMainMenu");

		Assert.Equal(total, ResultController.Instance.scoreLB.text);
		Assert.Equal(total, Game.Player.HighScore + string.Empty);
		Assert.Equal(total, ParseObject.GetQuery("Score").FirstAsync().Result.Get<int>("score") + string.Empty);
	}

	[Fact]
	public void ShortOfJewelsTheHireOpensTheJewelShopWhosePurchaseAnswersInTheRun()
	{
		using Game game = Play();
		KnockOut(game);
		game.Run("tap HireHeroInfoScript.Hire");
		Assert.True(Shown(PurchaseController.Instance.purchasePanel));
		Assert.True(PurchaseController.Instance.purchaseJewelGrid.gameObject.activeSelf);

		// The store has not answered that the purchase was paid, so no jewels arrive and nothing
		// throws.
		game.Run("tap IAPInfoScript.Buy", "wait 0.1");
		Assert.Equal(0, Game.Player.Jewel);
		Assert.DoesNotContain("Exception", game.Log);

		IAP.answerPaid = true;
		// The untargeted Hire tap lands on pajoy's offer, and the jewels bought are all spent on
		// it, leaving 0; the purchase is recorded once.
		game.Run("tap IAPInfoScript.Buy", "wait 0.1", "tap PurchaseController.CloseInApp", "tap HireHeroInfoScript.Hire", "wait 2");
		Assert.Single(ParseObject.GetQuery("PurchasedHistory").FindAsync().Result);
		Assert.Equal(0, Game.Player.Jewel);
		Assert.Equal(PlayerType.pajoy, PlayerController.Instance.currentPlayer);
		Assert.DoesNotContain("Exception", game.Log);
	}

	[Fact]
	public void InvitedFriendsCountTowardAHerosInvitePriceThenItIsHired()
	{
		using Game game = Play(seed: data => Seed.Account(data, 2));
		KnockOut(game);
		// Two friends make 2 invites, short of pajoy's 10, so the hire screen stays.
		game.Run("tap HireHeroInfoScript.Invite@pajoy", "wait 0.1");
		Assert.True(Shown(HireHeroController.Instance.gameObject));

		// Two more invites make 4 of the owned noon's 3.
		game.Run("tap HireHeroInfoScript.Invite@noon", "wait 2");
		Assert.False(Shown(HireHeroController.Instance.gameObject));
		Assert.Equal(PlayerType.noon, PlayerController.Instance.currentPlayer);
		Assert.Equal(GamePlayState.GAMEPLAY, GamePlayController.Instance.state);
	}

	[Fact]
	public void TheResultSubmitsTheBoostedScoreGivesExpOneLevelAtMostAndMaterialsThenTheLobbyShowsIt()
	{
		using Game game = Play(seed: data =>
		{
			Seed.Account(data, 0);
			// Boost items: epu 100, ecu 50, su 20; 99 bolts already owned; noon starts with 80
			// exp.
			Seed.Profile(data, "Exp", 90, "InventoryBoostupList", Seed.Items(("epu", 100), ("ecu", 50), ("su", 20)), "InventoryMatList", Seed.Items(("bolt", 99)),
				"InventoryHeroList", Seed.Hero("noon", exp: 80));
			string row = ",\"uid\":\"me\",\"network\":\"Facebook\",\"first_name\":\"Mia\",\"last_name\":\"Ko\"";
			// The player already has a weekly score of 1000000 and an all-time score of 500 on the
			// server.
			Seed.Server(data, "{\"Score\":[{\"score\":1000000,\"Session\":" + Seed.Week + row + "}],\"AllTimeScore\":[{\"score\":500" + row + "}]}");
		});
		ScoreController score = ScoreController.Instance;
		Engine.Call(() =>
		{
			score.AddScore(1000, Vector3.zero);
			score.AddBulletScore(100, Vector3.zero, EnemyColor.red);
			score.AddExp(1000, 20);
			score.materailIDList.AddRange(new[] { "bolt", "chip" });
			score.killMiniChick = 3;
		});
		KnockOut(game);
		// The su boost adds 20% and the cast truncates: a total of 1100 would give 1320.
		int total = score.Score, final = (int)(total + total * 0.2f);
		game.Run("tap HireHeroController.Skip", "wait 0.1");
		Assert.True(ResultController.Instance.resultObj.activeSelf);

		// A tap skips the count-up to the final score: the total with the su boost's 20%.
		game.Run("tap ResultController.GoToMainMenu");
		Assert.Equal(final + string.Empty, ResultController.Instance.scoreLB.text);
		Assert.Equal(final, Game.Player.HighScore);
		Assert.Equal(final, AchievementController.Instance.ObjectToAchievementDataDic["Score"].Amount);
		Assert.Equal(1, AchievementController.Instance.ObjectToAchievementDataDic["InGame"].Amount);
		// The weekly row keeps its higher 1000000, while the all-time 500 is replaced by the run's
		// final score.
		Assert.Equal(1000000, ParseObject.GetQuery("Score").FirstAsync().Result.Get<int>("score"));
		Assert.Equal(final, ParseObject.GetQuery("AllTimeScore").FirstAsync().Result.Get<int>("score"));

		// Phase two: 1500 hero exp (ecu 50%) lifts noon one level only; 40 player exp (epu 100%) reaches level 2.
		game.Run("tap ResultController.GoToMainMenu", "wait 4");
		HeroProfileData noon = Game.Player.GetHeroProfileDataByNameID("noon");
		// 80 + 1500 = 1580 exp becomes 1480 at level 2, and the id follows the level as noon_2.
		Assert.Equal((2, "noon_2", 1480), (noon.Level, noon.Id, noon.Exp));
		Assert.Equal("2", ResultController.Instance.char1LB.text);
		// The player's 90 exp plus the run's 40.
		Assert.Equal(130, Game.Player.Exp);
		Assert.Equal(new[] { 1, 3 }, new[] { "PlayerLevel", "KillMiniChick" }.Select(a => AchievementController.Instance.ObjectToAchievementDataDic[a].Amount));
		// Bolt is already at 99 and stays there, while chip arrives as a new entry of 1.
		Assert.Equal(new[] { 99, 1 }, new[] { "bolt", "chip" }.Select(id => Game.Player.InventoryMatList.Single(m => m.Id == id).Amount));
		Assert.Equal(2, ResultController.Instance.matGrid.gameObject.GetComponentsInChildren<UISprite>().Length);

		game.Run("tap ResultController.GoToMainMenu", "wait 9");
		Assert.Equal("Lobby", Application.loadedLevelName);
		Assert.True(TopUIController.Instance.lvUpParticle.activeSelf);
		Assert.Equal("2", TopUIController.Instance.levelLB.text);
		Assert.Contains("<Exp>130</Exp>", File.ReadAllText(Path.Combine(game.Data, "PlayerProfile.xml")));
		// The top friend row shows the weekly score the server kept, not this run's.
		Assert.Equal("1000000", LobbyController.Instance.topFriendGrid.gameObject.GetComponentsInChildren<UserSocialControl>()[0].scoreLabel.text);
	}

	[Fact]
	public void SkippingTheHeroesFadeInStillShowsEveryChosenHero()
	{
		using Game game = Play(seed: data => Seed.Profile(data, "SelectedHeroList", "<NameID>noon</NameID><NameID>pajoy</NameID><NameID>nak</NameID>",
			"InventoryHeroList", string.Concat(new[] { "noon", "pajoy", "nak" }.Select(h => Seed.Hero(h)))));
		// With three chosen heroes, the first two knockouts only change the hero; the third loses
		// the run.
		for (int hero = 0; hero < 3; hero++)
		{
			game.Run("wait 3.5");
			KnockOut(game);
		}
		// The taps come at once, so the heroes' fade-in is skipped, and the checks below prove
		// every portrait still ends at its sprite with full alpha.
		game.Run("tap HireHeroController.Skip", "tap ResultController.GoToMainMenu", "tap ResultController.GoToMainMenu", "tap ResultController.GoToMainMenu");

		ResultController result = ResultController.Instance;
		Assert.Equal(new[] { "noon", "pajoy", "nak" }, new[] { result.char1Spr, result.char2Spr, result.char3Spr }.Select(s => s.spriteName));
		Assert.All(new[] { result.char1Spr, result.char2Spr, result.char3Spr }, s => Assert.Equal(1f, s.alpha));
	}
}
