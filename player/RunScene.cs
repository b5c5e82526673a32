// The host's part: what the run scene "RobotChick1" held (see Scenes.cs). Positions are the UI root's units (pixels,
// the screen's centre at 0,0): the hero flies at x -450 and shoots right, the bosses stand at x 400, minions and
// helpers come from the right along paths that cross the hero's line, the walls frame the screen.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

static partial class Scenes
{
	/// <summary>
	/// Builds the run scene. GamePlayController comes first because its controllerPanel later
	/// receives the fire, skill and pause buttons, and the hero comes before Special and
	/// ItemSkillSpecial, which hang their shield objects on it. The end-of-run screens come last.
	/// </summary>
	static void RobotChick1()
	{
		GameObject root = UIRoot();
		// Each wall is 100 units thick and centred 50 past its inner edge: the floor and top span
		// y ±360 to ±460, and the sides span x ±640 to ±740. This frames a 1280 by 720 play area.
		// The left wall's name differs from its tag.
		Wall(root, "Floor", "Floor", 0, -410, 1500, 100);
		Wall(root, "Top", "Top", 0, 410, 1500, 100);
		Wall(root, "LeftBoxCollider", "Left", -690, 0, 100, 1000);
		Wall(root, "Right", "Right", 690, 0, 100, 1000);

		GamePlayController play = Add<GamePlayController>(root, "GamePlay");
		// The fire, skill, pause and resume buttons are all added to this panel further down.
		GameObject controls = play.controllerPanel = Child(play.gameObject, "controllerPanel");
		// What Win shows: play again, or back to the lobby.
		play.resultObj = Child(play.gameObject, "resultObj", false);
		// The result label and the play-again and main-menu buttons sit under resultObj, which
		// gets false from Child.
		play.resultLB = Add<UILabel>(play.resultObj, "resultLB");
		Button(play.resultObj, "playAgainBT", play, "PlayAgain");
		Button(play.resultObj, "mainMenuBT", play, "GoToMainMenu");

		GamePlayTutorial tutorial = Add<GamePlayTutorial>(root, "Tutorial");
		tutorial.tutorialPanel = Away(tutorial.gameObject, "tutorialPanel");
		tutorial.texture = Add<UITexture>(tutorial.tutorialPanel, "texture");
		tutorial.lb = Add<UILabel>(tutorial.tutorialPanel, "lb");
		// Three tutorial pictures and three texts, one of each per page.
		tutorial.tutorialPages = new List<Texture2D> { new Texture2D("tutorial1"), new Texture2D("tutorial2"), new Texture2D("tutorial3") };
		tutorial.textPages = new List<string>
		{
			"Hold Up or Down to fly, hold Space to fire.", "Shoot the boss in its weak colour: pick up a bullet of that colour.", "Watch your HP and fuel, and pick up what the robots drop."
		};
		Button(tutorial.tutorialPanel, "nextBT", tutorial, "NextPage");

		GamePlayDialogueController dialogue = Add<GamePlayDialogueController>(root, "Dialogue");
		dialogue.dialoguePanel = Away(dialogue.gameObject, "dialoguePanel");
		dialogue.dialogueLB = Add<UILabel>(dialogue.dialoguePanel, "dialogueLB");
		// Uses the same text speed as the lobby's dialogue.
		dialogue.realTextSpeed = 0.03f;
		Button(dialogue.dialoguePanel, "closeBT", dialogue, "CloseDialogue");

		// Hud and Hero are shared with the Moeye scene, which builds them the same way.
		Hud(root);
		GameObject hero = Hero(root);

		FireController fire = Add<FireController>(root, "Fire");
		// Firing starts in white before any colour is picked up.
		fire.currentBulletColor = EnemyColor.white;
		fire.bulletPanel = Child(root, "bulletPanel");
		// A single bullet object under bulletPanel, with speed 20 and a 40 by 20 collider carrying
		// a Rigidbody.
		BulletScript bullet = Add<BulletScript>(fire.bulletPanel, "bullet");
		bullet.speed = 20;
		Box(bullet.gameObject, 40, 20).gameObject.AddComponent<Rigidbody>();
		// The fire button also gets a 100 by 100 collider.
		fire.fireBT = Button(controls, "fireBT", fire, "OnClickFire");
		Box(fire.fireBT.gameObject, 100, 100);
		SkillController skill = Add<SkillController>(root, "Skill");
		skill.skillBT = Button(controls, "skillBT", skill, "UseSkill");
		// While isEnabled is false, Tap prints that the skill button is disabled and does not call
		// UseSkill.
		skill.skillBT.isEnabled = false;
		skill.skillGroup = Child(skill.gameObject, "skillGroup", false);
		PauseController pause = Add<PauseController>(root, "Pause");
		Button(controls, "pauseBT", pause, "Pause");
		Button(controls, "resumeBT", pause, "Resume");
		// The shield objects are children of the hero and get false from Child.
		Add<SpecialController>(root, "Special").shieldObj = Child(hero, "shieldObj", false);
		Add<ItemSkillSpecialController>(root, "ItemSkillSpecial").shield = Child(hero, "shield", false);

		Bosses(root);
		AnimationPrison prison = Add<AnimationPrison>(root, "AnimationPrison");
		prison.gameObject.AddComponent<Animator>().AddEvent("Play", 2f, "CallBackFunction");
		Minions(root);
		Items(root);
		Helpers(root);

		ScreenRobotChickenController screen = Add<ScreenRobotChickenController>(root, "Screen");
		// Each background list holds one texture.
		screen.BGList = new List<Texture> { new Texture2D("bg") };
		screen.FGList = new List<Texture> { new Texture2D("fg") };
		screen.bg1Obj = Add<UITexture>(screen.gameObject, "bg1").gameObject;
		screen.bg2Obj = Add<UITexture>(screen.gameObject, "bg2").gameObject;
		// The second copy of each pair starts 1699 units to the right of the first; both layers
		// use the same offset.
		screen.bg2Obj.transform.localPosition = Vector3.right * 1699;
		screen.fg1Obj = Add<UITexture>(screen.gameObject, "fg1").gameObject;
		screen.fg2Obj = Add<UITexture>(screen.gameObject, "fg2").gameObject;
		screen.fg2Obj.transform.localPosition = Vector3.right * 1699;
		screen.snowflakeObj = Child(screen.gameObject, "snowflake", false);

		ParticleController particles = Add<ParticleController>(root, "Particle");
		particles.particlePF = Prefab("particlePF");
		particles.particlePF.AddComponent<ParticleSystem>();
		Add<UIAnimExtensions>(root, "UIAnim");
		RunEnd(root);
	}

