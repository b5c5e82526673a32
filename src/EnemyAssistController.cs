/*
 * Pools and schedules the helper enemies that join later stages: sailor waves, single titan passes
 * that drop poop bullets, and pairs of cows. Start creates six of each kind, parked at y = 10000.
 * CheckAndInvokeAssist loads the stage's config, and RunAssist chooses sailors or a titan. When a
 * helper ends its path or dies, EnemyAssistScript.InActive calls FinishRunAssist, which returns it
 * to its pool and starts the next run unless Stop was called.
 */
using System.Collections.Generic;
using UnityEngine;
using NorriLix;

public class EnemyAssistController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last controller to wake is the one Instance returns.
    /// </summary>
    private static EnemyAssistController instance;
	
	[Header("Prefabs")]
	public GameObject sailorPF;
	public GameObject titanPF;
	public GameObject poopPF;
	public GameObject cowPF;

	[Header("SailorPoint")]
    public List<GameObject> sailorP1List = new List<GameObject>();
	public List<GameObject> sailorP2List = new List<GameObject>();
	/// <summary>
	/// Filled in Start with the two sailor paths; each wave picks one at random.
	/// </summary>
	private List<List<GameObject>> sailorPPList = new List<List<GameObject>>();
	private List<GameObject> currentSailorPList = new List<GameObject>();
	
	[Header("TitanPoint")]
	public List<GameObject> titanP1List = new List<GameObject>();
	public List<GameObject> titanP2List = new List<GameObject>();
	private List<List<GameObject>> titanPPList = new List<List<GameObject>>();

	[Header("CowPoint")]
	public List<GameObject> cowP1List = new List<GameObject>();
	public List<GameObject> cowP2List = new List<GameObject>();

	/// <summary>
	/// Number of sailors released in the current wave.
	/// </summary>
	private int sailorIndex;
	private bool isCreatingSailor;
	/// <summary>
	/// Spacing reference for Update. It starts as the first pooled sailor and then tracks the most
	/// recently released one.
	/// </summary>
	private EnemyAssistSailormoonScript lastActiveSailor;
	
	// Sailor
	private List<EnemyAssistSailormoonScript> sailorList = new List<EnemyAssistSailormoonScript>();
	private List<EnemyAssistSailormoonScript> activeSailorList = new List<EnemyAssistSailormoonScript>();
	/// <summary>
	/// Sailors per wave; the pool holds six.
	/// </summary>
	private int maxSailor = 5;
	
	// Titan
	private List<EnemyAssistTitonScript> titonList = new List<EnemyAssistTitonScript>();
	private List<EnemyAssistTitonScript> activeTitonList = new List<EnemyAssistTitonScript>();
	
	// Poop
	private List<EnemyBulletScript> poopList = new List<EnemyBulletScript>();
	private List<EnemyBulletScript> activePoopList = new List<EnemyBulletScript>();
	
	// Cow
	private List<EnemyAssistSailormoonScript> cowList = new List<EnemyAssistSailormoonScript>();
	private List<EnemyAssistSailormoonScript> activeCowList = new List<EnemyAssistSailormoonScript>();

	private EnemyAssistConfig enemyAssistCF;
	private EnemyAssistData enemyAssistData;

	/// <summary>
	/// Set by Stop so the next finished helper does not start a new run; CheckToRunAssist clears
	/// it.
	/// </summary>
	private bool isStop;
	
	public static EnemyAssistController Instance {
		get { return instance; }
	}

	void Awake() {
		instance = this;
	}

	private void Start () {
		sailorPPList.Add(sailorP1List);
		sailorPPList.Add(sailorP2List);
		
		titanPPList.Add(titanP1List);
		titanPPList.Add(titanP2List);

		enemyAssistCF = Local.GetConfig(typeof(EnemyAssistConfig)) as EnemyAssistConfig;
		
		// Runs for i = 0 through 5, so six of each kind.
		for (int i = 0; i <= 5; i++) {
			var sailor = NGUITools.AddChild(gameObject, sailorPF).GetComponent<EnemyAssistSailormoonScript>();
			sailor.transform.localPosition = Vector2.up * 10000;

			sailorList.Add(sailor);
			
			var titan = NGUITools.AddChild(gameObject, titanPF).GetComponent<EnemyAssistTitonScript>();
			titan.transform.localPosition = Vector2.up * 10000;
			
			titonList.Add(titan);

			var cow = NGUITools.AddChild(gameObject, cowPF).GetComponent<EnemyAssistSailormoonScript>();
			cow.transform.localPosition = Vector2.up * 10000;

			cowList.Add(cow);
		}
	}

	private void Update () {
		if (isCreatingSailor) {
			// Releases the next sailor once the previous one is 100 local units left of the path's
			// first point, which spaces the wave along the path.
			if (lastActiveSailor.transform.localPosition.x <= currentSailorPList[0].transform.localPosition.x - 100) {
				ActiveSailor();
			}
		}
	}
	
	/// <summary>
	/// Takes two cows from the pool, one for each cow path, each with 100 HP. They return to the
	/// pool through FinishRunAssist.
	/// </summary>
	public void SpawnCow() {
		var cow = cowList[0];
		cowList.Remove(cow);
		activeCowList.Add(cow);
		cow.StartMove(cowP1List, 100);
		
		cow = cowList[0];
		cowList.Remove(cow);
		activeCowList.Add(cow);
		cow.StartMove(cowP2List, 100);
	}

	public void CheckAndInvokeAssist() {
		// A null result means this stage has no assists.
		enemyAssistData = enemyAssistCF.GetEnemyAssistByStage(GamePlayController.Instance.stageShow);
		if (enemyAssistData != null) {
			isStop = false;
			RunAssist();
		}
	}
	
	/// <summary>
	/// When both kinds are enabled, a coin flip picks one per run; with neither enabled nothing
	/// starts.
	/// </summary>
	public void RunAssist() {
		Debug.Log("RunAssist");
		if (enemyAssistData != null) {
			if (enemyAssistData.HasSailor == true 
			&& enemyAssistData.HasTitan == false) {
				StartSailor();
			}
			else if (enemyAssistData.HasTitan == true 
			&& enemyAssistData.HasSailor == false) {
				StartTitan();
			}
			else if (enemyAssistData.HasSailor == true 
			&& enemyAssistData.HasTitan == true) {
				if (UnityEngine.Random.value >= 0.5f) {
					StartSailor();
				}
				else {
					StartTitan();
				}
			}
		}
	}
	
	/// <summary>
	/// Only arms the wave; Update releases the sailors one by one.
	/// </summary>
	private void StartSailor() {
		sailorIndex = 0;
		currentSailorPList = sailorPPList[UnityEngine.Random.Range(0, sailorPPList.Count)];

		lastActiveSailor = sailorList[0];
		isCreatingSailor = true;
	}
	
	private void ActiveSailor() {
		var sailor = sailorList[0];
		sailorList.Remove(sailor);
		activeSailorList.Add(sailor);
		
		// Each sailor gets three times the HP of the current regular enemy.
		sailor.StartMove(currentSailorPList, SpawnController.Instance.CurrentEnemyData.HP*3);
		lastActiveSailor = sailor;

		sailorIndex++;
		if (sailorIndex >= maxSailor) {
			isCreatingSailor = false;
		}
	}
	
	private void InActiveSailor(EnemyAssistSailormoonScript _sailor) {
		if (activeSailorList.Contains(_sailor)) {
			sailorList.Add(_sailor);
			activeSailorList.Remove(_sailor);
		}
	}
	
	private void StartTitan() {
		ActiveTitan();
	}
	
	private void ActiveTitan() {
		var titan = titonList[0];
		titonList.Remove(titan);
		activeTitonList.Add(titan);
		
		// The titan takes a random path, with half the HP of the second boss.
		titan.StartMove(titanPPList[UnityEngine.Random.Range(0, titanPPList.Count)], GamePlayController.Instance.SecondBossData.Hp/2);
	}
	
	private void InActiveTitan(EnemyAssistTitonScript _titan) {
		if (activeTitonList.Contains(_titan)) {
			titonList.Add(_titan);
			activeTitonList.Remove(_titan);
		}
	}
	
	/// <summary>
	/// Sailors return to the pool and start the next run only after the whole wave has been
	/// released and none is still active. Cows share the sailor script but have a different type,
	/// so they only go back to the cow pool. Each finished titan starts the next run.
	/// </summary>
	public void FinishRunAssist(object _activeCo) { // done move
		EnemyAssistSailormoonScript sailorCo = _activeCo as EnemyAssistSailormoonScript;
		if (sailorCo != null) {
			if (sailorCo.type == EnemyAssistType.Sailormoon) {
				InActiveSailor(sailorCo);
				if (!isCreatingSailor && activeSailorList.Count == 0) {
					CheckToRunAssist();
				}
				return;
			}
			else {
				if (activeCowList.Contains(sailorCo)) {
					activeCowList.Remove(sailorCo);
					cowList.Add(sailorCo);
				}
			}
		}
		
		EnemyAssistTitonScript titanCo = _activeCo as EnemyAssistTitonScript;
		if (titanCo != null) {
			InActiveTitan(titanCo);
			CheckToRunAssist();
			return;
		}
	}
	
	/// <summary>
	/// isStop blocks a single restart and is then cleared.
	/// </summary>
	private void CheckToRunAssist() {
		if (!isStop) {
			RunAssist();
		}
		else {
			isStop = false;
		}
	}

	/// <summary>
	/// Assists are needed from stage 7 on.
	/// </summary>
	public bool IsNeedAssist {
		get {
			if (GamePlayController.Instance.stageShow >= 7) {
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// When both kinds are enabled, either list counts.
	/// </summary>
	public bool IsRunning {
		// Cows and poop bullets are not counted.
		get {
			if (enemyAssistData != null) {
				if (enemyAssistData.HasSailor) {
					return activeSailorList.Count > 0 || (enemyAssistData.HasTitan && activeTitonList.Count > 0);
				}
				else if (enemyAssistData.HasTitan) {
					return activeTitonList.Count > 0;
				}
			}
			return false;
		}
	}
	
	/// <summary>
	/// Loops run from the end because each InActive call reaches FinishRunAssist, which removes
	/// that helper from its active list.
	/// </summary>
	public void Stop() {
		isStop = true;
		isCreatingSailor = false;
		
		if (IsRunning && enemyAssistData != null) {
			if (enemyAssistData.HasSailor) {
				for (int i = activeSailorList.Count-1; i >= 0; i--) {
					activeSailorList[i].InActive();
				}
			}
			
			if (enemyAssistData.HasTitan) {
				for (int i = activeTitonList.Count-1; i >= 0; i--) {
					activeTitonList[i].InActive();
				}
				
				// ResetPoop moves each bullet from the active list to the pool, so this loop also
				// runs backwards.
				for (int i = activePoopList.Count-1; i >= 0; i--) {
					activePoopList[i].transform.localPosition = Vector2.up * 10000;
					ResetPoop(activePoopList[i]);
				}
			}
		}

		if (IsInvoking("RunAssist")) {
			CancelInvoke("RunAssist");
		}
	}

	/// <summary>
	/// Reuses a pooled bullet or creates one on BCowController's bullet panel; either way it goes
	/// on the active list.
	/// </summary>
	public EnemyBulletScript GetPoop() {
		EnemyBulletScript bullet;
		if (poopList.Count > 0) {
			bullet = poopList[0];
			poopList.RemoveAt(0);
			activePoopList.Add(bullet);
		}
		else {
			bullet = NGUITools.AddChild(BCowController.Instance.enemyBulletPanel, poopPF).
			                 GetComponent<EnemyBulletScript>();
			bullet.Disable();
			activePoopList.Add(bullet);
		}
		return bullet;
	}
	
	/// <summary>
	/// Fires upward with the current enemy's Bump damage and calls ResetPoop to return it to the
	/// pool.
	/// </summary>
	public void ActivePoop(EnemyBulletScript poop) {
		poop.Active(string.Empty, SpawnController.Instance.CurrentEnemyData.Bump,
		            EnemyBulletScript.Direction.UP, ResetPoop, false);
	}
	
	public void ResetPoop(EnemyBulletScript _bulletCo) {
		activePoopList.Remove(_bulletCo);
		poopList.Add(_bulletCo);
	}
}
