/*
 * Tracks one play session's score, experience and material drops, and writes the results into the
 * player's profile when the run ends. Start loads the profile and configs from Local, builds a
 * pool of eleven floating score popups, indexes owned materials by id and groups configured
 * materials by level. During play, AddScore, AddBulletScore and AddBoostupScore add to separate
 * totals that the Score property sums, RandomMaterial queues drop ids and AddExp accumulates raw
 * experience. Afterwards UpdateBoostupScore, AddMaterialItem and UpdateExp apply boosts and push
 * the results into the profile and achievements; UpdateExp needs SetupData called first so the
 * selected hero list exists.
 */
using UnityEngine;
using System.Collections.Generic;
using NorriLix;

public class ScoreController : MonoBehaviour{
	/// <summary>
	/// Assigned in Awake, so Instance points at whichever ScoreController woke most recently.
	/// </summary>
	private static ScoreController instance;

	private PlayerProfile player;
	private MaterialConfig materialConfig;
	private HeroConfig heroCF;
	private ExpConfig expCF;
	private List<ScoreUpScript> scoreUpList = new List<ScoreUpScript>();

	/// <summary>
	/// Duplicates are kept on purpose, because each entry adds one to the owned stack.
	/// </summary>
	public List<string> materailIDList = new List<string>();//keep material to AddMaterialItem
	/// <summary>
	/// Filled in Start from the material config; RandomMaterial indexes keys 1, 2 and 3 directly
	/// whenever the matching chance is positive.
	/// </summary>
	private Dictionary<int, List<MaterialData>> levelToMaterialList = new Dictionary<int, List<MaterialData>>();
	/// <summary>
	/// Holds the same InventoryItemData objects as player.InventoryMatList, so changing Amount
	/// through this dictionary updates the profile.
	/// </summary>
	private Dictionary<string, InventoryItemData> idToInventoryMatDic = new Dictionary<string, InventoryItemData>();

	public GameObject scoreUpPF;
	public GameObject scoreUpPanelObj;
	/// <summary>
	/// Holds only points from AddScore until UpdateBoostupScore overwrites it with the boosted
	/// grand total.
	/// </summary>
	public int score = 0;
	public int characterExp = 0;
	public int playerExp = 0;

	[Header("Kill Enemy")]
	public int killMiniChick = 0;
	public int killMiniCow = 0;
	public int killMiniSheep = 0;
	public int killRoboChick = 0;
	public int killRoboCow = 0;
	public int killRoboSheep = 0;

	[Header("Bullet Count")]
	public int cntRedBullet = 0;
	public int cntBlueBullet = 0;
	public int cntYellowBullet = 0;

	[Header("Bullet Score")]
	public int redBulletScore = 0;
	public int blueBulletScore = 0;
	public int yellowBulletScore = 0;

	[Header("Boost Score")]
	public int fuelScore = 0;
	public int shieldScore = 0;
	public int powerupScore = 0;

	private List<HeroProfileData> selectedHeroProfileList;

	/// <summary>
	/// Seconds elapsed in the current double-score window; Update ends the window at 10.
	/// </summary>
	private float scoreSpecialCntTime = 0.0f;
	private bool isScoreXTwo = false;

	public static ScoreController Instance {
		get{ return instance; }
	}

	public ExpConfig ExpCF {
		get {
			return this.expCF;
		}
	}

	/// <summary>
	/// Sums the plain, bullet and boost parts: score 100, bullets 20 + 10 + 0 and boosts 5 + 0 + 0
	/// give 135.
	/// </summary>
	public int Score {
		get {
			return score+(redBulletScore+blueBulletScore+yellowBulletScore)+(fuelScore+shieldScore+powerupScore);
		}
	}

	public List<HeroProfileData> SelectedHeroProfileList{
		get {
			return selectedHeroProfileList;
		}
	}

	/// <summary>
	/// Registering the singleton in Awake lets other components use Instance from their own Start.
	/// </summary>
	private void Awake () {
		instance = this;
		this.score = 0;
		this.characterExp = 0;
		this.playerExp = 0;
	}

	private void Start(){
		this.player = Local.GetProfile (typeof(PlayerProfile)) as PlayerProfile;
		this.materialConfig = Local.GetConfig (typeof(MaterialConfig)) as MaterialConfig;
		this.heroCF = Local.GetConfig (typeof(HeroConfig)) as HeroConfig;
		this.expCF = Local.GetConfig (typeof(ExpConfig)) as ExpConfig;

		TopUIGameplayController.Instance.ChangeScoreLB(this.score);

		// The loop bound is inclusive, so it creates eleven popups, parked 100000 units up until
		// ShowScoreUp moves them.
		for(int i=0;i<=10;i++){
			var scScoreUp = NGUITools.AddChild(this.scoreUpPanelObj, this.scoreUpPF).GetComponent<ScoreUpScript>();
			scScoreUp.transform.localPosition = Vector3.up * 100000;
			this.scoreUpList.Add(scScoreUp);
		}

		// Dictionary.Add throws if the profile lists the same material id twice.
		foreach (var item in this.player.InventoryMatList) {
			this.idToInventoryMatDic.Add (item.Id, item);
		}

		foreach (var item in this.materialConfig.MaterialDataList) {
			if (!this.levelToMaterialList.ContainsKey (item.Level)) {
				this.levelToMaterialList.Add (item.Level, new List<MaterialData> ());
			}
			this.levelToMaterialList [item.Level].Add (item);
		}
		
	}