	/// <summary>The top HUD and the colour counts; what the code slides in starts where it slides from.</summary>
	static void Hud(GameObject root)
	{
		// Sets the HUD start positions: the colour bullet group is 200 units left and the main
		// character group 250 left.
		TopUIGameplayController top = Add<TopUIGameplayController>(root, "TopUI");
		top.colorBulletGroup = Child(top.gameObject, "colorBulletGroup");
		top.colorBulletGroup.transform.localPosition = Vector3.left * 200;
		top.bulletCntLB = Add<UILabel>(top.colorBulletGroup, "bulletCntLB");
		top.bulletSpr = Add<UISprite>(top.colorBulletGroup, "bulletSpr");
		top.mainCharGroup = Child(top.gameObject, "mainCharGroup");
		top.mainCharGroup.transform.localPosition = Vector3.left * 250;
		top.mainChar = Add<UISprite>(top.mainCharGroup, "mainChar");
		top.nextChar = Add<UISprite>(top.mainCharGroup, "nextChar");
		top.bossNameGroup = Child(top.gameObject, "bossNameGroup", false);
		top.bossNameLB = Add<UILabel>(top.bossNameGroup, "bossNameLB");
		top.bossBar = Add<UIProgressBar>(top.gameObject, "bossBar");
		// The boss bar is hidden with SetActive after it is added. Commands.Show only reads
		// objects active in the hierarchy, so the bar prints no percentage until the code turns it
		// on.
		top.bossBar.gameObject.SetActive(false);
		// The bullet display manager sits 100 units below the root's centre.
		Add<ShowBulletManager>(root, "ShowBullet").transform.localPosition = Vector3.down * 100;
	}

