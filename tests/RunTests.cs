/*
 * Drives the game through scripted input commands to check a run from the lobby into the fight,
 * and then the fight's rules. Most tests build their Game through Play. Play waits in the lobby
 * and lets the test edit configs or the profile. It then taps into the run scene and lets the test
 * change scene objects there, before paging through the tutorial and closing the boss dialogue.
 * Tests then read the singleton controllers' Instance fields, moving time on with "wait" commands
 * or by polling with RunUntil.
 */
using System;
using System.Linq;
using NorriLix;
using UnityEngine;
using Xunit;

/// <summary>The run: from the lobby's GoToGamePlay through the tutorial and the intro into the fight.</summary>
public class RunTests
{
	/// <summary>
	/// Casts whatever Local.GetConfig returns for the type, so a mismatched type throws
	/// InvalidCastException. Tests change the returned object inside Play's edit step, which runs
	/// before GoToGamePlay starts the run.
	/// </summary>
	internal static T Config<T>() where T : BentoConfig
	{
		return (T)Local.GetConfig(typeof(T));
	}

	/// <summary>A panel the code shows by moving it to the origin.</summary>
	internal static bool Shown(GameObject panel)
	{
		// Unity's Vector3 == compares within a small tolerance, so a panel a hair off the origin
		// still counts as shown.
		return panel.transform.localPosition == Vector3.zero;
	}

	/// <summary>
	/// A run started from the lobby as the player starts it, played to the fight. seed puts files in the data folder;
	/// edit changes the loaded configs or profile before the run; inScene runs once the run scene has loaded.
	/// </summary>
	internal static Game Play(Action edit = null, Action inScene = null, Action<string> seed = null)
	{
		// seed goes to the constructor so its files are in the data folder before the game starts
		// reading them.
		Game game = new Game(seed);
		// The edit step comes after this wait and before GoToGamePlay, so config and profile
		// changes reach the run being started.
		game.Run("wait 9");
		edit?.Invoke();
		// The second's wait lets the run scene load, so inScene finds the run's Instance objects
		// rather than the lobby's.
		game.Run("tap LobbyController.ShowPowerupPopup", "tap LobbyController.GoToGamePlay", "wait 1");
		inScene?.Invoke();
		// Three NextPage taps end the tutorial. The 10 s cover the hero's and boss's walk-ins; the
		// first test checks the boss arrives after 2 + 8 s. Closing the dialogue and waiting 1.5 s
		// reaches GAMEPLAY.
		game.Run("tap GamePlayTutorial.NextPage", "tap GamePlayTutorial.NextPage", "tap GamePlayTutorial.NextPage", "wait 10",
			"tap GamePlayDialogueController.CloseDialogue", "wait 1.5");
		return game;
	}

	/// <summary>Runs until the condition holds, a tenth of a second at a time; false if it never did.</summary>
	internal static bool RunUntil(Game game, Func<bool> condition, double seconds)
	{
		// Checks before each step, so a condition already true costs no time. About seconds / 0.1
		// steps run, each advancing the game 0.1 s.
		for (double t = 0; t < seconds; t += 0.1)
		{
			if (condition())
				return true;
			game.Run("wait 0.1");
		}
		// One last check after the final step catches a condition that became true during it;
		// false only if it still fails here.
		return condition();
	}

	/// <summary>The dropped items on screen.</summary>
	static ItemDropScript[] Drops()
	{
		// GetComponentsInChildren without includeInactive skips inactive objects, so only active
		// drops under itemPanel are counted.
		return SpawnController.Instance.itemPanel.GetComponentsInChildren<ItemDropScript>();
	}

