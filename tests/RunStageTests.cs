using System.IO;
using System.Linq;
using NorriLix;
using UnityEngine;
using Xunit;
using static RunTests;

/// <summary>The run goes on: hero skills, helper powers, enemy helpers and fuel, the bonus stage, the next stage and rounds.</summary>
public class RunStageTests
{
	static BossEnemyController Boss()
	{
		switch (GamePlayController.Instance.bossType)
		{
			case BossType.ROBOTCHICK: return BChickController.Instance;
			case BossType.ROBOTCOW: return BCowController.Instance;
			case BossType.ROBOTSHEEP: return BSheepController.Instance;
			default: return BPrisonController.Instance;
		}
	}

	static void Friends(string data)
	{
		File.WriteAllText(Path.Combine(data, "social.json"), "{\"id\":\"me\",\"firstName\":\"Player\",\"lastName\":\"\",\"friends\":["
			+ "{\"id\":\"f1\",\"firstName\":\"Ann\",\"lastName\":\"Lee\"},{\"id\":\"f2\",\"firstName\":\"Bob\",\"lastName\":\"Ray\"}],\"gifts\":[]}");
	}

	[Fact]
	public void TheSkillButtonRunsTheHeroSkillWhileItsGateLastsAndTheBarAndButtonFollow()
	{
		using Game game = Play();
		SkillController skill = SkillController.Instance;
		Assert.True(RunUntil(game, () => SpawnController.Instance.ActiveMiniChickList.Any(m => m.CheckOnScreen()), 6));
		MiniChickController minion = SpawnController.Instance.ActiveMiniChickList.First(m => m.CheckOnScreen());
		int score = ScoreController.Instance.score;
		game.Run("tap SkillController.UseSkill");
		Assert.Equal(0.5f, TopUIGameplayController.Instance.skillBar.value);
		Assert.False(skill.skillBT.isEnabled);
		Assert.True(skill.skillGroup.activeSelf);

		// noon: the on-screen minions knocked out (out of their eggs first), a tenth of the boss's hp, 50 score.
		game.Run("wait 2");
		Assert.Equal(90, BChickController.Instance.hp);
		Assert.Equal(0, minion.eggHp);
		Assert.Equal(score + 50 + 100 * ScoreController.Instance.killMiniChick, ScoreController.Instance.score);
		Assert.True(skill.skillBT.isEnabled);
		Assert.False(skill.skillGroup.activeSelf);

		// The gate never recharges: after the second use the button stays off.
		game.Run("tap SkillController.UseSkill", "wait 2");
		Assert.Equal(0f, TopUIGameplayController.Instance.skillBar.value);
		Assert.Contains("is disabled", game.Run("tap SkillController.UseSkill"));
	}

	[Theory]
	[InlineData("pajoy")]
	[InlineData("heartrocker")]
	[InlineData("nak")]
	[InlineData("bear")]
	public void EachHeroSkillDoesItsWorkForItsTimeThenGivesTheButtonBack(string hero)
	{
		using Game game = Play(() =>
		{
			Game.Player.SelectedHeroList[0] = hero;
			Game.Player.InventoryHeroList.Add(new HeroProfileData { Id = hero + "_1", NameId = hero, Level = 1 });
		}, () => SpawnController.Instance.maxEnemy = 0);
		PlayerController player = PlayerController.Instance;
		SkillController skill = SkillController.Instance;
		BulletScript[] Bullets() => FireController.Instance.bulletPanel.GetComponentsInChildren<BulletScript>();
		player.fuel = 100;
		game.Run("tap SkillController.UseSkill", "hold Space", "wait 1");
		Assert.True(skill.IsUsingSkill);
		switch (hero)
		{
			case "pajoy":
				// Three hits taken, up to Amount, end the shield.
				for (int i = 0; i < 3; i++)
					player.OnDamage(1, null);
				Assert.Equal(player.maxHP, player.hp);
				break;
			case "heartrocker":
				// 30% of hp for 30% of fuel, and the boss burns.
				Assert.Equal((player.maxHP - player.maxHP * 30 / 100, 100 + player.maxFuel * 30 / 100 - 1), (player.hp, player.fuel));
				Assert.True(RunUntil(game, () => BChickController.Instance.hp < 100, 6));
				game.Run("wait 14");
				break;
			case "nak":
				Assert.Contains(Bullets(), b => b.direction == BulletScript.Direction.UPRIGHT);
				Assert.Contains(Bullets(), b => b.direction == BulletScript.Direction.DOWNRIGHT);
				game.Run("wait 5");
				break;
			case "bear":
				Assert.Contains(Bullets(), b => b._bulletColor == BChickController.Instance.currentWeakColor && b.damage == player.Damage);
				game.Run("wait 5");
				break;
		}
		Assert.False(skill.IsUsingSkill);
		Assert.False(skill.skillGroup.activeSelf);
		Assert.True(skill.skillBT.isEnabled);
		Assert.DoesNotContain("heartrocker_skill", game.Run("show"));
		if (hero == "heartrocker")
		{
			// The burn skill's button stays off at or below the 30% it costs.
			player.LostHp(player.hp - player.maxHP * 30 / 100);
			Assert.False(skill.skillBT.isEnabled);
		}
	}