	/// <summary>The hero, tagged Player, with a ship for each of the five heroes and the shields it wears.</summary>
	static GameObject Hero(GameObject root)
	{
		GameObject hero = Child(root, "Hero");
		hero.tag = "Player";
		// The hero starts at x -771.63, beyond the left wall's inner edge at -640, and
		// MovementController is given a target x of -450. Moeye overrides this start position.
		hero.transform.localPosition = new Vector3(-771.63f, 0, 0);
		Box(hero, 160, 100).gameObject.AddComponent<Rigidbody>();
		hero.AddComponent<MovementController>().targetX = -450;
		PlayerController player = hero.AddComponent<PlayerController>();
		// The five ships go into shipList in this order, each with a fire point 90 units ahead of
		// it.
		foreach (PlayerType type in new[] { PlayerType.pajoy, PlayerType.heartrocker, PlayerType.nak, PlayerType.noon, PlayerType.bear })
		{
			CharacterAnimationControl ship = Ship(hero, type);
			ship.firePos = Point(ship.gameObject, "firePos", 90, 0);
			player.shipList.Add(ship);
		}
		player.scoreXTwoIcon = Child(hero, "scoreXTwoIcon", false);
		return hero;
	}

	/// <summary>The four bosses, parked until called, with their poses, lanes and attacks.</summary>
	static void Bosses(GameObject root)
	{
		GameObject bosses = Child(root, "Bosses");
		// Every boss shares one idle point at (400, 0) and one spawn point at (800, 0).
		GameObject idle = Point(bosses, "idlePos", 400, 0), spawn = Point(bosses, "spawnPos", 800, 0);
		BossPathManager path = Add<BossPathManager>(root, "BossPath");
		for (int i = 0; i < 3; i++)
		{
			// For i = 0, 1, 2 the steps fall at y 200, 0 and -200: posStep at x 400 on the boss
			// side, and movePosStep at x -500 near the hero's column.
			path.posStepList.Add(Point(bosses, "posStep" + i, 400, 200 - i * 200));
			path.movePosStepList.Add(Point(bosses, "movePosStep" + i, -500, 200 - i * 200));
		}

		BChickController chick = Boss<BChickController>(bosses, "BChick", idle, spawn);
		chick.anim = Add<BChickAnimationControl>(chick.gameObject, "RobotChick");
		chick.anim.preAttack = Effect(chick.anim.gameObject, "preAttack");
		chick.anim.attack = Effect(chick.anim.gameObject, "attack");
		// The chick has one animation, so anim and the only entry in the list are the same object.
		chick.bChickAnimList.Add(chick.anim);
		chick.inferno = Prefab("inferno");
		chick.parenBullet = Child(bosses, "parenBullet").transform;
		LeaveNull(chick, "leftBoxCollider");

		BCowController cow = Boss<BCowController>(bosses, "BCow", idle, spawn);
		foreach (string name in new[] { "RobotCow", "CapeCow", "SeaCow" })
		{
			// The loop reassigns anim each time, so it ends up holding the last one, SeaCow, while
			// bCowAnimList holds all three in order.
			cow.anim = Add<BCowAnimationControl>(cow.gameObject, name);
			cow.anim.start = Effect(cow.anim.gameObject, "start");
			cow.bCowAnimList.Add(cow.anim);
		}
		cow.enmBulletPF = EnemyBullet("enmBulletPF");
		// The enemy bullet panel is a child of the root, not of the bosses' group.
		cow.enemyBulletPanel = Child(root, "enemyBulletPanel");
		// The two attack spawn points sit 100 units ahead of the cow, 40 above and 40 below its
		// centre.
		cow.atkSpawnLeft = Point(cow.gameObject, "atkSpawnLeft", -100, 40);
		cow.atkSpawnRight = Point(cow.gameObject, "atkSpawnRight", -100, -40);
		cow.movebackTGObj = Point(bosses, "movebackTG", 600, 0);
		cow.boomerang = Add<BoomerangScript>(bosses, "boomerang");
		// The boomerang waits 100000 units up, far outside the viewport, with a 60 by 60 collider.
		cow.boomerang.transform.localPosition = Vector3.up * 100000;
		Box(cow.boomerang.gameObject, 60, 60);

		BSheepController sheep = Boss<BSheepController>(bosses, "BSheep", idle, spawn);
		foreach (string name in new[] { "SheepRobot1", "SheepRobot2", "SheepRobot3" })
		{
			// As with the cow, anim ends up holding SheepRobot3, and the list holds all three.
			sheep.anim = Add<BSheepAnimationControl>(sheep.gameObject, name);
			sheep.anim.preAtkMove = Effect(sheep.anim.gameObject, "preAtkMove");
			sheep.anim.attackBomb = Effect(sheep.anim.gameObject, "attackBomb");
			sheep.bSheepAnimList.Add(sheep.anim);
		}
		sheep.enmBulletPF = EnemyBullet("sheepBulletPF");
		sheep.bulletSpawnPos = Point(sheep.gameObject, "bulletSpawnPos", -120, 0);
		LeaveNull(sheep, "leftAtkPosObj");
		// SheepAnimation's clips end in the attack the sheep chose.
		Animator sheepAnimator = sheep.gameObject.AddComponent<Animator>();
		// Both sheep attacks get an animator event at 0.5 that calls the matching Active method.
		sheepAnimator.AddEvent("MoveAttack", 0.5f, "ActiveMoveAttack");
		sheepAnimator.AddEvent("FireAttack", 0.5f, "ActiveFireAttack");
		sheep.gameObject.AddComponent<SheepAnimation>();

		BPrisonController prisonBoss = Boss<BPrisonController>(bosses, "BPrison", idle, spawn);
		prisonBoss.anim = Add<BPrisonAnimationControl>(prisonBoss.gameObject, "Prison");
	}