	[Fact]
	public void ARunPlaysTheTutorialTheHeroAndBossWalkInsThePrisonTheDialogueAndTheBossBarThenTheFight()
	{
		using Game game = new Game();
		// Plays the run step by step rather than through Play, so each stage can be checked as it
		// is reached.
		game.Run("wait 9", "tap LobbyController.ShowPowerupPopup", "tap LobbyController.GoToGamePlay", "wait 1");
		GamePlayTutorial tutorial = GamePlayTutorial.Instance;
		Assert.Equal("RobotChick1", Application.loadedLevelName);
		Assert.Equal(tutorial.textPages[0], tutorial.lb.text);
		// While the tutorial is up, a tap on UseSkill is refused: the command's log reports the
		// control as disabled.
		Assert.Contains("disabled", game.Run("tap SkillController.UseSkill"));

		// Two taps move from page 0 to page 2.
		game.Run("tap GamePlayTutorial.NextPage", "tap GamePlayTutorial.NextPage");
		Assert.Equal(tutorial.textPages[2], tutorial.lb.text);
		// The third tap ends the tutorial. Two seconds later the hero stands at x -450 with its
		// collider off, so nothing can hit it during the walk-in.
		game.Run("tap GamePlayTutorial.NextPage", "wait 2");
		Assert.Equal(-450f, PlayerController.Instance.transform.localPosition.x);
		Assert.False(PlayerController.Instance.GetComponent<Collider>().enabled);
		Assert.Equal("STAGE 1", TopUIGameplayController.Instance.bossNameLB.text);

		// At 10 s the boss is at x 400, and the prison's Play trigger is set. All three
		// start-bullet items show. The dialogue line is one of RobotChick's configured lines, and
		// the state is still ANIMATION.
		game.Run("wait 8");
		Assert.Equal(400f, BChickController.Instance.transform.localPosition.x);
		Assert.Contains("Play", AnimationPrison.Instance.GetComponent<Animator>().triggers);
		StartBulletController start = StartBulletController.Instance;
		Assert.All(new[] { start.rBulletItem, start.yBulletItem, start.bBulletItem }, item => Assert.True(item.mainGroup.activeSelf));
		Assert.Contains(GamePlayDialogueController.Instance.dialogueLB.text, Config<BossDialogueConfig>().BossDialogueDataList.Single(d => d.Name == "RobotChick").Dialogues);
		Assert.Equal(GamePlayState.ANIMATION, GamePlayController.Instance.state);

		// Only closing the dialogue and waiting 1.5 s moves to GAMEPLAY. The boss bar is then
		// full, the stage-name group is hidden, and the hero's collider is back on.
		game.Run("tap GamePlayDialogueController.CloseDialogue", "wait 1.5");
		Assert.Equal(GamePlayState.GAMEPLAY, GamePlayController.Instance.state);
		Assert.Equal(1f, TopUIGameplayController.Instance.bossBar.value);
		Assert.False(TopUIGameplayController.Instance.bossNameGroup.activeSelf);
		Assert.True(PlayerController.Instance.GetComponent<Collider>().enabled);
	}

	[Fact]
	public void TheHeroMovesWithinTheScreenAndItsPooledBulletsHitTheBossTheMinionsAndTheHelpers()
	{
		using Game game = Play(() => Config<EnemyAssistConfig>().enemyDataList[0].HasSailor = true);
		Transform hero = PlayerController.Instance.transform;
		// Two seconds of holding up pins the hero at y 290, the top of its range.
		game.Run("hold UpArrow", "wait 2");
		Assert.Equal(290f, hero.localPosition.y);
		// 5 units a frame: 58 frames down to the boss's line.
		game.Run("release UpArrow", "hold DownArrow", "wait 0.9667", "release DownArrow", "hold Space");
		Assert.Equal(0f, hero.localPosition.y);

		// Objects at y 10000 or more are not counted; only candies in play match.
		bool candy() => Engine.AllObjects().Any(g => g.GetComponent<CandyDropScript>() != null && g.transform.localPosition.y < 10000);
		// Firing for up to 12 s must hurt the boss and kill a minion, and shooting the sailor
		// helper must leave a candy.
		Assert.True(RunUntil(game, () => BChickController.Instance.hp < 100 && candy() && ScoreController.Instance.killMiniChick > 0, 12));
		// Bullets come from a pool: while firing, the bullet panel holds between 1 and 5 of them.
		Assert.InRange(FireController.Instance.bulletPanel.transform.childCount, 1, 5);
	}

