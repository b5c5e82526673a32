/*
 * Sequences the robot chicken boss level. On Start and on StartOver, AnimateStartGame turns off
 * firing and skills, shows the boss name while the boss and player move into place, then waits
 * five seconds. It then animates the boss HP bar, and StartGame runs when that finishes. StartGame
 * starts spawning, sets up the boss, restores firing and skills, and enters GAMEPLAY. PlayerDie
 * turns off firing and sets END.
 */
using UnityEngine;
using System.Collections;

public class RobotChickGamePlayController : GamePlayController
{
	static RobotChickGamePlayController instance;
	
	public static RobotChickGamePlayController Instance {
		get {
			return instance;
		}
	}
	
	protected override void Awake ()
	{
		isPlaying = false;
		instance = this;
		base.Awake ();
	}
	
	protected override void Start ()
	{
		base.Start ();

		// These handlers are added after base.Start has run.
		onDie += PlayerDie;
		onStartOver += StartOver;

		StartCoroutine (AnimateStartGame ());
	}
	
	IEnumerator AnimateStartGame ()
	{
		state = GamePlayState.ANIMATION;
		
		FireController.Instance.DisabledFire ();
		SkillController.Instance.DisableSkillBT ();
		
		TopUIGameplayController.Instance.bossNameLB.gameObject.SetActive (true);
		TopUIGameplayController.Instance.bossBar.gameObject.SetActive (false);
		BChickController.Instance.GoToTargetForStartGame ();
		
		MovementController.Instance.StartGoToTG (null);
		
		// The five-second wait is fixed and does not depend on when the boss or player reaches its
		// target.
		yield return new WaitForSeconds (5);
		
		
		TopUIGameplayController.Instance.bossNameLB.gameObject.SetActive (false);
		TopUIGameplayController.Instance.StartGameAnimateHPBossBar (bossType.ToString(), BChickController.Instance.maxHp, StartGame);
	}
	
	void StartGame ()
	{
		SpawnController.Instance.StartGameCreateSpawn ();
		BChickController.Instance.SetupForStartGame ();

		FireController.Instance.EnabledFire ();
		SkillController.Instance.CheckSkillGate ();
		
		GamePlayController.Instance.state = GamePlayState.GAMEPLAY;
		isPlaying = true;
	}

	void StartOver ()
	{
		FireController.Instance.OnResetPressTime ();
		FireController.Instance.DisabledFire ();
		MovementController.Instance.StopMoveControl ();
		StartCoroutine (AnimateStartGame ());
	}
	
	void Update ()
	{
		
	}
	
	void PlayerDie ()
	{
		FireController.Instance.OnResetPressTime ();
		FireController.Instance.DisabledFire ();
		state = GamePlayState.END;
	}
}
