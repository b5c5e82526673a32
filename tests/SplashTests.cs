/*
 * Steps the game clock through the splash and checks the white overlay's alpha, the loaded scene
 * and the log at each step.
 */
using UnityEngine;
using Xunit;

public class SplashTests
{
	[Fact]
	public void SplashFadesToWhiteThenLoadsTitleAtSevenPointTwoSeconds()
	{
		using Game game = new Game();
		UISprite white = game.Find<InitController>().whiteObj.GetComponent<UISprite>();

		game.Run("wait 5");
		Assert.Equal(0f, white.alpha);
		game.Run("wait 2.15");
		Assert.Equal(1f, white.alpha);
		Assert.Equal("Init", Application.loadedLevelName);
		Assert.DoesNotContain("== Title", game.Log);

		// 7.15 plus 0.1 seconds passes the 7.2 second mark, so Title loads.
		game.Run("wait 0.1");
		Assert.Equal("Title", Application.loadedLevelName);
		Assert.Contains("== Title", game.Log);
	}
}