	[Fact]
	public void AColourPickupGivesLimitColorBulletRoundsAndOnlyTheBossWeakColourDamagesIt()
	{
		using Game game = Play();
		BChickController boss = BChickController.Instance;
		TopUIGameplayController top = TopUIGameplayController.Instance;
		Assert.Equal(EnemyColor.red, boss.currentWeakColor);
		// Half a second upward takes the red start-bullet item: 20 red rounds, and the blue item
		// disappears.
		game.Run("hold UpArrow", "wait 0.5", "release UpArrow");
		Assert.Equal(EnemyColor.red, FireController.Instance.currentBulletColor);
		Assert.Equal("x20", top.bulletCntLB.text);
		Assert.False(StartBulletController.Instance.bBulletItem.mainGroup.activeSelf);

		// Back on the boss's line, the hero fires until red stops being the boss's weak colour.
		game.Run("hold DownArrow", "wait 0.5", "release DownArrow", "hold Space");
		Assert.True(RunUntil(game, () => boss.currentWeakColor != EnemyColor.red, 5));
		int hits = ScoreController.Instance.cntRedBullet;
		// The label reads "xN", so Substring(1) gives the rounds left. For example, with 12 left
		// the hits must lie between 5 and 8.
		Assert.InRange(hits, 5, 20 - int.Parse(top.bulletCntLB.text.Substring(1))); // no more than the rounds fired
		// Each red hit costs the boss 4 hp and scores 100. For example, 6 hits leave 76 hp and 600
		// red score.
		Assert.Equal(100 - 4 * hits, boss.hp);
		Assert.Equal(100 * hits, ScoreController.Instance.redBulletScore);

		// Once the weak colour has moved on, red shots raise the barrier and the boss's hp no
		// longer changes.
		Assert.True(RunUntil(game, () => boss.anim.barrier.gameObject.activeSelf, 1));
		Assert.Equal(100 - 4 * hits, boss.hp);
		// When the rounds run out, the gun falls back to white and the label shows x0.
		Assert.True(RunUntil(game, () => FireController.Instance.currentBulletColor == EnemyColor.white, 4));
		Assert.Equal("x0", top.bulletCntLB.text);
	}

	[Theory]
	[InlineData("RobotChick", "RobotChick", 3, 4)]
	[InlineData("RobotCow", "RobotCow", 3, 4)]
	[InlineData("RobotCow", "CapeCow", 3, 4)]
	[InlineData("RobotCow", "SeaCow", 3, 4)]
	[InlineData("RobotSheep", "SheepRobot1", 3, 0)]
	[InlineData("RobotSheep", "SheepRobot2", 0, 4)]
	public void EachBossAttackHitsAHeroHeldStill(string name, string animName, int moveDelay, int fireDelay)
	{
		// The delays choose the sheep's attack: the charge (MinDelay1) or the bombs (MinDelay2).
		using Game game = Play(() =>
		{
			BossData first = Config<BossConfig>().bossDataList[0];
			(first.Name, first.AnimName, first.MinDelay1, first.MinDelay2) = (name, animName, moveDelay, fireDelay);
		}, () => SpawnController.Instance.maxEnemy = 0);
		// inScene sets maxEnemy to 0, so no minions spawn and only the boss's attack can cost the
		// hero hp from its starting 9. The hero never moves from its start spot.
		Assert.True(RunUntil(game, () => PlayerController.Instance.hp < 9, 30));
	}