	static T Boss<T>(GameObject parent, string name, GameObject idle, GameObject spawn) where T : BossEnemyController
	{
		T boss = Add<T>(parent, name);
		// Each boss waits a million units up, far outside the viewport, so OnScreen skips it until
		// it is moved. Each boss shares the tag Boss, a 250 by 250 collider, a head point 100
		// above its centre and speed 8.
		boss.transform.localPosition = Vector3.up * 1000000;
		boss.gameObject.tag = "Boss";
		Box(boss.gameObject, 250, 250);
		Point(boss.gameObject, "head", 0, 100);
		boss.idlePosObj = idle;
		boss.spawnPosObj = spawn;
		boss.speed = 8;
		return boss;
	}

	/// <summary>The minions' pools and the two paths of SettingConfig, each crossing the hero's line.</summary>
	static void Minions(GameObject root)
	{
		SpawnController spawn = Add<SpawnController>(root, "Spawn");
		// The sheep's minion is built by MiniChick with egg HP 0, so it gets no egg; the mini
		// chick gets 4.
		spawn.enemyPF = new EnemyPFClass { miniChickPF = MiniChick("miniChickPF", 4), miniCowPF = MiniCow(), miniSheepPF = MiniChick("miniSheepPF", 0) };
		spawn.itemBulletPF = Prefab("itemBulletPF");
		// Puts a child named item, with its colliders and pictures, under the item bullet prefab;
		// true goes to Child.
		Item(spawn.itemBulletPF, "item", true);
		spawn.itemPanel = Child(spawn.gameObject, "itemPanel");
		PathManager paths = Add<PathManager>(root, "PathManager");
		// P1 runs from (700, 150) through (0, 0) to (-800, 0). P2 runs from (700, -150) through
		// (100, -100) to (-800, 50).
		paths.pathList.Add(Path(paths.gameObject, "P1", 150, 0, 0, 0));
		paths.pathList.Add(Path(paths.gameObject, "P2", -150, 100, -100, 50));
	}

