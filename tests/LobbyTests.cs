/*
 * Drives the lobby scene through the Game harness's script commands (wait, tap, show, key) and
 * checks the widgets, the saved PlayerProfile.xml, the Parse rows and PlayerPrefs that result.
 * Seed callbacks build the data folder before the game starts: Hearts for energy and Score for
 * leaderboard rows. Rows reads a board back as "name score" strings in grid order. Several tests
 * call Restart and wait again to prove a value was persisted rather than only held in memory.
 */
using System;
using System.IO;
using System.Linq;
using NorriLix;
using Parse;
using UnityEngine;
using Xunit;

/// <summary>The lobby's main screen: boards, mailbox, energy and the way into a run, news, settings, dialogue.</summary>
public class LobbyTests
{
	/// <summary>
	/// Taken once when the class is first used, so every test measures "minutes ago" from this same
	/// instant.
	/// </summary>
	static readonly long Now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

	/// <summary>The player's hearts, and the server time (seconds) of the Save row's last energy update.</summary>
	static Action<string> Hearts(int energy, long updated)
	{
		return data =>
		{
			Seed.Account(data, 0);
			Seed.Profile(data, "Energy", energy);
			// The Save row carries uid "me", the same uid the player's own score rows use, so the
			// game reads EnergyUpdate as the player's.
			Seed.Server(data, "{\"Save\":[{\"uid\":\"me\",\"network\":\"Facebook\",\"EnergyUpdate\":" + updated + "}]}");
		};
	}

	static string Score(string uid, int score, long session)
	{
		// first_name is the uid in capitals, so Score("f2", 500, Seed.Week) shows on a board as
		// "F2 L 500"; Session is the week the score belongs to.
		return "{\"uid\":\"" + uid + "\",\"score\":" + score + ",\"first_name\":\"" + uid.ToUpper() + "\",\"last_name\":\"L\",\"network\":\"Facebook\",\"Session\":" + session + "}";
	}

	/// <summary>The rows a board grid shows, as "name score".</summary>
	static string[] Rows(UIGrid grid)
	{
		// GetComponentsInChildren walks the hierarchy in child order, so the order assertions
		// check the grid's layout order as well as its contents.
		return grid.gameObject.GetComponentsInChildren<UserSocialControl>().Select(r => r.nameLabel.text + " " + r.scoreLabel.text).ToArray();
	}

	[Fact]
	public void EnteringTheLobbyKeepsTheLoadingPanelUntilBothBoardsArriveThenOpensTheMainScreen()
	{
		using Game game = new Game();
		// Polls in small steps so the checks below see the lobby's first frames, before either
		// board has arrived.
		while (Application.loadedLevelName != "Lobby")
			game.Run("wait 0.05");
		LobbyController lobby = LobbyController.Instance;
		Assert.True(lobby.loadingPanel.activeSelf);
		Assert.False(lobby.mainPanel.activeSelf);

		// The show command returns a text dump of the screen, which the Contains checks read.
		string screen = game.Run("wait 1", "show");
		Assert.False(lobby.loadingPanel.activeSelf);
		Assert.True(lobby.mainPanel.activeSelf && lobby.mainBottomPanel.activeSelf);
		// The friends tab is open at start, so its button is off, as the world tab's is once that
		// tab is opened below.
		Assert.False(lobby.friendTabBT.isEnabled);
		Assert.Equal(Vector3.zero, TopUIController.Instance.topPanel.transform.localPosition);
		Assert.Contains("music: Sound/lobby_bgm", screen);
		Assert.Contains("TopUI/levelLB: 1", screen);
		Assert.Contains("TopUI/Energy/energyLB: 5", screen);
	}