	[Fact]
	public void TheChickSwaysForItsWholePreAttackClipThenSweepsAndHitsMeanwhileLeaveItAttackingTillItIsBack()
	{
		// A chick with a 2 s pre-attack clip and no attack clip, which colourless shots hurt; no minion in the config.
		using Game game = Play(() =>
		{
			// NoBulletColor 1 is what lets the white shots fired below hurt this boss.
			Config<BossConfig>().bossDataList[0].NoBulletColor = 1;
			Config<EnemyConfig>().enemyDataList.Clear();
		}, () => (BChickController.Instance.anim.preAttack.frames, BChickController.Instance.anim.attack) = (60, null));
		SpawnController spawn = SpawnController.Instance;
		// The pools fill all the same: 10 minions of each kind, 2 items.
		int minions = Enumerable.Range(0, spawn.transform.childCount).Count(i => spawn.transform.GetChild(i).GetComponent<EnemyController>() != null);
		Assert.Equal((30, 2), (minions, spawn.itemPanel.transform.childCount));
		BChickController boss = BChickController.Instance;
		game.Run("hold Space");
		// Firing starts, then the test waits for the attack.
		Assert.True(RunUntil(game, () => boss.currentState == EnemyState.ATTACK, 8));
		// 1.2 s into the 2 s clip the boss still sways near its spot at x 400, and it is still
		// attacking.
		game.Run("wait 1.2");
		Assert.InRange(boss.transform.localPosition.x, 300, 500);
		Assert.Equal(EnemyState.ATTACK, boss.currentState);
		// The sweep follows the clip: the boss crosses x 0 while it is still in ATTACK.
		Assert.True(RunUntil(game, () => boss.transform.localPosition.x < 0, 2.5));
		Assert.Equal(EnemyState.ATTACK, boss.currentState);
		// ATTACK ends only when the boss is back at x 400 in IDLE. By then, white hits have taken
		// between 5 and 50 hp.
		Assert.True(RunUntil(game, () => boss.currentState != EnemyState.ATTACK, 5));
		Assert.Equal((EnemyState.IDLE, 400f), (boss.currentState, boss.transform.localPosition.x));
		Assert.InRange(boss.hp, 50, 95);
	}

	[Fact]
	public void ThePrisonNeverAttacks()
	{
		using Game game = Play(() => (Config<BossConfig>().bossDataList[0].Name, Config<BossConfig>().bossDataList[0].AnimName) = ("Prison", "Prison"),
			() => SpawnController.Instance.maxEnemy = 0);
		// Twenty seconds with no minions, against the Prison boss, leave the hero at its full 9
		// hp.
		game.Run("wait 20");
		Assert.Equal(9, PlayerController.Instance.hp);
	}

	[Fact]
	public void MinionsComeAlongTheirPathsOutOfTheirEggsAndWhenShotPayScoreExpAndDropABulletOfTheirColour()
	{
		// One path in the settings: every minion takes it.
		using Game game = Play(() => Config<SettingConfig>().PathIDList.RemoveAt(1));
		// The first minion starts at path 0's spawn point with its egg whole.
		Assert.True(RunUntil(game, () => SpawnController.Instance.ActiveMiniChickList.Count == 1, 3));
		MiniChickController first = SpawnController.Instance.ActiveMiniChickList[0];
		Assert.Equal(PathManager.Instance.pathList[0].spawnPoint.transform.position, first.transform.position);
		Assert.Equal(first.maxEggHp, first.eggHp);

		game.Run("hold Space");
		// The test fires until exactly one kill, then stops, so only one minion is dead.
		Assert.True(RunUntil(game, () => ScoreController.Instance.killMiniChick == 1, 15));
		game.Run("release Space");
		// The dead minion stays in the active list with hp at or below 0 and its egg broken.
		MiniChickController killed = SpawnController.Instance.ActiveMiniChickList.Single(m => m.hp <= 0);
		Assert.Equal(0, killed.eggHp);
		// One minion kill pays 100 score, 5 character exp and 2 player exp.
		Assert.Equal((100, 5, 2), (ScoreController.Instance.score, ScoreController.Instance.characterExp, ScoreController.Instance.playerExp));
		// The chick plays its hurt and die clips before it drops the bullet and falls.
		MiniChickAnimationScript chick = new[] { killed.anim.red, killed.anim.yellow, killed.anim.blue }.Single(c => c.gameObject.activeSelf);
		// No drop yet: the die clip starts within 0.5 s, and the drop follows within another 0.5
		// s.
		Assert.Empty(Drops());
		Assert.True(RunUntil(game, () => chick.die.gameObject.activeSelf, 0.5));
		Assert.True(RunUntil(game, () => Drops().Length == 1, 0.5));
		ItemDropScript drop = Drops().Single();
		// The drop is a bullet in the dead minion's colour.
		Assert.Equal((ItemType.BULLET, killed.currentColor), (drop.itemType, drop.itemBullet.currentColor));
		// Another minion takes the freed place within 5 s.
		Assert.True(RunUntil(game, () => SpawnController.Instance.ActiveMiniChickList.Any(m => m != killed), 5));
	}

