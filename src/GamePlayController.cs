/*
 * Runs one gameplay scene. Start loads the configs and the player profile, orders the bosses by
 * the level parsed from their ids, and equips the first selected hero. Each stage is then started
 * by AnimateStartGame and continues through the boss dialogue, AnimateHPBossBar and StartGame,
 * which hands control to the player. NextStage advances bossIndex and repeats that chain, while
 * SetNextCharacter and SetHireCharacter swap in another hero through a walk-in that ends in
 * NextCharacterCallback. A static instance set in Awake lets the other controllers reach this one,
 * and state, isPlaying, bossIndex and heroIndex are the shared progress they read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NorriLix;
using Parse;

public class GamePlayController : MonoBehaviour
{
	/// <summary>
	/// Set to ANIMATION during intros and walk-ins and to GAMEPLAY once control returns;
	/// SetNextCharacter keeps BONUSSTAGE and START unchanged.
	/// </summary>
	public GamePlayState state;
	public GameObject resultObj;
	public UILabel resultLB;
	protected BossConfig bossConfig;
	public BossType bossType = BossType.ROBOTCHICK;

	/// <summary>
	/// Assigned in Awake, so Instance is null until this object's Awake has run.
	/// </summary>
	private static GamePlayController instance;

	/// <summary>
	/// False from Awake until StartGame or SetHireCharacter sets it; Win and Lose clear it again.
	/// </summary>
	protected bool isPlaying = true;
	private List<HeroProfileData> heroDataList = new List<HeroProfileData>();
	/// <summary>
	/// Holds every boss from bossConfig sorted by level, lowest first; bossIndex walks this list.
	/// </summary>
	private List<BossData> bossDataList = new List<BossData>();
	private BossData currentBossData;
	/// <summary>
	/// Index into bossDataList; NextStage increments it and wraps it to 0 after the last boss.
	/// </summary>
	private int bossIndex;
	/// <summary>
	/// Counts stages shown over the whole run, one per AnimateStartGame, and is not reset when
	/// bossIndex wraps.
	/// </summary>
	public int stageShow;
	/// <summary>
	/// Boss names in first-seen order; the name at index 0 marks the boss whose return starts a new
	/// round.
	/// </summary>
	private List<string> bossNameList = new List<string>();
	/// <summary>
	/// Number of times each boss name has been set up by SetbossType.
	/// </summary>
	private Dictionary<string,int> bossNameToCntRoundDic = new Dictionary<string, int>();
	/// <summary>
	/// Starts at 1 and rises each time the first-seen boss is set up again.
	/// </summary>
	private int round = 1;

	protected HeroConfig heroConfig;
	/// <summary>
	/// Index of the next hero to bring in. After InvokeStartGame, SetNextCharacter or
	/// SetHireCharacter it already points one past the hero on screen.
	/// </summary>
	private int heroIndex;
	private SkillConfig skillConfig;


	protected PlayerProfile player;
	protected SettingConfig settingCF;
	private BaseHeroStatConfig baseHeroStatCF;

	public GameObject controllerPanel;

	private bool isAlreadyShowEndDialogue;


	public GamePlayController()
	{
	}

	protected virtual void Awake ()
	{
		isPlaying = false;
		instance = this;
	}

	protected virtual void Start ()
	{
		SoundController.Instance.PlayGamePlayBGM();
		settingCF = Local.GetConfig(typeof(SettingConfig)) as SettingConfig;
		baseHeroStatCF = Local.GetConfig(typeof(BaseHeroStatConfig)) as BaseHeroStatConfig;
		player = Local.GetProfile(typeof(PlayerProfile)) as PlayerProfile;
		bossConfig = Local.GetConfig(typeof(BossConfig)) as BossConfig;

		// Groups bosses by level. The text after the first underscore of each Id must be an
		// integer, so an Id shaped like "name_3" goes to level 3, and an Id without that part
		// makes the index or int.Parse throw.
		Dictionary<int, List<BossData>> bossLvDataDic = new Dictionary<int, List<BossData>>();
		int maxLevel = 0;
		foreach(BossData bossData in bossConfig.bossDataList)
		{
			string[] idArray = bossData.Id.Split(new char[]{'_'});
			int level = int.Parse(idArray[1]);
			if(!bossLvDataDic.ContainsKey(level))
			{
				bossLvDataDic.Add(level, new List<BossData>());
			}
			if(maxLevel < level)
			{
				maxLevel = level;
			}
			bossLvDataDic[level].Add(bossData);
		}
		SpecialController.Instance.SetupSpecialItem();
		// Concatenates levels 1 to maxLevel in order and keeps config order within a level. Every
		// level in that range needs at least one boss, or the dictionary lookup throws. Example:
		// levels 1, 2 and 3, with two bosses at level 2, give five entries ordered 1, 2, 2, 3.
		for(int i = 1; i <= maxLevel; i++)
		{
			bossDataList.AddRange(bossLvDataDic[i]);
		}

		// Uses whatever bossIndex holds, which is 0 by default, so the first stage normally gets
		// the lowest-level boss.
		currentBossData = bossDataList[bossIndex];

		heroConfig = Local.GetConfig(typeof(HeroConfig)) as HeroConfig;

		Debug.Log("SelectedHeroList: " + player.SelectedHeroList.Count);
		// Looks up the profile for each selected name; the order of SelectedHeroList is the order
		// in which heroes replace each other.
		foreach(string heroName in player.SelectedHeroList)
		{
			heroDataList.Add(player.GetHeroProfileDataByNameID(heroName));
		}

		skillConfig = Local.GetConfig(typeof(SkillConfig)) as SkillConfig;

		// SetbossType reads currentBossData.Name, so it must run after currentBossData is
		// assigned.
		SetbossType();
		// heroIndex is 0 here, so the first selected hero starts, and InvokeStartGame then
		// advances the index.
		PlayerController.Instance.SetCurrentPlayer(heroDataList[heroIndex]);
		HeroData heroData = heroConfig.GetHeroDataByID(heroDataList[heroIndex].Id);
		SkillController.Instance.SetupSkill(skillConfig.GetSkillDataByID(heroData.skillID), heroData.SkillP);
		// Only Start sets this flag, so only the first intro plays the prison animation.
		isAnimationPrisonAtStartGame = true;
	}

	/// <summary>
	/// Begins play; the tutorial's last page calls it. It shows the hero strip and starts the intro
	/// coroutine, then moves heroIndex to the second hero so that SetNextCharacter brings in the
	/// next one.
	/// </summary>
	public void InvokeStartGame()
	{
		TopUIGameplayController.Instance.SetShowChar(player.SelectedHeroList);
		StartCoroutine(AnimateStartGame());
		heroIndex++;
	}

	private void Update ()
	{

	}

	/// <summary>
	/// Replaces the current hero with heroDataList[heroIndex], keeping it immortal and without a
	/// collider while MovementController walks it in from the left; NextCharacterCallback restores
	/// control. heroIndex must be below heroDataList.Count, or the list access throws.
	/// </summary>
	public void SetNextCharacter ()
	{
		if(state != GamePlayState.BONUSSTAGE && state != GamePlayState.START)
			state = GamePlayState.ANIMATION;
		SpecialController.Instance.ResetSpecialItem();
		PlayerController.Instance.InActiveCollider();
		PlayerController.Instance.isStartNextChar = true;
		PlayerController.Instance.Immortal();
		PlayerController.Instance.SetCurrentPlayer(heroDataList[heroIndex]);
		HeroData heroData = heroConfig.GetHeroDataByID(heroDataList[heroIndex].Id);
		SkillController.Instance.SetupSkill(skillConfig.GetSkillDataByID(heroData.skillID), heroData.SkillP);
		DisableButtonControl();
		MovementController.Instance.transform.localPosition = new Vector3(-771.630f, 0f, 0f);
		TopUIGameplayController.Instance.GoToNextChar();
		MovementController.Instance.StartGoToTG(NextCharacterCallback);
		heroIndex++;
	}

	/// <summary>
	/// Same walk-in as SetNextCharacter, but with the hero chosen on the hire screen. isPlaying is
	/// set back to true because Lose cleared it, and heroIndex still advances.
	/// </summary>
	public void SetHireCharacter (HeroData _heroData, HeroProfileData _heroProfileData)
	{
		state = GamePlayState.ANIMATION;
		isPlaying = true;
		SpecialController.Instance.ResetSpecialItem();
		PlayerController.Instance.InActiveCollider();
		PlayerController.Instance.isStartNextChar = true;
		PlayerController.Instance.Immortal();
		PlayerController.Instance.SetCurrentPlayer(_heroProfileData);
		SkillController.Instance.SetupSkill(skillConfig.GetSkillDataByID(_heroData.skillID), _heroData.SkillP);
		DisableButtonControl();
		MovementController.Instance.transform.localPosition = new Vector3(-771.630f, 0f, 0f);
		TopUIGameplayController.Instance.ShowHireChar(_heroData.NameId);
		MovementController.Instance.StartGoToTG(NextCharacterCallback);
		heroIndex++;
	}

	/// <summary>
	/// Ends a hero walk-in. It returns the state to GAMEPLAY unless a bonus stage is running, then
	/// re-enables the collider, the input and the skill button check.
	/// </summary>
	private void NextCharacterCallback ()
	{
		if(state != GamePlayState.BONUSSTAGE)
			state = GamePlayState.GAMEPLAY;
		Debug.Log("NextCharacterCallback");
		PlayerController.Instance.ActiveCollider();
		PlayerController.Instance.NextCharacterImmortal();
		EnableButtonControl();
		PlayerController.Instance.isStartNextChar = false;
	}

	public void PlayAgain()
	{
		// Reloads the current scene, which resets all the state held here.
		Application.LoadLevel(Application.loadedLevelName);
	}

	public void GoToMainMenu()
	{
		Application.LoadLevel("Lobby");
	}

	public void Win ()
	{
		isPlaying = false;
		resultLB.text = "You Win!!!";
		resultObj.SetActive(true);
		FireController.Instance.OnResetPressTime();
		MovementController.Instance.StopMoveControl();
		PlayerController.Instance.Hide();
	}

	/// <summary>
	/// The first call only opens the hire screen. HireHeroController.Open returns false once the
	/// screen has opened before, so a later Lose, for example from Skip, shows the result, stops
	/// input and hides the hero and the bosses' weak spots.
	/// </summary>
	public void Lose ()
	{
		isPlaying = false;
		if(!HireHeroController.Instance.Open())
		{
			ResultController.Instance.ShowResult();
			FireController.Instance.OnResetPressTime();
			MovementController.Instance.StopMoveControl();
			BChickController.Instance.HideWeak();
			BCowController.Instance.HideWeak();
			BSheepController.Instance.HideWeak();
			PlayerController.Instance.Hide();
		}
	}

	/// <summary>
	/// Only stops firing and sets END; the result screen or hire screen is left to Lose.
	/// </summary>
	public void OnDie ()
	{
		FireController.Instance.OnResetPressTime();
		FireController.Instance.DisabledFire();

		state = GamePlayState.END;
	}

	/// <summary>
	/// Runs after a boss is beaten: it freezes input, moves to the next boss and replays the intro.
	/// After the last boss it wraps bossIndex to 0 and shows the friend prisoner without starting a
	/// stage.
	/// </summary>
	public void NextStage ()
	{
		Debug.Log("NextStage");
		FireController.Instance.OnResetPressTime();
		FireController.Instance.DisabledFire();
		MovementController.Instance.StopAndDisableMove();
		if(CloudControl.Instance.TopFriend.Count > 0)
		{
			Debug.Log(CloudControl.Instance.TopFriend[Random.Range(0, CloudControl.Instance.TopFriend.Count)].firstName);
		}
		Debug.Log(NorriLix.Social.FirstName);
		bossIndex++;
		if(bossIndex >= bossDataList.Count)
		{
			UIPrisoner.Instance.ShowFriendPrisoner(CloudControl.Instance.RandomFriend());
			bossIndex = 0;
			return;
		}
		currentBossData = bossDataList[bossIndex];
		SetbossType();
		StartCoroutine(AnimateStartGame());
		
	}

	/// <summary>
	/// Set by SetbossType when a new round begins and cleared once the round banner has been shown.
	/// </summary>
	bool needShowRound;
	bool isAnimationPrisonAtStartGame;
	/// <summary>
	/// Sequence: the hero walks in, an optional round banner shows, 1.5 s pass, then the stage
	/// banner and boss walk-in, then 5 s. After that come the prison animation or the bullets and
	/// the boss dialogue, whose close starts the HP bar, which ends in StartGame.
	/// </summary>
	IEnumerator AnimateStartGame ()
	{
		Debug.Log("AnimateStartGame");
		state = GamePlayState.ANIMATION;
		DisableButtonControl();
		PlayerController.Instance.InActiveCollider();
		MovementController.Instance.StartGoToTG();

		if(needShowRound)
		{
			needShowRound = false;
			TopUIGameplayController.Instance.ShowBossName("ROUND", string.Empty + round);
		}

		yield return new WaitForSeconds(1.5f);

		// stageShow is incremented before the banner, so the first stage shows as 1.
		stageShow++;
		BulletScoreManager.SetShow(stageShow);
		TopUIGameplayController.Instance.ShowBossName("STAGE", string.Empty + stageShow);
		if(bossType == BossType.ROBOTCHICK)
		{
			BChickController.Instance.GoToTargetForStartGame();
		}
		else if(bossType == BossType.ROBOTCOW)
		{
			BCowController.Instance.GoToTargetForStartGame();
		}
		else if(bossType == BossType.ROBOTSHEEP)
		{
			BSheepController.Instance.GoToTargetForStartGame();
		}
		else if(bossType == BossType.SPECIAL)
		{
			BPrisonController.Instance.GoToTargetForStartGame();
		}
		yield return new WaitForSeconds(5f);
		if(isAnimationPrisonAtStartGame)
		{
			// The prison animation calls SetBulletAndHpbar when it ends, so both branches continue
			// the same way.
			AnimationPrison.Instance.Play(SetBulletAndHpbar);
			isAnimationPrisonAtStartGame = false;
		}
		else
			SetBulletAndHpbar();
	}

	/// <summary>
	/// Shows the start bullets and opens the current boss's dialogue; closing that dialogue calls
	/// AnimateHPBossBar.
	/// </summary>
	void SetBulletAndHpbar()
	{
		StartBulletController.Instance.SetActiveStartItem();
		GamePlayDialogueController.Instance.OpenDialogue(currentBossData.Name);
	}

	/// <summary>
	/// Fills the HP bar from the active boss's maxHp and passes StartGame as the callback for when
	/// the bar finishes. A bossType outside the four cases never reaches StartGame.
	/// </summary>
	public void AnimateHPBossBar ()
	{
		if(bossType == BossType.ROBOTCHICK)
		{
			TopUIGameplayController.Instance.StartGameAnimateHPBossBar(bossType.ToString(), BChickController.Instance.maxHp, StartGame);
		}
		else if(bossType == BossType.ROBOTCOW)
		{
			TopUIGameplayController.Instance.StartGameAnimateHPBossBar(bossType.ToString(), BCowController.Instance.maxHp, StartGame);
		}
		else if(bossType == BossType.ROBOTSHEEP)
		{
			TopUIGameplayController.Instance.StartGameAnimateHPBossBar(bossType.ToString(), BSheepController.Instance.maxHp, StartGame);
		}
		else if(bossType == BossType.SPECIAL)
		{
			TopUIGameplayController.Instance.StartGameAnimateHPBossBar(bossType.ToString(), BPrisonController.Instance.maxHp, StartGame);
		}
	}

	/// <summary>
	/// Final step of a stage intro. It enables collisions, spawning and the boss, then input, the
	/// GAMEPLAY state, special items and isPlaying, and finally the bonus-stage timer and the enemy
	/// assist check.
	/// </summary>
	void StartGame ()
	{
		Debug.Log("StartGame");
		PlayerController.Instance.ActiveCollider();

		SpawnController.Instance.StartGameCreateSpawn();
		if(bossType == BossType.ROBOTCHICK)
		{
			BChickController.Instance.SetupForStartGame();
		}
		else if(bossType == BossType.ROBOTCOW)
		{
			BCowController.Instance.SetupForStartGame();
		}
		else if(bossType == BossType.ROBOTSHEEP)
		{
			BSheepController.Instance.SetupForStartGame();
		}
		else if(bossType == BossType.SPECIAL)
		{
			BPrisonController.Instance.SetupForStartGame();
		}
		EnableButtonControl();
		Instance.state = GamePlayState.GAMEPLAY;
		SpecialController.Instance.StartSpecialItem();
		isPlaying = true;

		BonusStageController.Instance.StartDelayBonusInGame();
		EnemyAssistController.Instance.CheckAndInvokeAssist();
	}

	/// <summary>
	/// DisableButtonControl and EnableButtonControl are paired around every intro and walk-in;
	/// enabling only re-checks the skill gate and does not force the skill button on.
	/// </summary>
	public void DisableButtonControl()
	{
		MovementController.Instance.StopAndDisableMove();
		FireController.Instance.OnResetPressTime();
		FireController.Instance.DisabledFire();
		SkillController.Instance.DisableSkillBT();
	}

	public void EnableButtonControl()
	{
		MovementController.Instance.EnableMove();
		FireController.Instance.EnabledFire();
		SkillController.Instance.CheckSkillGate();
	}

	/// <summary>
	/// Registers the boss name for round counting, then picks bossType by a case-insensitive
	/// substring of the name, checked in the order chick, cow, sheep, prison, and passes the boss
	/// data to that controller. Example: names set up in the order A, B, A give the second A index
	/// 0, so round goes from 1 to 2 and the next intro shows ROUND 2, while a return of B changes
	/// nothing. A name matching none of the four keeps the previous bossType.
	/// </summary>
	private void SetbossType ()
	{
		if(!bossNameToCntRoundDic.ContainsKey(currentBossData.Name))
		{
			bossNameToCntRoundDic.Add(currentBossData.Name, 0);
		}
		if(!bossNameList.Contains(currentBossData.Name))
		{
			bossNameList.Add(currentBossData.Name);
		}
		else if(bossNameList.IndexOf(currentBossData.Name) == 0)
		{
			needShowRound = true;
			round++;
		}
		bossNameToCntRoundDic[currentBossData.Name]++;

		if(currentBossData.Name.ToLower().Contains("chick"))
		{
			Debug.Log("SetbossType chick");
			bossType = BossType.ROBOTCHICK;
			BChickController.Instance.SetupBoss(currentBossData);
		}
		else if(currentBossData.Name.ToLower().Contains("cow"))
		{
			bossType = BossType.ROBOTCOW;
			BCowController.Instance.SetupBoss(currentBossData);
		}
		else if(currentBossData.Name.ToLower().Contains("sheep"))
		{
			Debug.Log("SetbossType sheep");
			bossType = BossType.ROBOTSHEEP;
			BSheepController.Instance.SetupBoss(currentBossData);
		}
		else if(currentBossData.Name.ToLower().Contains("prison"))
		{
			Debug.Log("SetbossType SPECIAL");
			bossType = BossType.SPECIAL;
			BPrisonController.Instance.SetupBoss(currentBossData);
		}
	}

	/// <summary>
	/// Moves the control panel far off-screen instead of deactivating it, so its GameObject stays
	/// active; ShowController puts it back at the origin.
	/// </summary>
	public void HideController ()
	{
		controllerPanel.transform.localPosition = Vector3.right * 10000f;
	}

	public void ShowController ()
	{
		controllerPanel.transform.localPosition = Vector3.zero;
	}

	public bool IsPlaying {
		get {
			return isPlaying;
		}
	}

	public BossData CurrentBossData {
		get {
			return currentBossData;
		}
	}

	/// <summary>
	/// Returns the second entry of the config's own list, not of the level-sorted bossDataList, and
	/// throws when the config holds fewer than two bosses.
	/// </summary>
	public BossData SecondBossData {
		get {
			return bossConfig.bossDataList[1];
		}
	}

	/// <summary>
	/// The setter lets other code jump to any boss; NextStage increments from whatever value was
	/// set.
	/// </summary>
	public int BossIndex {
		get {
			return bossIndex;
		}
		set {
			bossIndex = value;
		}
	}

	public HeroConfig HeroCF {
		get {
			return heroConfig;
		}
	}

	public int HeroIndex {
		get {
			return heroIndex;
		}
	}

	public PlayerProfile Player {
		get {
			return player;
		}
	}

	public SettingConfig SettingCF {
		get {
			return settingCF;
		}
	}

	/// <summary>
	/// True when the controller for the current bossType reports hp at or below zero; false for any
	/// other type.
	/// </summary>
	public bool IsBossDie {
		get {
			if(bossType == BossType.ROBOTCHICK)
			{
				return BChickController.Instance.hp <= 0;
			}
			else if(bossType == BossType.ROBOTCOW)
			{
				return BCowController.Instance.hp <= 0;
			}
			else if(bossType == BossType.ROBOTSHEEP)
			{
				return BSheepController.Instance.hp <= 0;
			}
			else if(bossType == BossType.SPECIAL)
			{
				return BPrisonController.Instance.hp <= 0;
			}
			return false;
		}
	}

	public BaseHeroStatConfig BaseHeroStatCF {
		get {
			return baseHeroStatCF;
		}
	}

	public static GamePlayController Instance {
		get {
			return instance;
		}
	}

	protected event SuccessHandler onDie;
	protected event SuccessHandler onStartOver;

	public delegate void SuccessHandler();
}