	static PathInfoScript Path(GameObject parent, string name, float spawnY, float midX, float midY, float endY)
	{
		PathInfoScript path = Add<PathInfoScript>(parent, name);
		// Every path starts at x 700 and ends at x -800, both outside the side walls' inner edges
		// at ±640. Only the y values and the middle point vary.
		path.spawnPoint = Point(path.gameObject, "spawnPoint", 700, spawnY);
		path.midPoint = Point(path.gameObject, "midPoint", midX, midY);
		path.endPoint = Point(path.gameObject, "endPoint", -800, endY);
		return path;
	}

	/// <summary>A mini chick (or the sheep boss's minion, with no egg): a red, a yellow and a blue chick in an egg.</summary>
	static GameObject MiniChick(string name, int eggHp)
	{
		GameObject pf = Enemy(name);
		MiniChickController chick = pf.AddComponent<MiniChickController>();
		LeaveNull(chick, "nextPathObj");
		chick.maxEggHp = eggHp;
		chick.anim = Add<MiniChickAnimationControl>(pf, "anim");
		// The egg and its die effect are made only for positive egg HP; with 0 the egg field is
		// not set here.
		if (eggHp > 0)
		{
			chick.anim.egg = Add<EggAnimationScript>(chick.anim.gameObject, "egg");
			chick.anim.egg.die = Effect(chick.anim.egg.gameObject, "die");
		}
		// One animation script per colour: red, yellow and blue.
		chick.anim.red = Add<MiniChickAnimationScript>(chick.anim.gameObject, "red");
		chick.anim.yellow = Add<MiniChickAnimationScript>(chick.anim.gameObject, "yellow");
		chick.anim.blue = Add<MiniChickAnimationScript>(chick.anim.gameObject, "blue");
		// The hurt and die clips play once: a chick's death waits for each to end.
		foreach (MiniChickAnimationScript c in new[] { chick.anim.red, chick.anim.yellow, chick.anim.blue })
			(c.hurt, c.die) = (Effect(c.gameObject, "hurt"), Effect(c.gameObject, "die"));
		return pf;
	}

	static GameObject MiniCow()
	{
		GameObject pf = Enemy("miniCowPF");
		MiniCowController cow = pf.AddComponent<MiniCowController>();
		LeaveNull(cow, "nextPathObj");
		// Built like MiniChick but with no egg: three coloured animations, each with hurt and die
		// effects.
		cow.anim = Add<MiniCowAnimationControl>(pf, "anim");
		cow.anim.red = Add<MiniCowAnimationScript>(cow.anim.gameObject, "red");
		cow.anim.yellow = Add<MiniCowAnimationScript>(cow.anim.gameObject, "yellow");
		cow.anim.blue = Add<MiniCowAnimationScript>(cow.anim.gameObject, "blue");
		foreach (MiniCowAnimationScript c in new[] { cow.anim.red, cow.anim.yellow, cow.anim.blue })
			(c.hurt, c.die) = (Effect(c.gameObject, "hurt"), Effect(c.gameObject, "die"));
		return pf;
	}

	static GameObject Enemy(string name)
	{
		GameObject pf = Prefab(name);
		// Every enemy prefab gets the Enemy tag and an 80 by 80 collider.
		pf.tag = "Enemy";
		Box(pf, 80, 80);
		return pf;
	}