	[Fact]
	public void ASkillDropRunsAnotherHerosPowerWithThatHerosPortraitNeverTheCurrentHeros()
	{
		using Game game = Play(() =>
		{
			Game.Player.SelectedHeroList[0] = "pajoy";
			Game.Player.InventoryHeroList.Add(new HeroProfileData { Id = "pajoy_1", NameId = "pajoy", Level = 1 });
			Config<BossConfig>().bossDataList[0].Name = "RobotCow";
			Config<ItemDropConfig>().ItemDropDataList.ForEach(d => d.chance = d.Name == "score1" ? 100 : 0);
		}, () => SpawnController.Instance.maxEnemy = 0);
		ItemSkillSpecialController helper = ItemSkillSpecialController.Instance;
		UISprite portrait = TopUIGameplayController.Instance.mainChar;
		BCowController boss = BCowController.Instance;
		for (int i = 0; i < 4 && portrait.spriteName == "pajoy"; i++)
		{
			SpawnController.Instance.DropItem(PlayerController.Instance.transform.position, EnemyColor.red);
			game.Run("wait 0.5");
		}
		Assert.NotEqual("pajoy", portrait.spriteName);
		Assert.True(helper.isBearStart || helper.isHRKStart || helper.isNakStart || helper.isShieldStart || boss.hp < boss.maxHp);

		// Each power in turn: noon's takes a tenth of the boss's hp at once; the others run until their time is up.
		string[] helpers = Enumerable.Range(0, 30).Select(i =>
		{
			int hp = boss.hp;
			helper.RandomSkill();
			if (portrait.spriteName == "noon")
				Assert.Equal(hp - boss.maxHp / 10, boss.hp);
			return portrait.spriteName;
		}).Distinct().OrderBy(n => n).ToArray();
		Assert.Equal(new[] { "bear", "heartrocker", "nak", "noon" }, helpers);
		Assert.True(helper.isBearStart && helper.isHRKStart && helper.isNakStart);
		game.Run("wait 0.3");
		Assert.Contains(FireController.Instance.bulletPanel.GetComponentsInChildren<BulletScript>(), b => b.skillType == SKILLTYPE.BURN);
	}

	[Fact]
	public void WithNoMinionOutTheNoonHelperStillHitsTheChick()
	{
		using Game game = Play(() =>
		{
			Game.Player.SelectedHeroList[0] = "pajoy";
			Game.Player.InventoryHeroList.Add(new HeroProfileData { Id = "pajoy_1", NameId = "pajoy", Level = 1 });
		}, () => SpawnController.Instance.maxEnemy = 0);
		BChickController boss = BChickController.Instance;
		// A skill drop's roll picks the helper; called until it is noon's, whose hit lands at once.
		int hp;
		do
		{
			hp = boss.hp;
			ItemSkillSpecialController.Instance.RandomSkill();
		} while (TopUIGameplayController.Instance.mainChar.spriteName != "noon");
		Assert.Equal(hp - boss.maxHp / 10, boss.hp);
	}

