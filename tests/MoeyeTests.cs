using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The Moeye prototype scene, driven by its keys.</summary>
public class MoeyeTests
{
	[Fact]
	public void MinionsSpawnOnTheBackgroundAndTheKeysMoveTheBossSweepTheHandsAndThrowTheStones()
	{
		using Game game = new Game();
		game.Run("wait 8", "load Moeye", "wait 3");
		MiniMoeyeController minion = game.Find<MiniMoeyeController>();
		Assert.NotNull(minion);
		Assert.InRange(minion.transform.localPosition.x, -630, 630);
		Assert.InRange(minion.transform.localPosition.y, -200, 350);

		MoeyeController boss = MoeyeController.Instance;
		game.Run("key M", "wait 2.5");
		Assert.Equal(new Vector3(-358, 189, 0), boss.transform.localPosition);
		Assert.True(boss.idle.activeSelf && !boss.move.activeSelf);

		// The boss stands left, so the hands sweep from the left: the first comes down on the hero, once a pass.
		game.Run("key H");
		Assert.True(boss.down.activeSelf);
		Assert.Contains("Finish", game.Run("wait 4"));
		Assert.Equal(40, PlayerController.Instance.hp);
		Assert.True(boss.idle.activeSelf);

		game.Run("key S", "wait 1");
		MoeyeStoneController stones = MoeyeStoneController.Instance;
		Assert.True(stones.leftOpenStone.gameObject.activeSelf);
		game.Run("wait 4");
		MoeyeStoneScript[] thrown = stones.parentObj.GetComponentsInChildren<MoeyeStoneScript>();
		Assert.Equal(3, thrown.Length);
		Assert.All(thrown.Zip(stones.positionObjList), p => Assert.True(p.First.transform.position == p.Second.transform.position));
		Assert.False(stones.leftOpenStone.gameObject.activeSelf || stones.leftCloseStone.gameObject.activeSelf);

		// A second sweep plays as the first: the boss bends down before the hands come, each hand comes down three
		// times, and the boss rises before it idles. It takes the hero out; the prototype has no run to end.
		Assert.DoesNotContain("Finish", game.Run("key H", "wait 2.2"));
		Assert.Contains("Finish", game.Run("wait 0.15"));
		Assert.True(boss.up.activeSelf);
		game.Run("wait 1.65");
		Assert.True(boss.idle.activeSelf);
		Assert.Equal(0, PlayerController.Instance.hp);
		Assert.DoesNotContain("Exception", game.Log);
	}
}