	/// <summary>
	/// A dropped item: ItemDropScript on its main group with the collider, and the bullet, score, energy, hp and skill
	/// pictures in the bounce holder below it. The three start bullets stand in the hero's column.
	/// </summary>
	static void Items(GameObject root)
	{
		StartBulletController start = Add<StartBulletController>(root, "StartBullet");
		// The three start bullets are made with false and all stand at x -450: red at y 150,
		// yellow at -150 and blue at 270.
		start.rBulletItem = Item(start.gameObject, "rBulletItem", false);
		start.rBulletItem.transform.localPosition = new Vector3(-450, 150, 0);
		start.yBulletItem = Item(start.gameObject, "yBulletItem", false);
		start.yBulletItem.transform.localPosition = new Vector3(-450, -150, 0);
		start.bBulletItem = Item(start.gameObject, "bBulletItem", false);
		start.bBulletItem.transform.localPosition = new Vector3(-450, 270, 0);

		ScoreController score = Add<ScoreController>(root, "Score");
		score.scoreUpPanelObj = Child(score.gameObject, "scoreUpPanel");
		score.scoreUpPF = Prefab("scoreUpPF");
		score.scoreUpPF.AddComponent<ScoreUpScript>();
		ItemDropFXController fx = Add<ItemDropFXController>(root, "ItemDropFX");
		// The item effect prefab carries a sprite, a scale tween, an alpha tween and its script.
		fx.itemFxPF = Prefab("itemFxPF");
		fx.itemFxPF.AddComponent<UISprite>();
		fx.itemFxPF.AddComponent<TweenScale>();
		fx.itemFxPF.AddComponent<TweenAlpha>();
		fx.itemFxPF.AddComponent<ActiveSpriteItemFxScript>();

		BonusStageController bonus = Add<BonusStageController>(root, "BonusStage");
		bonus.bonusStagePanelObj = Child(bonus.gameObject, "bonusStagePanel");
		// Bonus groups spawn at (700, 0). The bonus stage group has 5 items and the in-game group
		// 3.
		bonus.bonusSpawnObj = Point(bonus.gameObject, "bonusSpawn", 700, 0);
		bonus.bonusStagePFList.Add(BonusGroup("bonusGroupPF", 5));
		bonus.inGameBonusStagePFList.Add(BonusGroup("inGameBonusGroupPF", 3));
	}

	static ItemDropScript Item(GameObject parent, string name, bool active)
	{
		GameObject group = Child(parent, name, active);
		Box(group, 60, 60);
		ItemDropScript item = group.AddComponent<ItemDropScript>();
		// The main group is the very object that holds the collider and ItemDropScript.
		item.mainGroup = group;
		GameObject bounce = Child(group, "bounce");
		// Only the bullet picture uses ItemBulletScript; the score, energy, HP and skill pictures
		// all use ItemScoreScript.
		item.itemBullet = Add<ItemBulletScript>(bounce, "itemBullet");
		item.itemScore = Add<ItemScoreScript>(bounce, "itemScore");
		item.itemEnergy = Add<ItemScoreScript>(bounce, "itemEnergy");
		item.itemHp = Add<ItemScoreScript>(bounce, "itemHp");
		item.itemSkill = Add<ItemScoreScript>(bounce, "itemSkill");
		return item;
	}

	/// <summary>A column of score items that scrolls across the hero's line.</summary>
	static GameObject BonusGroup(string name, int items)
	{
		GameObject pf = Prefab(name);
		pf.AddComponent<BonusGroupManager>();
		for (int i = 0; i < items; i++)
		{
			ItemBonusStageScript item = Add<ItemBonusStageScript>(pf, "item" + i);
			item.itemType = ItemType.SCORE;
			// Centres the column on the prefab, 100 apart: 5 items give y -200, -100, 0, 100 and
			// 200, and 3 give -100, 0 and 100. The division uses 2f, so an even count such as 4
			// gives -150, -50, 50 and 150.
			item.transform.localPosition = Vector3.up * (i - (items - 1) / 2f) * 100;
			Box(item.gameObject, 60, 60);
		}
		return pf;
	}