	[Fact]
	public void EachShotShowsTheMuzzleFlashAndACopiedBulletStartsStraight()
	{
		using Game game = Play(null, () => SpawnController.Instance.maxEnemy = 0);
		FireController fire = FireController.Instance;
		BulletScript[] Flying() => fire.bulletPanel.GetComponentsInChildren<BulletScript>();
		// A tap's release hides the flash; the next shot shows it again.
		game.Run("wait 0.5", "key Space", "wait 0.5", "hold Space", "wait 0.05");
		Assert.Equal(1f, fire.fireFx.Sprite.alpha);
		game.Run("release Space", "wait 2");

		// The nak and heartrocker helper streams fire together (as two skill drops start them). The first volley's
		// straight bullet strikes at once (as on a minion just ahead), so at the next volley the pool is dry and the
		// oldest bullet in flight is an angled one: the heartrocker's burning shot still flies straight.
		Assert.Empty(Flying());
		fire.StartNakSpecial();
		fire.StartHRKSpecial();
		Assert.True(RunUntil(game, () => Flying().Length == 4, 1));
		fire.ResetFire(Flying().Single(b => b.direction == BulletScript.Direction.RIGHT && b.skillType == SKILLTYPE.NONE));
		Assert.True(RunUntil(game, () => Flying().Count(b => b.skillType == SKILLTYPE.BURN) == 2, 1));
		Assert.All(Flying().Where(b => b.skillType == SKILLTYPE.BURN), b => Assert.Equal((BulletScript.Direction.RIGHT, 0f), (b.direction, b.transform.eulerAngles.z)));
	}

	[Fact]
	public void HelpersComeByStageHitTheHeroAreShotDownForCandyAndStopWhenTheBossFallsWhichLeavesFuel()
	{
		using Game game = Play(null, () => SpawnController.Instance.maxEnemy = 0);
		EnemyAssistController assist = EnemyAssistController.Instance;
		EnemyAssistScript[] Flying<T>() where T : EnemyAssistScript => assist.gameObject.GetComponentsInChildren<T>().Where(a => a.transform.localPosition.y < 10000).ToArray();
		PlayerController player = PlayerController.Instance;
		// Stage 1 has none; stage 2 sends sailors; stage 3 the titan, whose poop flies up at the hero.
		game.Run("wait 2");
		Assert.Empty(Flying<EnemyAssistScript>());
		GamePlayController.Instance.stageShow = 3;
		assist.CheckAndInvokeAssist();
		Assert.True(RunUntil(game, () => player.hp < 9, 4));
		Assert.Single(Flying<EnemyAssistTitonScript>());
		Assert.Empty(Flying<EnemyAssistSailormoonScript>());
		assist.Stop();
		GamePlayController.Instance.stageShow = 2;
		assist.CheckAndInvokeAssist();
		game.Run("hold Space");
		Assert.True(RunUntil(game, () => Flying<EnemyAssistSailormoonScript>().Length == 5, 3));
		Assert.Empty(Flying<EnemyAssistTitonScript>());

		// Each candy is worth 50, the eleventh too.
		player.Immortal();
		int score = ScoreController.Instance.score;
		for (int i = 0; i < 11; i++)
		{
			EnemyAssistSpawnItemController.Instance.DropCandy(player.transform.position);
			game.Run("wait 0.1");
		}
		Assert.InRange(ScoreController.Instance.score - score, 550, 700);

		player.fuel = 10;
		EnemyAssistSpawnItemController.Instance.EnergyRecoveryDrop(player.transform.position);
		// 30% of the fuel, less what drains (1 a second) meanwhile.
		Assert.True(RunUntil(game, () => player.fuel > 10, 2));
		Assert.InRange(player.fuel, 10 + player.maxFuel * 30 / 100 - 2, 10 + player.maxFuel * 30 / 100);

		Vector3 bossAt = BChickController.Instance.transform.position;
		BChickController.Instance.SpecialDamage(100);
		game.Run("wait 1.1");
		Assert.Empty(Flying<EnemyAssistScript>());
		EnergyRecoveryItem energy = EnemyAssistSpawnItemController.Instance.energyRecoveryItemPF;
		Assert.Equal((Vector2)bossAt, (Vector2)energy.transform.position);
		game.Run("wait 10");
		Assert.Equal(10000f, energy.transform.localPosition.y);
		Assert.Empty(Flying<EnemyAssistScript>());
	}

	[Fact]
	public void AFallenBossPaysOnceThenTheBonusStageWhoseItemsScoreAndWhoseEndBringsTheNextBossOnce()
	{
		using Game game = Play(null, () => SpawnController.Instance.maxEnemy = 0);
		PlayerController.Instance.Immortal();
		// No friends' board loaded (its query failed): the next stage comes all the same.
		CloudControl.Instance.TopFriend.Clear();
		// A hit after the kill (the noon skill's, say) pays nothing again.
		BChickController.Instance.SpecialDamage(100);
		BChickController.Instance.SpecialDamage(10);
		Assert.Equal((1, 1000), (ScoreController.Instance.killRoboChick, ScoreController.Instance.score));
		Assert.True(RunUntil(game, () => GamePlayController.Instance.state == GamePlayState.BONUSSTAGE, 4));
		Assert.Equal(2f, ScreenRobotChickenController.Instance.bgSpeed);
		Assert.True(ScreenRobotChickenController.Instance.snowflakeObj.activeSelf);
		int score = ScoreController.Instance.Score;

		// Five groups pass the hero, who touches one item of each; then the next boss comes.
		string log = game.Run("wait 4");
		Assert.Equal(score + 5 * 50, ScoreController.Instance.Score);
		Assert.Equal(0.5f, ScreenRobotChickenController.Instance.bgSpeed);
		Assert.Equal(BossType.ROBOTCOW, GamePlayController.Instance.bossType);
		log += game.Run("wait 6");
		Assert.Equal("STAGE 2", TopUIGameplayController.Instance.bossNameLB.text);
		Assert.Single(log.Split('\n'), l => l.Trim() == "NextStage");
	}