	private void Update(){
		// Because StartScoreXTwo zeroes the counter, the window lasts 10 seconds from the latest
		// call, not the first.
		if (this.isScoreXTwo) {
			this.scoreSpecialCntTime += Time.deltaTime;
			if(this.scoreSpecialCntTime >= 10.0f){
				this.isScoreXTwo = false;
				this.scoreSpecialCntTime = 0.0f;
				PlayerController.Instance.HideIconScoreXTwo();
			}
		}
	}

	public void StartScoreXTwo(){
		this.isScoreXTwo = true;
		this.scoreSpecialCntTime = 0.0f;
		
		PlayerController.Instance.ShowIconScoreXTwo();
	}

	/// <summary>
	/// Only this path is doubled: 25 points during double score adds and shows 50, while bullet and
	/// boost scores are never doubled.
	/// </summary>
	public void AddScore(int _value, Vector3 _pos){
		if(this.isScoreXTwo){
			_value *= 2;
		}
		this.score += _value;
		ShowScoreUp(_value, _pos);
	}

	/// <summary>
	/// A colour matching none of the branches adds nothing but still shows the popup with the
	/// value.
	/// </summary>
	public void AddBulletScore(int _value, Vector3 _pos, EnemyColor _color){

		if(_color == EnemyColor.blue){
			this.blueBulletScore += _value;
		} else if(_color == EnemyColor.red){
			this.redBulletScore += _value;
		} else if(_color == EnemyColor.yellow){
			this.yellowBulletScore += _value;
		}

		ShowScoreUp(_value, _pos);
	}

	/// <summary>
	/// Ids other than these three are ignored, and this path updates no label or popup.
	/// </summary>
	public void AddBoostupScore(int _value, string _id){

		if(_id == "shield"){
			this.shieldScore += _value;
		} else if(_id == "powerup"){
			this.powerupScore += _value;
		} else if(_id == "fuel"){
			this.fuelScore += _value;
		}
	}

	/// <summary>
	/// Refreshes the label with the full Score, then recycles popups round-robin by taking the
	/// first and moving it to the back, so the oldest is reused.
	/// </summary>
	private void ShowScoreUp(int _value, Vector3 _pos){
		TopUIGameplayController.Instance.ChangeScoreLB(this.Score);
		
		var scoreUp = this.scoreUpList[0];
		// The popup is positioned in panel-local space, so the world position is converted first.
		_pos = this.scoreUpPanelObj.transform.InverseTransformPoint(_pos);
		
		this.scoreUpList.Remove(scoreUp);
		
		scoreUp.Active(_value, _pos);
		
		this.scoreUpList.Add(scoreUp);
	}

	/// <summary>
	/// Raw totals; the percentage boosts are applied later in UpdateExp.
	/// </summary>
	public void AddExp(int _charExp, int _playerExp){
		this.characterExp += _charExp;
		this.playerExp += _playerExp;
	}

	/// <summary>
	/// Each level is rolled independently as a percent, so one call can queue zero to three ids: a
	/// level-2 chance of 25 passes when Random.value is below 0.25.
	/// </summary>
	public void RandomMaterial(int _chanceMatLv1, int _chanceMatLv2, int _chanceMatLv3){
		float r = 0.0f;
		if (_chanceMatLv1 > 0) {
			r = Random.value;
			if (r < _chanceMatLv1 * 0.01f) {	
				materailIDList.Add (this.levelToMaterialList [1] [Random.Range (0, this.levelToMaterialList [1].Count)].Id);
			}
		}
		
		if (_chanceMatLv2 > 0) {
			r = Random.value;
			if (r < _chanceMatLv2 * 0.01f) {
				materailIDList.Add (this.levelToMaterialList [2] [Random.Range (0, this.levelToMaterialList [2].Count)].Id);
			}
		}
		
		if (_chanceMatLv3 > 0) {
			r = Random.value;
			if (r < _chanceMatLv3 * 0.01f) {
				materailIDList.Add (this.levelToMaterialList [3] [Random.Range (0, this.levelToMaterialList [3].Count)].Id);
			}
		}
	}
	
	public void CountColor(EnemyColor _color){
		switch(_color){
		case EnemyColor.blue:
			this.cntBlueBullet++;
			ShowBulletManager.Instance.ShowAmount(this.cntBlueBullet, _color);
			break;
		case EnemyColor.red:
			this.cntRedBullet++;
			ShowBulletManager.Instance.ShowAmount(this.cntRedBullet, _color);
			break;
		case EnemyColor.yellow:
			this.cntYellowBullet++;
			ShowBulletManager.Instance.ShowAmount(this.cntYellowBullet, _color);
			break;
		}
	}

