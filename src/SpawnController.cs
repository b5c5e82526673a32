/*
 * Spawns the boss's minion enemies and drops pickup items, recycling both through object pools.
 * Start loads the configs, orders enemy data by the group number in each Id, and builds inactive
 * minions and item drops ahead of time. StartGameCreateSpawn then starts a periodic check that
 * refills the field up to maxEnemy by scheduling CreateEnemy. Each minion is handed a reset
 * callback that returns it to its pool and lowers the live count, so enemy and missingEnemy are
 * shared between creation, the check and those callbacks. Item drops move between bulletList and
 * activeBulletList the same way, through GetItem and ResetItemDrop.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EnemyPFClass
{
	public GameObject miniChickPF;
	public GameObject miniCowPF;
	public GameObject miniSheepPF;
}

public class SpawnController : MonoBehaviour {
	private static SpawnController instance;
	public EnemyPFClass enemyPF;
	public GameObject itemBulletPF;

	/// <summary>
	/// missingEnemy is how many CreateEnemy calls remain in the current refill burst, and enemy is
	/// the number of live minions, raised on creation and lowered by the reset callbacks.
	/// </summary>
	public int missingEnemy;
	public int enemy;
	public float spawnPeriod = 5;
	public float spawnDelay = 3;
	public float waitAtSpawn = 1;
	public int maxEnemy = 5;

	public float bulletChance = 1;
	public float scoreChance = 0.5f;
	public float gapFrame = 4;

	public BoxCollider floorBoxCollider;
	public GameObject itemPanel;

	/// <summary>
	/// Each kind has an idle pool and an active list, and an object is in exactly one of them while
	/// these methods move it.
	/// </summary>
	private List<ItemDropScript> bulletList = new List<ItemDropScript> ();
	private List<ItemDropScript> activeBulletList = new List<ItemDropScript> ();

	private List<MiniChickController> miniChickList = new List<MiniChickController>();
	private List<MiniChickController> activeMiniChickList = new List<MiniChickController>();
	public List<MiniChickController> ActiveMiniChickList
	{
		get{ return this.activeMiniChickList; }
	}

	private List<MiniCowController> miniCowList = new List<MiniCowController>();
	private List<MiniCowController> activeMiniCowList = new List<MiniCowController>();
	public List<MiniCowController> ActiveMiniCowList
	{
		get{ return this.activeMiniCowList; }
	}

	/// <summary>
	/// Sheep share the MiniChickController component and differ only by prefab.
	/// </summary>
	private List<MiniChickController> miniSheepList = new List<MiniChickController>();
	private List<MiniChickController> activeMiniSheepList = new List<MiniChickController>();
	public List<MiniChickController> ActiveMiniSheepList
	{
		get{ return this.activeMiniSheepList; }
	}

	private NorriLix.SettingConfig settingConfig;
	private NorriLix.EnemyConfig enemyConfig;
	public List<NorriLix.EnemyData> enemyDataList = new List<NorriLix.EnemyData> ();

	private NorriLix.EnemyData currentEnemyData;
	public NorriLix.EnemyData CurrentEnemyData
	{
		get{ return this.currentEnemyData; }
	}

	private NorriLix.ItemDropConfig itemDropCF;

	protected virtual void Awake ()
	{
		instance = this;
	}

	public static SpawnController Instance
	{
		get { return instance; }
	}

	/// <summary>
	/// Only the chick and cow boss types map to a prefab here; every other type gets null.
	/// </summary>
	protected GameObject GetEnemyPF(){
		if (GamePlayController.Instance.bossType == BossType.ROBOTCHICK) {
			return enemyPF.miniChickPF;
		} else if (GamePlayController.Instance.bossType == BossType.ROBOTCOW) {
			return enemyPF.miniCowPF;
		}
        return null;
	}

	/// <summary>
	/// Reads GamePlayController.Instance, so that singleton must already exist, which holds when it
	/// is set in its Awake.
	/// </summary>
	protected virtual void Start()
	{
        settingConfig = NorriLix.Local.GetConfig(typeof(NorriLix.SettingConfig)) as NorriLix.SettingConfig;
		enemyConfig = NorriLix.Local.GetConfig(typeof(NorriLix.EnemyConfig)) as NorriLix.EnemyConfig;
		itemDropCF = NorriLix.Local.GetConfig(typeof(NorriLix.ItemDropConfig)) as NorriLix.ItemDropConfig;

		Dictionary<int, List<NorriLix.EnemyData>> dataByGroup = new Dictionary<int, List<NorriLix.EnemyData>>();
		int maxNum = 0;
		foreach(var enemyData in enemyConfig.enemyDataList){
			// The group is the number after the first underscore of the Id, so an Id such as "a_3"
			// lands in group 3, and an Id without an underscore or without a number there throws.
			int index = int.Parse(enemyData.Id.Split('_')[1]);
			if(!dataByGroup.ContainsKey(index))
			{
				dataByGroup.Add(index, new List<NorriLix.EnemyData>());
			}
			if(maxNum < index)
			{
				maxNum = index;
			}
			dataByGroup[index].Add(enemyData);
			Debug.Log(enemyData.Name + "/" + index);
		}
		// Groups are appended in order 1 to the highest number, so every group in that range must
		// exist or the dictionary indexer throws, and group 0 entries are left out.
		for(int i=1;i<=maxNum;i++)
		{
			enemyDataList.AddRange(dataByGroup[i]);
		}


		// BossIndex selects from this ordered list, when it has an entry there.
		if (GamePlayController.Instance.BossIndex < enemyDataList.Count) {
			this.currentEnemyData = enemyDataList[GamePlayController.Instance.BossIndex];
		}

		// Ten of each minion kind are made up front; the Create methods only instantiate more once
		// a pool runs dry.
		for (int i=0; i<10; i++) {
			var mChick = NGUITools.AddChild (gameObject, enemyPF.miniChickPF).GetComponent<MiniChickController> ();
			miniChickList.Add (mChick);
			mChick.gameObject.SetActive (false);

			var cow = NGUITools.AddChild (gameObject, enemyPF.miniCowPF).GetComponent<MiniCowController> ();
			miniCowList.Add (cow);
			cow.gameObject.SetActive (false);

			var sheep = NGUITools.AddChild(gameObject, enemyPF.miniSheepPF).GetComponent<MiniChickController>();
			miniSheepList.Add (sheep);
			sheep.gameObject.SetActive (false);
		}

		// Starts as a full burst, though CheckEnemyPeriod recomputes it before any spawning.
		this.missingEnemy = this.maxEnemy;

		for (int i = 0; i < 2; i++) {
			var item = NGUITools.AddChild (itemPanel, itemBulletPF).transform.GetChild(0).GetComponent<ItemDropScript>();
			bulletList.Add (item);
			item.mainGroup.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// When BossIndex has no entry, no spawn check is scheduled and no minions appear.
	/// </summary>
	public void StartGameCreateSpawn()
	{
		Debug.LogError ("In BossIndex " + GamePlayController.Instance.BossIndex + " enemyCount " + enemyDataList.Count);
		if (GamePlayController.Instance.BossIndex < enemyDataList.Count) {
			Debug.LogError ("In");
			this.currentEnemyData = enemyDataList[GamePlayController.Instance.BossIndex];

			// The first check runs after one second and then every spawnPeriod seconds.
			InvokeRepeating ("CheckEnemyPeriod", 1, spawnPeriod);
		}
	}

	/// <summary>
	/// Always drops one colored bullet at the position, then may add one extra item from the drop
	/// config.
	/// </summary>
	public void DropItem(Vector3 pos, EnemyColor _color)
	{
		string animatorTrigger = string.Empty;
		var item = GetItem ();
		activeBulletList.Add (item);
		item.mainGroup.transform.position = new Vector3 (pos.x, pos.y, item.transform.position.z);
		animatorTrigger = GetBounceAnimator ();
		item.ActiveBullet (_color, animatorTrigger);
		Debug.Log("ItemBullet animatorTrigger: " + animatorTrigger);



		// One roll is compared with every entry and the first entry whose chance percent covers it
		// wins, so with chances 30 then 20 a roll of 0.15 picks the first, and the second never
		// fires.
		float val = Random.value;
		foreach (var data in itemDropCF.ItemDropDataList) {
			if (val <= data.chance * 0.01f) {
				var itemDrop = GetItem ();
				activeBulletList.Add (itemDrop);
				float posy = Random.Range (pos.y - 0.2f, pos.y + 0.2f);
				itemDrop.mainGroup.transform.position = new Vector3 (pos.x, posy, itemDrop.transform.position.z);
				// Passing the first trigger forces the other bounce animation, so the two drops do
				// not move in step.
				animatorTrigger = GetBounceAnimator (animatorTrigger);
				Debug.Log ("ItemDrop: " + data.Name + " animatorTrigger: " + animatorTrigger);
				if (data.Name == "hp") {
					itemDrop.ActiveHP (animatorTrigger, data.Detail);
				} else if (data.Name == "energy") {
					itemDrop.ActiveEnergy (animatorTrigger, data.Detail);
				} else if (data.Name == "score1" || data.Name == "score2") {
					// Either score entry becomes a score or a skill pickup with equal odds.
					if (Random.value >= 0.5f) {
						itemDrop.ActiveScore (animatorTrigger, data.Detail);
					} else {
						itemDrop.ActiveSkill (animatorTrigger, data.Detail);
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Reuses the oldest idle item, or instantiates a new one under itemPanel when the pool is
	/// empty; the caller must add it to activeBulletList.
	/// </summary>
	private ItemDropScript GetItem()
	{
		ItemDropScript scp = null;
		if (bulletList.Count>0) {
			scp = bulletList [0];
			bulletList.RemoveAt(0);
		} else {
			scp = NGUITools.AddChild (itemPanel, itemBulletPF).transform.GetChild(0).GetComponent<ItemDropScript> ();
		}
		return scp;
	}

	/// <summary>
	/// Without an argument the choice is 50/50, since the integer Range excludes 2; with any
	/// argument the result is the other trigger, and anything other than "Bounce2" yields
	/// "Bounce2".
	/// </summary>
	public string GetBounceAnimator(string _exceptTrigger = "")
	{
		if (_exceptTrigger == string.Empty) {
			int ran = UnityEngine.Random.Range (0, 2);
			if (ran == 0) {
				return "Bounce";
			} else {
				return "Bounce2";
			}
		} else {
			if(_exceptTrigger == "Bounce2"){
				return "Bounce";
			}else{
				return "Bounce2";
			}
		}
	}

	public void ResetAllItemDrop()
	{
		StartBulletController.Instance.ResetAllBullet ();
        EnemyAssistSpawnItemController.Instance.ResetAllItemDrop();
        if (this.activeBulletList.Count == 0) {
			return;
		}
		// Walks backwards because ResetItemDrop removes entries from the list being walked.
		for (int i = this.activeBulletList.Count - 1; i >= 0; i--) {
			this.ResetItemDrop (this.activeBulletList [i]);
		}
	}

	public void ResetItemDrop(ItemDropScript _itemBullet)
	{
		if (activeBulletList.Contains (_itemBullet)) {
			activeBulletList.Remove (_itemBullet);
			bulletList.Add (_itemBullet);
			_itemBullet.mainGroup.gameObject.SetActive(false);
		} else {
			Debug.Log ("Beware Item not in active");
		}
	}

	/// <summary>
	/// Starts at -1 so the first pick never rerolls.
	/// </summary>
	private int lastRandomPath = -1;
	/// <summary>
	/// Returns empty when there is no config or no paths. Otherwise, with more than one path, it
	/// rerolls until the index differs from the previous pick.
	/// </summary>
	protected string RandomPathID()
	{
		if(settingConfig == null || settingConfig.PathIDList.Count == 0)
		{
			return string.Empty;
		}
		var random = UnityEngine.Random.Range(0, settingConfig.PathIDList.Count);
		while(random == lastRandomPath && settingConfig.PathIDList.Count > 1)
		{
			random = UnityEngine.Random.Range(0, settingConfig.PathIDList.Count);
		}
		lastRandomPath = random;
		return settingConfig.PathIDList[random];
	}

	protected string RandomMovement()
	{
		if(settingConfig == null || settingConfig.MoveIDList.Count == 0)
		{
			return string.Empty;
		}
		return settingConfig.MoveIDList[UnityEngine.Random.Range(0, settingConfig.MoveIDList.Count)];
	}

	/// <summary>
	/// Each period, if live minions are below maxEnemy, restarts the burst with the shortfall; with
	/// maxEnemy 5 and enemy 2, three CreateEnemy calls run at 1, 1+spawnDelay and 1+2×spawnDelay
	/// seconds, and the next call cancels the repeat.
	/// </summary>
	private void CheckEnemyPeriod()
	{
		if (this.enemy < this.maxEnemy) {
			// Cancelling first keeps a single repeating burst even when the previous one has not
			// finished.
			if (IsInvoking ("CreateEnemy")) {
				CancelInvoke ("CreateEnemy");
			}
			this.missingEnemy = this.maxEnemy - this.enemy;
			InvokeRepeating ("CreateEnemy", 1, spawnDelay);
		}
	}

	/// <summary>
	/// Called repeatedly by InvokeRepeating; it stops itself once the burst count reaches zero.
	/// </summary>
	private void CreateEnemy()
	{
		if(this.missingEnemy == 0)
		{
			if (IsInvoking ("CreateEnemy")) {
				CancelInvoke ("CreateEnemy");
			}
			return;
		}
		if (GamePlayController.Instance.bossType == BossType.ROBOTCHICK) {
			CreateMiniChick ();
		} else if (GamePlayController.Instance.bossType == BossType.ROBOTCOW) {
			CreateMiniCow ();
		} else if (GamePlayController.Instance.bossType == BossType.ROBOTSHEEP) {
			CreateMiniSheep ();
		}else if (GamePlayController.Instance.bossType == BossType.SPECIAL) {
			CreateMiniChick ();
		}
	}

	private void CreateMiniChick()
	{
		MiniChickController scp = null;
		if (miniChickList.Count > 0) {
			scp = miniChickList [0];
			miniChickList.RemoveAt (0);
		} else {
			scp = NGUITools.AddChild (gameObject, enemyPF.miniChickPF).GetComponent<MiniChickController> ();
		}

		activeMiniChickList.Add (scp);
		this.enemy++;
		this.missingEnemy--;
		scp.gameObject.SetActive (true);
		// ResetMiniChickEnemy is the callback that later returns this minion to the idle pool.
		scp.ActiveThisEnemy (waitAtSpawn, PathManager.Instance.GetPath (RandomPathID ()), RandomMovement(), this.currentEnemyData, ResetMiniChickEnemy);
    }

    void CreateMiniCow()
    {
        MiniCowController scp = null;
        if (miniCowList.Count > 0)
        {
            scp = miniCowList[0];
            miniCowList.RemoveAt(0);
        }
        else
        {
            scp = NGUITools.AddChild(gameObject, enemyPF.miniCowPF).GetComponent<MiniCowController>();
        }

        activeMiniCowList.Add(scp);
        this.enemy++;
        this.missingEnemy--;
        scp.gameObject.SetActive(true);

		Debug.LogError ("CreateMiniCow");

		scp.ActiveThisEnemy(waitAtSpawn, PathManager.Instance.GetPath(RandomPathID()), RandomMovement(), this.currentEnemyData, new MiniCowController.OnResetEnemyHandler(ResetMiniCowEnemy));
    }

	void CreateMiniSheep()
	{
		MiniChickController scp = null;
		if (miniSheepList.Count > 0) {
			scp = miniSheepList [0];
			miniSheepList.RemoveAt (0);
		} else {
			scp = NGUITools.AddChild (gameObject, enemyPF.miniSheepPF).GetComponent<MiniChickController> ();
		}

		activeMiniSheepList.Add (scp);
		this.enemy++;
		this.missingEnemy--;
		scp.gameObject.SetActive (true);
		scp.ActiveThisEnemy(waitAtSpawn, PathManager.Instance.GetPath(RandomPathID()), RandomMovement(), this.currentEnemyData, new MiniChickController.OnResetEnemyHandler(ResetMiniSheepEnemy));
	}
	/// <summary>
	/// Returns a minion to its idle pool and lowers the live count so the next periodic check can
	/// replace it.
	/// </summary>
	public void ResetMiniChickEnemy(MiniChickController _enemy)
	{
		activeMiniChickList.Remove (_enemy);
		miniChickList.Add (_enemy);
		_enemy.gameObject.SetActive (false);
        this.enemy--;
	}

	public void ResetMiniCowEnemy(MiniCowController _enemy)
	{
		activeMiniCowList.Remove (_enemy);
		miniCowList.Add (_enemy);
		_enemy.gameObject.SetActive (false);
		this.enemy--;
	}

	public void ResetMiniSheepEnemy(MiniChickController _enemy)
	{
		activeMiniSheepList.Remove (_enemy);
		miniSheepList.Add (_enemy);
		_enemy.gameObject.SetActive (false);
		this.enemy--;
	}

	public void StopInvoking()
	{
		CancelInvoke ();
	}

	/// <summary>
	/// Cancels every pending invoke on this component, both the periodic check and any burst,
	/// before telling the live minions of the current boss type to die.
	/// </summary>
	public void OnBossDie()
	{
		StopInvoking ();
		if (GamePlayController.Instance.bossType == BossType.ROBOTCHICK) {
			if (activeMiniChickList.Count > 0) {
				for (int i = 0; i < activeMiniChickList.Count; i++) {
					activeMiniChickList [i].Die ();
				}
			}
		} else if (GamePlayController.Instance.bossType == BossType.ROBOTCOW) {
			if (activeMiniCowList.Count > 0) {
				for (int i = 0; i < activeMiniCowList.Count; i++) {
					activeMiniCowList [i].Die ();
				}
			}		
		} else if (GamePlayController.Instance.bossType == BossType.ROBOTSHEEP) {
			if (activeMiniSheepList.Count > 0) {
				// The sheep list is walked from the end.
				for (int i = activeMiniSheepList.Count - 1; i >= 0; i--) {
					activeMiniSheepList[i].Die ();
				}
			}		
		}
	}
}