	[Fact]
	public void InGameBonusGroupsCome15SecondsIntoAStageAndAreCollectedWhenTheBossFalls()
	{
		using Game game = Play(null, () => SpawnController.Instance.maxEnemy = 0);
		PlayerController.Instance.Immortal();
		BonusGroupManager[] Flying() => BonusStageController.Instance.bonusStagePanelObj.GetComponentsInChildren<BonusGroupManager>().Where(g => g.transform.localPosition.y < 10000).ToArray();
		game.Run("wait 12.4");
		Assert.Empty(Flying());
		int score = ScoreController.Instance.Score;
		BChickController.Instance.SpecialDamage(100);
		game.Run("wait 2.7");
		Assert.NotEmpty(Flying());

		// The boss falls off with groups in flight: they are collected, and the bonus stage has only its own.
		Assert.True(RunUntil(game, () => GamePlayController.Instance.state == GamePlayState.BONUSSTAGE, 1));
		Assert.All(Flying(), g => Assert.StartsWith("bonusGroupPF", g.name));
		Assert.True(ScoreController.Instance.Score > score + 1000);
		Assert.True(RunUntil(game, () => GamePlayController.Instance.bossType == BossType.ROBOTCOW, 4));
		game.Run("wait 9", "tap GamePlayDialogueController.CloseDialogue", "wait 1.5");
		Assert.Equal(GamePlayState.GAMEPLAY, GamePlayController.Instance.state);
		game.Run("wait 15");
		Assert.Contains(Flying(), g => g.name.StartsWith("inGameBonusGroupPF"));
	}

	[Fact]
	public void AfterTheLastBossTheFreedFriendShowsAndClosingItStartsRoundTwoWithTheFirstBoss()
	{
		using Game game = Play(null, () => SpawnController.Instance.maxEnemy = 0, Friends);
		PlayerController.Instance.Immortal();
		for (int stage = 1; stage <= 4; stage++)
		{
			Assert.Equal("STAGE " + stage, TopUIGameplayController.Instance.bossNameLB.text);
			Boss().SpecialDamage(1000);
			if (stage < 4)
			{
				Assert.True(RunUntil(game, () => GamePlayController.Instance.stageShow == stage + 1, 8));
				game.Run("wait 6.5", "tap GamePlayDialogueController.CloseDialogue", "wait 1.5");
				Assert.Equal(GamePlayState.GAMEPLAY, GamePlayController.Instance.state);
			}
		}
		Assert.Equal(BossType.SPECIAL, GamePlayController.Instance.bossType);
		Assert.True(RunUntil(game, () => Shown(UIPrisoner.Instance.prisonerPanel), 8));
		Assert.Contains(UIPrisoner.Instance.nameLB.text, new[] { "Ann Lee", "Bob Ray" });

		game.Run("tap UIPrisoner.Close", "wait 0.5");
		Assert.Equal("ROUND 2", TopUIGameplayController.Instance.bossNameLB.text);
		Assert.Equal((BossType.ROBOTCHICK, 0), (GamePlayController.Instance.bossType, GamePlayController.Instance.BossIndex));
		game.Run("wait 1.5");
		Assert.Equal("STAGE 5", TopUIGameplayController.Instance.bossNameLB.text);
		Assert.Single(AnimationPrison.Instance.GetComponent<Animator>().triggers);
	}

	[Fact]
	public void WithNoFriendOnTheBoardThePrisonerIsNobodyAndThePlayGoesOn()
	{
		using Game game = new Game();
		game.Run("wait 9");
		Assert.Equal(new[] { NorriLix.Social.UserID }, CloudControl.Instance.TopFriend.Select(f => f.id));
		Assert.Null(CloudControl.Instance.RandomFriend().id);
	}
}