	/// <summary>
	/// Must run before UpdateExp, which iterates this list.
	/// </summary>
	public void SetupData(){
		this.selectedHeroProfileList = new List<HeroProfileData> ();
		foreach (var item in player.SelectedHeroList) {
			this.selectedHeroProfileList.Add (this.player.GetHeroProfileDataByNameID(item));
		}
	}

	/// <summary>
	/// Adds the ScoreUp percent to the grand total: Score 200 with Amount 10 gives (int)(200 +
	/// 20.0) = 220, stored in score and returned.
	/// </summary>
	public int UpdateBoostupScore(){
		if(SpecialController.Instance.TypeToBoostupDataDic.ContainsKey(SpecialType.ScoreUp)){
			score = (int)(this.Score + (this.Score * (SpecialController.Instance.TypeToBoostupDataDic[SpecialType.ScoreUp].Amount * 0.01f)));
		} else {
			score = this.Score;
		}
		// The stored high score is only ever raised.
		if (player.HighScore < score) {
			player.HighScore = score;
		}
		AchievementController.Instance.SubmitAchievement(AchievementType.Score, score);
		AchievementController.Instance.SubmitAchievement(AchievementType.InGame, 1);

		CloudControl.Instance.SubmitScore(score);
		return score;
	}

	/// <summary>
	/// Each queued id adds one to its stack, creating an entry at 0 for an unowned id and adding it
	/// to the profile list; this method does not clear the queue.
	/// </summary>
	public void AddMaterialItem(){

		if (this.materailIDList.Count > 0) {
			foreach (var item in this.materailIDList) {
					if (!this.idToInventoryMatDic.ContainsKey (item)) {
						InventoryItemData newData = new InventoryItemData ();
						newData.Id = item;
						newData.Amount = 0;
						this.idToInventoryMatDic.Add (item, newData);
						player.InventoryMatList.Add (newData);
					}
					this.idToInventoryMatDic [item].Amount++;
					// Stacks are capped at 99: owning 98 and receiving two drops leaves 99.
					if (this.idToInventoryMatDic [item].Amount > 99) {
					this.idToInventoryMatDic [item].Amount = 99;
				}
			}
		}
		
	}
	
	/// <summary>
	/// Boost percentages rewrite the totals in place: playerExp 150 with Amount 20 becomes 180.
	/// </summary>
	public void UpdateExp(){
		if(SpecialController.Instance.TypeToBoostupDataDic.ContainsKey(SpecialType.EXPPlayerUp)){
			playerExp = (int)(playerExp + (playerExp * (SpecialController.Instance.TypeToBoostupDataDic[SpecialType.EXPPlayerUp].Amount * 0.01f)));
		}
		if(SpecialController.Instance.TypeToBoostupDataDic.ContainsKey(SpecialType.EXPCharacterUp)){
			characterExp = (int)(characterExp + (characterExp * (SpecialController.Instance.TypeToBoostupDataDic[SpecialType.EXPCharacterUp].Amount * 0.01f)));
		}

		// Every selected hero gets the full characterExp, but only one next-level threshold is
		// checked, so at most one level-up per call and the excess is kept: 80 + 50 against 100
		// levels up and leaves 30.
		foreach (var item in this.selectedHeroProfileList) {
			HeroData data = this.heroCF.GetNextLevelByID(item.Id);
			item.Exp += characterExp;
			if (data != null &&  item.Exp >= data.Exp) {
				item.Exp -= data.Exp;
				this.player.AddHeroToInventory (data);
				if (data.Level == 5) {
					AchievementController.Instance.SubmitAchievement (AchievementType.HeroLevel5, 1);
				}
			}

		}
		

		// Levels are read from the config before and after adding exp, so crossing any number of
		// levels reports one level-up.
		int beforeConfigLevel = this.expCF.GetDataByExp (this.player.Exp).Level;
		
		this.player.Exp += this.playerExp;
		
		int afterConfigLevel = this.expCF.GetDataByExp (this.player.Exp).Level;
		
		if(beforeConfigLevel != afterConfigLevel){
			AchievementController.Instance.SubmitAchievement(AchievementType.PlayerLevel, 1);
			TopUIController.SetLevelup();
		}

		// Kill counters are sent as totals for the run.
		AchievementController.Instance.SubmitAchievement (AchievementType.KillChickRobo, this.killRoboChick);
		AchievementController.Instance.SubmitAchievement (AchievementType.KillCowRobo, this.killRoboCow);
		AchievementController.Instance.SubmitAchievement (AchievementType.KillSheepRobo, this.killRoboSheep);
		AchievementController.Instance.SubmitAchievement (AchievementType.KillMiniChick, this.killMiniChick);
		AchievementController.Instance.SubmitAchievement (AchievementType.KillMiniCow, this.killMiniCow);
		AchievementController.Instance.SubmitAchievement (AchievementType.KillMiniSheep, this.killMiniSheep);
	}

}
