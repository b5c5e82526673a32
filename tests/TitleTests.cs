/*
 * Starts a Game and waits 8 seconds so the splash and title finish, then checks the lobby's state.
 * Tests read singletons such as CloudControl.Instance and reach its private week fields by
 * reflection. The offers test seeds parse.json in the data folder before the game starts, and the
 * save test checks both the device file and the Save row.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using NorriLix;
using Parse;
using UnityEngine;
using Xunit;

/// <summary>From the title into the lobby: sign-in, the server sync, the offers and news, the cloud save.</summary>
public class TitleTests
{
	[Fact]
	public void TitleSignsInSetsUpTheAchievementsAndOpensTheLobby()
	{
		using Game game = new Game();
		game.Run("wait 8");

		Assert.Equal("Lobby", Application.loadedLevelName);
		Assert.False(string.IsNullOrEmpty(NorriLix.Social.UserID));
		// Every AchievementType value must have exactly one entry in the achievement dictionary.
		Assert.Equal(Enum.GetValues(typeof(AchievementType)).Length, AchievementController.Instance.ObjectToAchievementDataDic.Count);
	}

	[Fact]
	public void TheServerSyncGivesTheDateTheWeekAndTheTimeToTheNextWeek()
	{
		using Game game = new Game();
		game.Run("wait 8");
		CloudControl cloud = CloudControl.Instance;
		DateTime now = DateTime.UtcNow;

		// The server date and the Unix timestamp must each lie within a minute of the local clock.
		Assert.InRange((cloud.DateTime - now).TotalSeconds, -60, 60);
		Assert.InRange(cloud.TimeStamp - new DateTimeOffset(now).ToUnixTimeSeconds(), -60, 60);
		Assert.InRange(cloud.NextSessionTimeSpan, TimeSpan.FromSeconds(1), TimeSpan.FromDays(7));
		// Weeks start on Monday 00:00 UTC: the week's number and the time left add up to the next Monday.
		int session = (int)typeof(CloudControl).GetField("currentSession", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cloud);
		// Monday 1970-01-05 plus session + 1 weeks, so session 0 gives 1970-01-12.
		DateTime nextWeek = new DateTime(1970, 1, 5, 0, 0, 0, DateTimeKind.Utc).AddDays(7 * (session + 1));
		Assert.InRange((now + cloud.NextSessionTimeSpan - nextWeek).TotalSeconds, -60, 60);

		// The week's end, which no short run reaches: the time left, with the server's part of a second, runs out.
		typeof(CloudControl).GetField("nextSessionTimeSpan", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(cloud, TimeSpan.FromSeconds(1.5));
		// Two seconds outlast the 1.5 seconds left, so the counter steps by one and the span
		// restarts near seven days.
		game.Run("wait 2");
		Assert.Equal(session + 1, (int)typeof(CloudControl).GetField("currentSession", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cloud));
		Assert.InRange(cloud.NextSessionTimeSpan, TimeSpan.FromDays(7) - TimeSpan.FromSeconds(2), TimeSpan.FromDays(7));
	}

	[Fact]
	public void OnlyOffersCurrentOnTheServerDateAndActiveNewsAreKept()
	{
		// Builds Parse Date objects as JSON. Day shifts now by whole days, and file is a Parse
		// File pointing at art.png.
		string Iso(DateTime utc) => "{\"__type\":\"Date\",\"iso\":\"" + utc.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'") + "\"}";
		string Day(int days) => Iso(DateTime.UtcNow.AddDays(days));
		string file = "{\"__type\":\"File\",\"name\":\"art.png\",\"url\":\"art.png\"}";
		using Game game = new Game(data =>
		{
			File.WriteAllText(Path.Combine(data, "art.png"), string.Empty);
			// There are three offers: now spans today, last ends at the start of today in UTC, and
			// gone ended five days ago. One news row is active and one is not.
			File.WriteAllText(Path.Combine(data, "parse.json"), "{\"Requite\":["
				+ "{\"quiteId\":\"now\",\"url\":\"\",\"Start\":" + Day(-1) + ",\"End\":" + Day(3) + ",\"Image\":" + file + ",\"Banner\":" + file + ",\"Icon\":" + file + "},"
				+ "{\"quiteId\":\"last\",\"url\":\"\",\"Start\":" + Day(-2) + ",\"End\":" + Iso(DateTime.Today.ToUniversalTime()) + ",\"Image\":" + file + ",\"Banner\":" + file + ",\"Icon\":" + file + "},"
				+ "{\"quiteId\":\"gone\",\"url\":\"\",\"Start\":" + Day(-9) + ",\"End\":" + Day(-5) + ",\"Image\":" + file + ",\"Banner\":" + file + ",\"Icon\":" + file + "}],"
				+ "\"News\":[{\"active\":true,\"image\":" + file + "},{\"active\":false,\"image\":" + file + "}]}");
		});
		game.Run("wait 8");

		// An offer ending today is kept all day.
		Assert.Equal(new[] { "now", "last" }, CloudControl.Instance.requiteList.Select(r => r.id));
		// Only the active news row is counted.
		Assert.Contains("ParseGetNewsFinish!: 1", game.Log);
	}

	[Fact]
	public void SaveProfileStoresTheProfilesOnTheDeviceAndInTheSaveRowThenAnswersTrue()
	{
		using Game game = new Game();
		game.Run("wait 8");
		((PlayerProfile)Local.GetProfile(typeof(PlayerProfile))).Money = 77;
		bool? answer = null;
		// The assertion below expects the callback to have set answer by the time Engine.Call
		// returns.
		Engine.Call(() => Cloud.SaveProfile(ok => answer = ok));

		Assert.True(answer);
		Assert.Contains("<Money>77</Money>", File.ReadAllText(Path.Combine(game.Data, "PlayerProfile.xml")));
		// Blocks on the query for the signed-in user's Save row, whose columns hold the serialized
		// profiles.
		ParseObject save = ParseObject.GetQuery("Save").WhereEqualTo("uid", NorriLix.Social.UserID).FirstAsync().Result;
		Assert.Contains("<Money>77</Money>", save.Get<string>("PlayerProfile"));
		Assert.Contains("AchievementProfileData", save.Get<string>("AchievementProfile"));
	}
}