	[Fact]
	public void TheBoardsShowThisWeeksScoresBestFirstPaddedWithThePlayerAndFriendsAtZero()
	{
		using Game game = new Game(data =>
		{
			Seed.Account(data, 3);
			// f3's only row is from last week, and x9 is not one of the three seeded friends, so
			// x9 appears only on the world board and f3 appears at 0.
			Seed.Server(data, "{\"Score\":[" + Score("f1", 300, Seed.Week) + "," + Score("f2", 500, Seed.Week) + "," + Score("f3", 900, Seed.Week - 1) + "," + Score("x9", 999, Seed.Week) + "],"
				+ "\"AllTimeScore\":[" + string.Join(",", new[] { 10, 60, 20, 50, 30, 40 }.Select((s, i) => Score("a" + i, s, 0))) + "]}");
		});
		game.Run("wait 9");
		LobbyController lobby = LobbyController.Instance;

		// This week's scores come best first, then the rows padded at 0: the player, who has no
		// score, and f3.
		Assert.Equal(new[] { "F2 L 500", "F1 L 300", "Mia Ko 0", "F3 L 0" }, Rows(lobby.topFriendGrid));
		Assert.Equal(new[] { "X9 L 999", "F2 L 500", "F1 L 300", "Mia Ko 0", "F3 L 0" }, Rows(lobby.topWorldGrid));
		// Six all-time rows scoring 10, 60, 20, 50, 30 and 40 leave the top five: a1 60, a3 50, a5
		// 40, a4 30, a2 20; a0 with 10 is dropped.
		Assert.Equal(new[] { "A1 L 60", "A3 L 50", "A5 L 40", "A4 L 30", "A2 L 20" }, Rows(lobby.topAllTimeGrid));

		game.Run("tap LobbyController.OpenWorldTab");
		// An open panel sits at local zero and a closed one is moved off it.
		Assert.Equal(Vector3.zero, lobby.worldPanel.transform.localPosition);
		Assert.NotEqual(Vector3.zero, lobby.friendPanel.transform.localPosition);
		Assert.Contains("tap: the button for LobbyController.OpenWorldTab is disabled", game.Run("tap LobbyController.OpenWorldTab"));
		game.Run("tap LobbyController.OpenAllTimeTab");
		Assert.Equal(Vector3.zero, lobby.topAllTimePanel.transform.localPosition);
		Assert.NotEqual(Vector3.zero, lobby.worldPanel.transform.localPosition);
		game.Run("tap LobbyController.OpenAchievement");
		Assert.True(lobby.achievementGroup.activeSelf && !lobby.topRankGroup.activeSelf);
		game.Run("tap LobbyController.OpenTopRank");
		Assert.True(!lobby.achievementGroup.activeSelf && lobby.topRankGroup.activeSelf);
	}

	[Fact]
	public void FriendCountMilestonesPayJewelsOnceAndAreSaved()
	{
		using Game game = new Game(data => Seed.Account(data, 19));
		game.Run("wait 9");

		// 19 friends and the player: past 10 (+10) and 20 (+30).
		Assert.Equal(40, Game.Player.Jewel);
		// The saved count of 20 is what keeps the restart below from paying the 40 jewels a second
		// time.
		Assert.Contains("<FriendCount>20</FriendCount>", File.ReadAllText(Path.Combine(game.Data, "PlayerProfile.xml")));
		Assert.Contains("TopUI/jewelLB: 40", game.Run("show"));
		game.Restart();
		game.Run("wait 9");
		Assert.Equal(40, Game.Player.Jewel);
	}

	[Fact]
	public void TheMailboxAcceptsGiftsAHeartGivesEnergyAndARefusedGiftStays()
	{
		// Every gift comes from friend f1. r1 "Heart" gives a heart (energy 6), r2 "coin" is taken
		// without energy, r3 is refused and stays, and "Accept all" then takes r4 "heart" (energy
		// 7), leaving r3 as the single row; the capital in "Heart" makes no difference.
		string Gift(string id, string payload) => "{\"id\":\"f1\",\"firstName\":\"F1\",\"lastName\":\"L\",\"requestId\":\"" + id + "\",\"payload\":\"" + payload + "\"}";
		using Game game = new Game(data => Seed.Account(data, 1, Gift("r1", "Heart") + "," + Gift("r2", "coin") + "," + Gift("r3", "heart") + "," + Gift("r4", "heart")));
		game.Run("wait 9", "tap LobbyController.OpenMailBox");
		MailControl[] rows = LobbyController.Instance.mailboxGrid.gameObject.GetComponentsInChildren<MailControl>();
		Assert.Equal(4, rows.Length);
		Assert.Equal("F1 L", rows[0].nameLabel.text);

		game.Run("tap MailControl.GetItem", "wait 0.1");
		Assert.Equal(6, Game.Player.Energy);
		Assert.Equal(3, LobbyController.Instance.mailboxGrid.gameObject.GetComponentsInChildren<MailControl>().Length);
		game.Run("tap MailControl.GetItem@r2");
		game.Run("wait 0.1");
		Assert.Equal(6, Game.Player.Energy);
		// Another device took r3 first: the server refuses it here and the row stays.
		Engine.Call(() => NorriLix.Social.AcceptGift("r3", ok => { }));
		game.Run("tap MailControl.GetItem@r3");
		game.Run("wait 0.1");
		Assert.Contains("Can't Accept Gift", game.Log);
		Assert.Equal(2, LobbyController.Instance.mailboxGrid.gameObject.GetComponentsInChildren<MailControl>().Length);

		game.Run("tap LobbyController.AcceptAllGift", "wait 0.1");
		Assert.Equal(7, Game.Player.Energy);
		Assert.Single(LobbyController.Instance.mailboxGrid.gameObject.GetComponentsInChildren<MailControl>());
		game.Run("tap LobbyController.CloseMailBox");
		Assert.True(LobbyController.Instance.mainGroup.activeSelf && !LobbyController.Instance.mailboxPanel.activeSelf);

		// The hearts are kept on the device for the next start.
		game.Restart();
		Assert.Contains("TopUI/Energy/energyLB: 7", game.Run("wait 9", "show"));
	}

	[Fact]
	public void InviteSendsTheNetworksInviteToEveryFriend()
	{
		using Game game = new Game(data => Seed.Account(data, 2));
		// Seed.Account with 2 friends, so the invite goes to both.
		Assert.Contains("Invite sent to 2 friends", game.Run("wait 9", "tap LobbyController.Invite"));
	}