	[Fact]
	public void AShotMiniCowPlaysItsHurtAndDieClipsBeforeItDropsABulletAndFalls()
	{
		using Game game = Play(() => (Config<BossConfig>().bossDataList[0].Name, Config<BossConfig>().bossDataList[0].AnimName) = ("RobotCow", "RobotCow"));
		// Same order as the chick test, run against the cow boss's minions.
		game.Run("hold Space");
		Assert.True(RunUntil(game, () => ScoreController.Instance.killMiniCow == 1, 15));
		game.Run("release Space");
		MiniCowController killed = SpawnController.Instance.ActiveMiniCowList.Single(m => m.hp <= 0);
		MiniCowAnimationScript cow = new[] { killed.anim.red, killed.anim.yellow, killed.anim.blue }.Single(c => c.gameObject.activeSelf);
		Assert.Empty(Drops());
		Assert.True(RunUntil(game, () => cow.die.gameObject.activeSelf, 0.5));
		Assert.True(RunUntil(game, () => Drops().Length == 1, 0.5));
	}

	[Fact]
	public void AMinionKnockedBackByTheHeroAtAnotherDepthGoesOnAlongItsPathAndStunnedMinionsThatDieStayOffTheirPaths()
	{
		using Game game = Play();
		// The hero a little nearer the camera than the minions.
		PlayerController.Instance.transform.localPosition += new Vector3(0, 0, -10);
		MiniChickController Bumped() => SpawnController.Instance.ActiveMiniChickList.FirstOrDefault(m => m.isBump);
		// Waits for the hero to bump a minion. The bump ends within a second, and the minion is
		// back on its path.
		Assert.True(RunUntil(game, () => Bumped() != null, 10));
		MiniChickController minion = Bumped();
		Assert.True(RunUntil(game, () => !minion.isBump, 1));
		Assert.True(minion.isMovingByPath);

		// Nothing stuns a minion yet (Stun has no caller): stunned minions that die at the boss's fall stay down.
		MiniChickController[] stunned = SpawnController.Instance.ActiveMiniChickList.ToArray();
		// A 0.5 s stun, then 100 special damage to fell the boss. A second later none of these
		// minions moves along a path.
		Array.ForEach(stunned, m => m.Stun(0.5f));
		BChickController.Instance.SpecialDamage(100);
		game.Run("wait 1");
		Assert.All(stunned, m => Assert.False(m.isMovingByPath));
	}