	/// <summary>The enemy helpers (sailors, the titan, the sea cow's cows) on their point lists, and the candy and fuel they leave.</summary>
	static void Helpers(GameObject root)
	{
		EnemyAssistController assist = Add<EnemyAssistController>(root, "EnemyAssist");
		// The cow helper uses the sailor script with type Dok, and the titan uses its own script,
		// also with type Dok.
		assist.sailorPF = Assist<EnemyAssistSailormoonScript>("sailorPF", EnemyAssistType.Sailormoon);
		assist.cowPF = Assist<EnemyAssistSailormoonScript>("cowPF", EnemyAssistType.Dok);
		assist.titanPF = Assist<EnemyAssistTitonScript>("titanPF", EnemyAssistType.Dok);
		assist.poopPF = EnemyBullet("poopPF");
		GameObject at = assist.gameObject;
		// Both sailor lists run from x 700 through x 0 to x -800, one above and one below the
		// centre.
		assist.sailorP1List = new List<GameObject> { Point(at, "sailorP1a", 700, 150), Point(at, "sailorP1b", 0, 50), Point(at, "sailorP1c", -800, 0) };
		assist.sailorP2List = new List<GameObject> { Point(at, "sailorP2a", 700, -150), Point(at, "sailorP2b", 0, -50), Point(at, "sailorP2c", -800, 0) };
		// The titans rise along x -300 and x -450, from y -500 to 500. The cows fall from y 500 to
		// -500, both ending in the hero's column at x -450.
		assist.titanP1List = new List<GameObject> { Point(at, "titanP1a", -300, -500), Point(at, "titanP1b", -300, 500) };
		assist.titanP2List = new List<GameObject> { Point(at, "titanP2a", -450, -500), Point(at, "titanP2b", -450, 500) };
		assist.cowP1List = new List<GameObject> { Point(at, "cowP1a", -300, 500), Point(at, "cowP1b", -450, -500) };
		assist.cowP2List = new List<GameObject> { Point(at, "cowP2a", -600, 500), Point(at, "cowP2b", -450, -500) };

		EnemyAssistSpawnItemController items = Add<EnemyAssistSpawnItemController>(root, "EnemyAssistItem");
		items.candyItemPF = Prefab("candyItemPF");
		items.candyItemPF.AddComponent<CandyDropScript>();
		Box(items.candyItemPF, 60, 60);
		GameObject energy = Prefab("energyRecoveryItemPF");
		Box(energy, 60, 60);
		// The field holds the EnergyRecoveryItem component, not the GameObject. The collider is
		// added before it.
		items.energyRecoveryItemPF = energy.AddComponent<EnergyRecoveryItem>();
	}

	static GameObject Assist<T>(string name, EnemyAssistType type) where T : EnemyAssistScript
	{
		GameObject pf = Prefab(name);
		pf.tag = "EnemyAssist";
		Box(pf, 80, 80);
		T helper = pf.AddComponent<T>();
		LeaveNull(helper, "nextPathObj");
		helper.type = type;
		// Each helper gets new, empty events, so the fields are not null when the code adds
		// listeners or invokes them.
		helper.onDieEvent = new UnityEvent();
		helper.onActiveEvent = new UnityEvent();
		return pf;
	}

	static GameObject EnemyBullet(string name)
	{
		GameObject pf = Prefab(name);
		pf.AddComponent<EnemyBulletScript>();
		// Every enemy bullet prefab gets a 40 by 20 collider, the same size as the hero's bullet.
		Box(pf, 40, 20);
		return pf;
	}