	[Theory]
	[InlineData(25, 1, 3)]
	[InlineData(180, 1, 5)]
	public void EnergyComesBackOnePerPeriodSinceTheLastUpdateUpToFive(int minutesAgo, int energy, int expected)
	{
		using Game game = new Game(Hearts(energy, Now - minutesAgo * 60));
		game.Run("wait 9");

		Assert.Equal(expected, Game.Player.Energy);
		Assert.Equal(expected + string.Empty, EnergyController.Instance.energyLB.text);
	}

	[Fact]
	public void NoRunWithoutEnergyAndNoWayAroundThePopup()
	{
		using Game game = new Game(Hearts(0, Now));
		// With 0 hearts updated just now nothing has come back, so the powerup popup stays closed.
		game.Run("wait 9", "tap LobbyController.ShowPowerupPopup");
		Assert.False(LobbyController.Instance.powerupPanel.activeSelf);

		// The harness refuses taps on hidden or unwired buttons, so neither entry into the run can
		// be reached; the scene and the saved Energy of 0 stay as they were.
		Assert.Contains("no button for LobbyController.GoToGamePlay is shown", game.Run("tap LobbyController.GoToGamePlay", "wait 0.1"));
		Assert.Contains("no button is wired to LobbyController.LoadGamePlay", game.Run("tap LobbyController.LoadGamePlay true", "wait 0.1"));
		Assert.Equal("Lobby", Application.loadedLevelName);
		Assert.Contains("<Energy>0</Energy>", File.ReadAllText(Path.Combine(game.Data, "PlayerProfile.xml")));
	}

	[Fact]
	public void GoingIntoARunSpendsOneEnergySavesThenLoadsTheRun()
	{
		using Game game = new Game();
		game.Run("wait 9", "tap EnergyController.ShowPurchaseHeart");
		Assert.Equal(Vector3.zero, EnergyController.Instance.purchaseEnergyPanel.transform.localPosition);
		game.Run("tap EnergyController.ClosePurchaseHeart", "tap LobbyController.ShowPowerupPopup");
		Assert.True(LobbyController.Instance.powerupPanel.activeSelf);

		game.Run("tap LobbyController.GoToGamePlay", "wait 0.1");
		// The Save row is read after the scene change and already holds 4, the default 5 less the
		// heart spent, so it was written on the way into the run.
		Assert.Equal("RobotChick1", Application.loadedLevelName);
		ParseObject save = ParseObject.GetQuery("Save").WhereEqualTo("uid", NorriLix.Social.UserID).FirstAsync().Result;
		Assert.Contains("<Energy>4</Energy>", save.Get<string>("PlayerProfile"));
	}

	[Fact]
	public void TheNewsImageShowsWhenTheLobbyOpensAndHides()
	{
		// A Parse File reference whose url names a local empty file, so the news texture loads
		// with no network.
		string file = "{\"__type\":\"File\",\"name\":\"sale.png\",\"url\":\"sale.png\"}";
		using Game game = new Game(data =>
		{
			File.WriteAllText(Path.Combine(data, "sale.png"), string.Empty);
			Seed.Server(data, "{\"News\":[{\"active\":true,\"image\":" + file + "}]}");
		});
		game.Run("wait 9");
		NewsUIController news = NewsUIController.Instance;

		Assert.Equal(Vector3.zero, news.newsPanel.transform.localPosition);
		// The texture takes the file's name without its extension.
		Assert.Equal("sale", news.texture.mainTexture.name);
		game.Run("tap NewsUIController.HideNewsPanel");
		Assert.NotEqual(Vector3.zero, news.newsPanel.transform.localPosition);
	}

	[Fact]
	public void TheSoundSettingIsKeptAcrossARestart()
	{
		using Game game = new Game();
		game.Run("wait 9", "tap SettingController.OpenSetting");
		Assert.Equal(Vector3.zero, SettingController.Instance.settingPanel.transform.localPosition);
		// The language toggle only logs its new value.
		Assert.Contains("OnLanToggleChange: False", game.Run("tap UIToggle.OnClick@lanTG"));
		game.Run("tap UIToggle.OnClick@soundTG", "tap SettingController.CloseSetting");
		Assert.Equal(0f, AudioListener.volume);
		// Closing the settings both mutes the listener and stores Sound=0, which the restart reads
		// back.
		Assert.Equal(0, PlayerPrefs.GetInt("Sound"));

		game.Restart();
		Assert.Contains("(muted)", game.Run("wait 9", "show"));
		Assert.False(SettingController.Instance.soundTG.value);
	}

	[Fact]
	public void TheDevelopmentKeysAddEnergyAndJewels()
	{
		using Game game = new Game();
		game.Run("wait 9", "key E", "key M");
		// From the default five hearts, E brings energy to 15; M brings jewels to 1000.
		Assert.Equal(15, Game.Player.Energy);
		Assert.Equal(1000, Game.Player.Jewel);
	}
}