	[Fact]
	public void TheBossFallStopsTheTitanOnAStageWithBothHelpersAndAHelperShotDownOrStoppedDoesNoMore()
	{
		// Kept outside the lambda so later steps can switch the same stage's helpers on and off.
		EnemyAssistData stage = null;
		using Game game = Play(() => (stage = Config<EnemyAssistConfig>().enemyDataList[0]).HasTitan = true, () => SpawnController.Instance.maxEnemy = 0);
		EnemyAssistController assist = EnemyAssistController.Instance;
		// Flying keeps helpers below y 10000, the ones in play. Count counts log lines equal to
		// the given text.
		T[] Flying<T>() where T : EnemyAssistScript => assist.gameObject.GetComponentsInChildren<T>().Where(a => a.transform.localPosition.y < 10000).ToArray();
		int Count(string log, string line) => log.Split('\n').Count(l => l == line);
		// The stage has sailors too; the titan was the pick.
		stage.HasSailor = true;
		// Exactly one titan flies, even though the stage now allows sailors as well.
		Assert.Single(Flying<EnemyAssistTitonScript>());
		// The boss's fall clears every flying helper within 1.1 s.
		BChickController.Instance.SpecialDamage(100);
		game.Run("wait 1.1");
		Assert.Empty(Flying<EnemyAssistScript>());

		// A titan stopped before it drops its poop drops none (Stop has no caller yet).
		stage.HasSailor = false;
		// With only the titan allowed, a fresh assist is invoked and stopped after 0.1 s; the next
		// 2 s of log hold no ActivePoop line.
		assist.CheckAndInvokeAssist();
		game.Run("wait 0.1");
		Flying<EnemyAssistTitonScript>().Single().Stop();
		Assert.Equal(0, Count(game.Run("wait 2"), "ActivePoop"));

		// Two fatal hits in one step, as from two bullets that reach a sailor together: one death, one candy.
		(stage.HasSailor, stage.HasTitan) = (true, false);
		// Only sailors are allowed now. Two fatal OnDamage calls on one sailor add a single
		// SpawnCandy line to the log.
		assist.CheckAndInvokeAssist();
		Assert.True(RunUntil(game, () => Flying<EnemyAssistSailormoonScript>().Length == 1, 2));
		EnemyAssistScript sailor = Flying<EnemyAssistSailormoonScript>().Single();
		int candies = Count(game.Log, "SpawnCandy");
		sailor.OnDamage(100);
		sailor.OnDamage(100);
		Assert.Equal(candies + 1, Count(game.Log, "SpawnCandy"));
	}

	[Fact]
	public void PreRunBoostsScore100EachTheShieldHoldsThePowerUpDoublesShotsFor15SecondsAndTheFuelDoesNotDrain()
	{
		using Game game = Play(() => Game.Player.InventoryBoostupList.AddRange(new[] { "shield", "powerup", "fuel" }.Select(id => new InventoryItemData { Id = id, Amount = 1 })));
		// Three boosts of amount 1 each: the score starts at 300 and each amount drops to 0. The
		// shield shows, and colour damage is doubled from 2 to 4.
		Assert.Equal(300, ScoreController.Instance.Score);
		Assert.All(Game.Player.InventoryBoostupList, boost => Assert.Equal(0, boost.Amount));
		Assert.True(SpecialController.Instance.shieldObj.activeSelf);
		Assert.Equal(4, FireController.Instance.bulletColorDamage);

		// After 15 s the shield has kept hp at 9 and fuel at 200, and the power-up's doubling has
		// ended.
		game.Run("wait 15");
		Assert.Equal((9, 200), (PlayerController.Instance.hp, PlayerController.Instance.fuel));
		Assert.Equal(2, FireController.Instance.bulletColorDamage);
	}

	[Fact]
	public void PauseStopsTheBossTheMinionsAndTheBackgroundUntilResume()
	{
		using Game game = Play();
		// The 4 s wait lets minions come on screen before the pause.
		game.Run("wait 4", "tap PauseController.Pause");
		Transform[] moving = SpawnController.Instance.ActiveMiniChickList.Select(m => m.transform)
			.Concat(new[] { BChickController.Instance.transform, ScreenRobotChickenController.Instance.bg1Obj.transform }).ToArray();
		Vector3[] at = moving.Select(t => t.localPosition).ToArray();
		// The boss and the background make two entries, so 3 to 5 means one to three minions are
		// tracked.
		Assert.InRange(at.Length, 3, 5);

		game.Run("wait 1");
		// A second of pause leaves every tracked position unchanged.
		Assert.Equal(at, moving.Select(t => t.localPosition));
		game.Run("tap PauseController.Resume", "wait 0.5");
		// Array.IndexOf pairs each transform with the spot recorded for it. Half a second after
		// Resume, every one of them has moved.
		Assert.All(moving, t => Assert.NotEqual(at[Array.IndexOf(moving, t)], t.localPosition));
	}