	/// <summary>The run's end: the hire screen, the result, the shop and loading they open, and the freed friend.</summary>
	static void RunEnd(GameObject root)
	{
		HireHeroController hire = Add<HireHeroController>(root, "HireHero");
		hire.hireHeroPF = Prefab("hireHeroPF");
		HireHeroInfoScript offer = hire.hireHeroPF.AddComponent<HireHeroInfoScript>();
		// The hire and invite buttons on each hire row call that row's own HireHeroInfoScript.
		offer.hireBT = Button(hire.hireHeroPF, "hireBT", offer, "Hire");
		offer.inviteBT = Button(hire.hireHeroPF, "inviteBT", offer, "Invite");
		hire.grid = Add<UIGrid>(hire.gameObject, "grid");
		hire.skipBT = Button(hire.gameObject, "skipBT", hire, "Skip");
		hire.playBT = Button(hire.gameObject, "playBT", hire, "Play");

		// The result: the pickups' rows (phase one), then each hero's portrait with its bar and level, and the materials.
		ResultController result = Add<ResultController>(root, "Result");
		result.resultObj = Child(result.gameObject, "resultObj", false);
		result.result1Group = Child(result.resultObj, "result1Group");
		result.result2Group = Child(result.resultObj, "result2Group");
		// Makes a ResultBullet with new, so it is a plain object rather than a component. Fill
		// then gives it widgets in a child of result1Group named after the row.
		ResultBullet Row(string name)
		{
			ResultBullet row = new ResultBullet();
			Fill(row, Child(result.result1Group, name));
			return row;
		}
		result.redBullet = Row("redBullet");
		result.yellowBullet = Row("yellowBullet");
		result.blueBullet = Row("blueBullet");
		result.fuel = Row("fuel");
		result.powerup = Row("powerup");
		result.shield = Row("shield");
		// Three portraits in charGrid, each with its bar and label as children. Commands.Show
		// prints an active, on-screen bar as its path and a rounded percent, e.g. a value of 0.456
		// shows as 46%.
		result.charGrid = Add<UIGrid>(result.result2Group, "charGrid");
		result.char1Spr = Add<UISprite>(result.charGrid.gameObject, "char1");
		result.char1PB = Add<UIProgressBar>(result.char1Spr.gameObject, "char1PB");
		result.char1LB = Add<UILabel>(result.char1Spr.gameObject, "char1LB");
		result.char2Spr = Add<UISprite>(result.charGrid.gameObject, "char2");
		result.char2PB = Add<UIProgressBar>(result.char2Spr.gameObject, "char2PB");
		result.char2LB = Add<UILabel>(result.char2Spr.gameObject, "char2LB");
		result.char3Spr = Add<UISprite>(result.charGrid.gameObject, "char3");
		result.char3PB = Add<UIProgressBar>(result.char3Spr.gameObject, "char3PB");
		result.char3LB = Add<UILabel>(result.char3Spr.gameObject, "char3LB");
		result.matGrid = Add<UIGrid>(result.result2Group, "matGrid");
		result.matPF = Prefab("matPF");
		result.matPF.AddComponent<UISprite>();
		result.matPF.AddComponent<TweenScale>();
		// Both this tap button and the play controller's mainMenuBT call GoToMainMenu. They sit on
		// different types, so Tap's Type.Method keeps them apart.
		Button(result.resultObj, "tapBT", result, "GoToMainMenu");
		Fill(result, result.resultObj);

		// The run scene gets its own shop and loading objects, built the same way as in the lobby.
		Shop(root);
		Loading(root);
		UIPrisoner prisoner = Add<UIPrisoner>(root, "Prisoner");
		prisoner.prisonerPanel = Away(prisoner.gameObject, "prisonerPanel");
		prisoner.nameLB = Add<UILabel>(prisoner.prisonerPanel, "nameLB");
		prisoner.pictureTexture = Add<UITexture>(prisoner.prisonerPanel, "pictureTexture");
		Button(prisoner.prisonerPanel, "closeBT", prisoner, "Close");
	}

	static void Wall(GameObject root, string name, string tag, float x, float y, float width, float height)
	{
		GameObject wall = Point(root, name, x, y);
		// The wall's object is a Point, so its centre is (x, y) with z 0, and the collider is
		// centred on it.
		wall.tag = tag;
		Box(wall, width, height);
	}

	static GameObject Point(GameObject parent, string name, float x, float y)
	{
		GameObject point = Child(parent, name);
		// The position is local to the parent, with z fixed at 0.
		point.transform.localPosition = new Vector3(x, y, 0);
		return point;
	}

	static BoxCollider Box(GameObject go, float width, float height)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		// The collider depth is always 1. Returning the collider lets callers set its centre or
		// add a Rigidbody to its object.
		box.size = new Vector3(width, height, 1);
		return box;
	}
}
