/*
 * Pools mini chicks and keeps the number alive topped up to maxEnemy. After StartGameCreateSpawn,
 * CheckEnemyPeriod runs every spawnPeriod. If chicks are missing, it restarts CreateEnemy
 * repeating every spawnDelay. CreateEnemy takes pooled chicks, or makes new ones when the pool is
 * empty, until the shortfall is filled. ResetEnemy puts a chick back in the pool and lowers the
 * count.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniChickSpawnController : SpawnController
{
	static MiniChickSpawnController instance;

	List<MiniChickController> miniChickList = new List<MiniChickController> ();
	List<MiniChickController> activeMiniChickList = new List<MiniChickController> ();

	public static MiniChickSpawnController Instance {
		get {
			return instance;
		}
	}

	protected override void Awake ()
	{
		base.Awake ();
		instance = this;
	}

	protected override void Start ()
	{
		// Ten chicks are created inactive up front; more are added on demand.
		for (int i = 0; i < 10; i++) {
			MiniChickController chick = NGUITools.AddChild (gameObject, GetEnemyPF ()).GetComponent<MiniChickController> ();
			miniChickList.Add (chick);
			chick.gameObject.SetActive (false);
		}

		missingEnemy = maxEnemy;

		base.Start ();
	}

	public void StartGameCreateSpawn ()
	{
		InvokeRepeating ("CheckEnemyPeriod", 1, spawnPeriod);
	}

	void Update ()
	{

	}

	void CheckEnemyPeriod ()
	{
		if (enemy < maxEnemy) {
			// Cancelling first keeps only one repeating CreateEnemy running.
			if (IsInvoking ("CreateEnemy")) {
				CancelInvoke ("CreateEnemy");
			}
			// For example, with maxEnemy 5 and enemy 2, missingEnemy is 3. The fourth CreateEnemy
			// call then finds zero and cancels itself.
			missingEnemy = maxEnemy - enemy;
			InvokeRepeating ("CreateEnemy", 1, spawnDelay);
		}
	}

	void CreateEnemy ()
	{
		if (missingEnemy == 0) {
			if (IsInvoking ("CreateEnemy")) {
				CancelInvoke ("CreateEnemy");
			}
			return;
		}
		
		MiniChickController chick;
		
		if (miniChickList.Count > 0) {
			chick = miniChickList [0];
			miniChickList.RemoveAt (0);
		} else {
			chick = NGUITools.AddChild (gameObject, GetEnemyPF ()).GetComponent<MiniChickController> ();
		}
		
		enemy++;
		missingEnemy--;
		activeMiniChickList.Add (chick);
		chick.gameObject.SetActive (true);
	}

	public void ResetEnemy (MiniChickController _enemy)
	{
		activeMiniChickList.Remove (_enemy);
		miniChickList.Add (_enemy);
		_enemy.gameObject.SetActive (false);
		enemy--;
	}

	public void StopInvoking ()
	{
		CancelInvoke ();
	}

	public void OnBossDie ()
	{
		// Spawning stops before every active chick is told to die.
		StopInvoking ();
		if (activeMiniChickList.Count > 0) {
			foreach (MiniChickController chick in activeMiniChickList) {
				chick.Die ();
			}
		}
	}
}