	[Fact]
	public void TheHeroStatsAreItsConfigValuesPlusBoughtStepsTimesItsBaseStats()
	{
		using Game game = new Game();
		game.Run("wait 9");
		HeroProfileData noon = Game.Player.GetHeroProfileDataByNameID("noon");
		(noon.Natk, noon.Nhp, noon.Nenergy) = (1, 2, 3);
		game.Run("tap LobbyController.ShowPowerupPopup", "tap LobbyController.GoToGamePlay", "wait 1");

		// noon_1: Atk 2, HP 3, Energy 10; base 2, 3, 20.
		PlayerController hero = PlayerController.Instance;
		// The hero's damage, hp and fuel come out as 6, 15 and 260; max hp and max fuel match the
		// starting values.
		Assert.Equal((6, 15, 15, 260, 260), (hero.Damage, hero.hp, hero.maxHP, hero.fuel, hero.maxFuel));
		// Exactly one ship is active: noon's. FireController fires from that ship's firePos
		// object.
		CharacterAnimationControl ship = hero.shipList.Single(s => s.gameObject.activeSelf);
		Assert.Equal(PlayerType.noon, ship.playerType);
		Assert.Same(ship.firePos, FireController.Instance.firePos);
	}

	[Fact]
	public void DamageIsIgnoredWhileImmortalOrBehindAShieldAndTheSkillShieldCountsTheHitsItTakes()
	{
		using Game game = Play();
		PlayerController hero = PlayerController.Instance;
		// Each of these three guards ignores a hit: Immortal, the start shield flag and the
		// item-skill shield flag. The hero keeps all 9 hp.
		hero.Immortal();
		hero.OnDamage(1, null);
		hero.BackToNormal();
		SpecialController.Instance.isStartShield = true;
		hero.OnDamage(1, null);
		SpecialController.Instance.isStartShield = false;
		ItemSkillSpecialController.Instance.isShieldStart = true;
		hero.OnDamage(1, null);
		ItemSkillSpecialController.Instance.isShieldStart = false;
		Assert.Equal(9, hero.hp);

		SkillController skill = SkillController.Instance;
		// pajoy's skill shield takes three hits and then ends, so IsUsingSkill is false. The
		// fourth hit costs 1 hp.
		skill.SetupSkill(Config<SkillConfig>().GetSkillDataByID("pajoy_skill"), 100);
		skill.UseSkill();
		for (int i = 0; i < 3; i++)
			hero.OnDamage(1, null);
		Assert.Equal((9, false), (hero.hp, skill.IsUsingSkill));
		hero.OnDamage(1, null);
		Assert.Equal(8, hero.hp);
	}

	[Fact]
	public void AtHpOrFuelZeroTheHeroIsOutTheNextChosenHeroWalksInAndAfterTheLastTheRunIsLost()
	{
		using Game game = Play(() =>
		{
			// Adds pajoy as a second chosen hero, which the profile also owns.
			Game.Player.SelectedHeroList.Add("pajoy");
			Game.Player.InventoryHeroList.Add(new HeroProfileData { Id = "pajoy_1", NameId = "pajoy", Level = 1 });
		});
		PlayerController hero = PlayerController.Instance;
		// Losing noon's 9 hp brings pajoy in at once with 12 hp, at its walk-in start x -771.63.
		// The state stays ANIMATION for up to 1.5 s.
		hero.OnDamage(9, null);
		Assert.Equal((PlayerType.pajoy, 12, -771.63f), (hero.currentPlayer, hero.hp, hero.transform.localPosition.x));
		Assert.Equal(GamePlayState.ANIMATION, GamePlayController.Instance.state);
		game.Run("wait 1.5");
		Assert.Equal(GamePlayState.GAMEPLAY, GamePlayController.Instance.state);

		// Fuel 1 runs out within 1.1 s. With no hero left the run ends, and the hire panel moves
		// to the origin. Skip then shows the result.
		hero.fuel = 1;
		game.Run("wait 1.1");
		Assert.Equal(GamePlayState.END, GamePlayController.Instance.state);
		Assert.Equal(Vector3.zero, HireHeroController.Instance.transform.localPosition);
		game.Run("tap HireHeroController.Skip");
		Assert.True(ResultController.Instance.resultObj.activeSelf);
	}

