/*
 * Checks that each config class loads through Local.GetConfig, that a second request returns the
 * same cached object, and that its lists are filled. It then pins the lookup rules of the hero,
 * upgrade-material, exp and enemy-assist configs with worked values from the shipped files. The
 * last test saves a changed profile and restarts Game on the same data folder, which resets
 * statics. It then reads the profile back as a new object. Config<T> only casts what GetConfig
 * returns.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using NorriLix;
using Xunit;

/// <summary>The config rules the lobby and the run rest on, read by Local from the shipped files, and the saved profile.</summary>
public class DataTests
{
	static T Config<T>() where T : BentoConfig
	{
		return (T)Local.GetConfig(typeof(T));
	}

	[Fact]
	public void EveryConfigFileLoadsIntoItsClassWithItsRows()
	{
		Type[] configs = typeof(BentoConfig).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(BentoConfig))).ToArray();
		// Every BentoConfig subclass in its assembly is counted, so adding or removing a config
		// class changes this 16.
		Assert.Equal(16, configs.Length);
		foreach (Type type in configs)
		{
			BentoConfig config = Local.GetConfig(type);
			// Same, not Equal: a second request must hand back the cached instance, not a fresh
			// load of the file.
			Assert.Same(config, Local.GetConfig(type));
			// XmlSerializer skips elements it does not know: an empty list means the file and the class disagree.
			foreach (FieldInfo list in type.GetFields().Where(f => typeof(IList).IsAssignableFrom(f.FieldType)))
				Assert.True(((IList)list.GetValue(config)).Count > 0, type.Name + "." + list.Name + " is empty");
		}
	}

	[Fact]
	public void HeroLevelsChainByNextIdAndUpgradeStepsMapToTheirLevelRecipe()
	{
		HeroConfig heroes = Config<HeroConfig>();
		Assert.Equal("noon_2", heroes.GetNextLevelByID("noon_1").Id);
		Assert.Null(heroes.GetNextLevelByID("noon_5"));

		// noon's Natk steps are 1, 1, 0, 1, 1 on levels 1..5: the third bought attack is level 4's.
		Assert.Equal(1, heroes.GetLevelAndTypeForMat("noon", "atk", 1));
		Assert.Equal(4, heroes.GetLevelAndTypeForMat("noon", "atk", 3));
		// Attack steps fall on levels 1, 2, 4 and 5, so the first step maps to 1, the third to 4
		// and the fourth to 5; a fifth step does not exist and gives 0.
		Assert.Equal(0, heroes.GetLevelAndTypeForMat("noon", "atk", 5));
		Assert.Equal(0, heroes.GetLevelAndTypeForMat("noon", "speed", 1));

		UpgradeMaterialConfig recipes = Config<UpgradeMaterialConfig>();
		UpgradeMaterialData recipe = recipes.GetUpgradeMatData("noon", 4);
		Assert.Equal(("noon", 4), (recipe.NameId, recipe.Level));
		// Level 0, the answer when no step is left, has no recipe.
		Assert.Null(recipes.GetUpgradeMatData("noon", 0));
	}

	[Fact]
	public void ExpBandsGiveTheLevelTheNextRequirementAndTheExpWithinTheBand()
	{
		// Levels need 0, 100, 200, 400, 800: bands end at 100, 300, 700, 1500.
		ExpConfig exp = Config<ExpConfig>();
		Assert.Equal(1, exp.GetDataByExp(0).Level);
		Assert.Equal(2, exp.GetDataByExp(150).Level);
		Assert.Equal(5, exp.GetDataByExp(5000).Level);
		Assert.Equal(100, exp.GetNextExp(0));
		Assert.Equal(200, exp.GetNextExp(150));
		// 150 minus level 2's start of 100 gives 50.
		Assert.Equal(50, exp.GetCurrentExp(150));
		// Past the last band the whole exp comes back, not the part above level 5's start of 1500.
		Assert.Equal(5000, exp.GetCurrentExp(5000));
	}

	[Fact]
	public void EnemyAssistIsNoneBeforeTheFirstStageAndTheLastEntryPastTheEnd()
	{
		EnemyAssistConfig assist = Config<EnemyAssistConfig>();
		Assert.Null(assist.GetEnemyAssistByStage(0));
		Assert.Equal(2, assist.GetEnemyAssistByStage(2).Stage);
		// Stage 9 lies past the last entry, so the stage-4 entry is returned; stage 0 lies before
		// the first and gives null.
		Assert.Equal(4, assist.GetEnemyAssistByStage(9).Stage);
	}

	[Fact]
	public void ASavedProfileComesBackChangedAfterARestart()
	{
		using Game game = new Game();
		PlayerProfile player = (PlayerProfile)Local.GetProfile(typeof(PlayerProfile));
		// A fresh data folder starts from the shipped profile, whose energy is 5.
		Assert.Equal(5, player.Energy);
		player.Jewel = 42;
		player.AddHeroToInventory(Config<HeroConfig>().GetHeroDataByID("bear_1"));
		Local.SaveProfile();

		game.Restart();
		PlayerProfile again = (PlayerProfile)Local.GetProfile(typeof(PlayerProfile));
		// Restart resets every static, so the profile is read again from the saved file into a new
		// object.
		Assert.NotSame(player, again);
		Assert.Equal(42, again.Jewel);
		Assert.Equal(1, again.GetHeroProfileDataByNameID("bear").Level);
		// The reloaded profile is also the first object held by the Katsu list.
		Assert.Same(again, Local.GetProfileKatsu().Objects[0]);
	}
}