	[Fact]
	public void WeakColourHitsDealDoubleAndScoreOthersHitTheBarrierColourlessHalvesWhereAllowedAndThePrisonTakesAnyColour()
	{
		using (Game game = Play(() => Config<BossConfig>().bossDataList[0].NoBulletColor = 1))
		{
			BChickController chick = BChickController.Instance;
			// A red weak-colour hit of 2 deals 4 and scores 100. A blue hit raises the barrier
			// with no hp lost, and a white hit of 3 takes 1.
			chick.OnDamageBoss(EnemyColor.red, 2);
			Assert.Equal((96, 100), (chick.hp, ScoreController.Instance.redBulletScore));
			chick.OnDamageBoss(EnemyColor.blue, 2);
			Assert.Equal(96, chick.hp);
			Assert.True(chick.anim.barrier.gameObject.activeSelf);
			chick.OnDamageBoss(EnemyColor.white, 3);
			Assert.Equal(95, chick.hp);
		}
		using (Game game = Play(() => (Config<BossConfig>().bossDataList[0].Name, Config<BossConfig>().bossDataList[0].AnimName) = ("Prison", "Prison")))
		{
			BPrisonController prison = BPrisonController.Instance;
			// The prison takes a blue hit of 2 at full value and still credits 100 to the red
			// score.
			prison.OnDamageBoss(EnemyColor.blue, 2);
			Assert.Equal((98, 100), (prison.hp, ScoreController.Instance.redBulletScore));
		}
	}

	[Fact]
	public void OneRollPicksAtMostOneItemBesideTheBulletAndEachPickupDoesItsWork()
	{
		using Game game = Play(() => Config<ItemDropConfig>().ItemDropDataList.ForEach(d => d.chance = 0), () => SpawnController.Instance.maxEnemy = 0);
		ItemDropData[] chances = Config<ItemDropConfig>().ItemDropDataList.ToArray();
		PlayerController hero = PlayerController.Instance;
		hero.Immortal();
		void Drop(int item)
		{
			// A chance of 100 forces that item, so the roll adds it beside the bullet. Each drop
			// is made at the hero, and the 0.1 s wait lets the hero pick it up.
			if (item >= 0)
				chances[item].chance = 100;
			SpawnController.Instance.DropItem(hero.transform.position, EnemyColor.blue);
			Assert.Equal(item >= 0 ? 2 : 1, Drops().Length);
			game.Run("wait 0.1");
			if (item >= 0)
				chances[item].chance = 0;
		}

		// A bullet-only drop in blue turns the gun blue.
		Drop(-1);
		Assert.Equal(EnemyColor.blue, FireController.Instance.currentBulletColor);
		// LostHp(2) takes hp from 9 to 7; item 0 then heals it to 8.
		hero.LostHp(2);
		game.Run("wait 3");
		Drop(0);
		Assert.Equal(8, hero.hp);
		game.Run("wait 3");
		// Fuel set to 100; item 1 adds 20.
		hero.fuel = 100;
		Drop(1);
		Assert.Equal(120, hero.fuel);
		game.Run("wait 3");
		Drop(2);
		// Item 2 shows the hero's double-score icon, unless the top UI's main character sprite is
		// not noon.
		Assert.True(hero.scoreXTwoIcon.activeSelf || TopUIGameplayController.Instance.mainChar.spriteName != "noon");

		// Two drops away from the hero: the two items beyond the pool join it in the item panel.
		chances[0].chance = 100;
		// Each drop at the origin, away from the hero, leaves a bullet and an item, making 4 drops
		// in the panel.
		SpawnController.Instance.DropItem(Vector3.zero, EnemyColor.red);
		SpawnController.Instance.DropItem(Vector3.zero, EnemyColor.red);
		Assert.Equal(4, Drops().Length);
	}
}
