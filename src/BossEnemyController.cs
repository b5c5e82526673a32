/*
 * Runs one boss enemy from the start of a fight to its death. SetupBoss copies stats from
 * BossData, GoToTargetForStartGame moves the boss from the spawn point to the idle point at half
 * speed, and SetupForStartGame restores the speed and starts cycling the weak color. FixedUpdate
 * then runs the standby sound timer, the weak-color countdown, moves toward tgObj, burn ticks and,
 * once the state is DIE, the falling sway. Every event except onActiveBoss fires only while
 * bossState is Active. OnDie starts the fall, and StopWeak parks the boss and starts the bonus
 * stage.
 */
using System;
using UnityEngine;
using NorriLix;

[RequireComponent(typeof(Rigidbody))]
public class BossEnemyController : MonoBehaviour {
	public delegate void OnDamageHandler(int _damage);
	public delegate void OnDamageBossHandler(EnemyColor _color, int _damage);
	public delegate void VoidHandler();
	
	public event OnDamageHandler onDamage;
	public event OnDamageBossHandler onDamageBoss;
	public event VoidHandler onGoToTarget;
	public event VoidHandler onSetupForStartGame;
	public event VoidHandler onBackToIdle;
	public event VoidHandler onActiveBoss;
	
	public EnemyState currentState;
	public WayToRandomWeak wayToRandomWeak;
	
	public EnemyColor currentWeakColor;
	/// <summary>
	/// Called by BackToIdle once the current move reaches its target; GoToTg(tg) clears it, and the
	/// other move methods replace it.
	/// </summary>
	private VoidHandler onMoveToTargetSuccess;
	
	/// <summary>
	/// GoToTargetForStartGame sets this to Active and OnDie sets it back to Inactive; it gates the
	/// listener events.
	/// </summary>
	protected BossState bossState = BossState.Inactive;
	protected BossData bossData;
	/// <summary>
	/// Turns on the weak-color countdown in FixedUpdate; SetupForStartGame sets it and StopWeak
	/// clears it.
	/// </summary>
	private bool isRandomWeakColor;
	private float weakColorCntTime;
	public UIProgressBar weakColorProgressBar;
	public UISprite showColorSpr;
	
	/// <summary>
	/// Position 0 to 2 in LoopWeak's red, yellow, blue cycle; SetupBoss does not reset it, so a
	/// later start continues the cycle.
	/// </summary>
	private int loopWeakCnt;
	
	public int hp = 100;
	public int maxHp = 100;
	public int damage = 20;
	public float speed = 2f;
	public int score = 100;
	/// <summary>
	/// Set to -1 by SetupBoss when neither delay range in BossData is positive.
	/// </summary>
	public float atkDelay = 20f;
	
	/// <summary>
	/// Seconds each weak color lasts; it is also the divisor for the progress bar value.
	/// </summary>
	public int weakColorChangTime = 5;
	public GameObject idlePosObj;
	public GameObject spawnPosObj;
	
	protected bool isFalling;
	protected bool isMoveToTg;
	protected MoveDirection moveDirection = MoveDirection.LEFT;
	protected GameObject tgObj;
	
	// Falling //
	public float udSpeed = 5f;
	/// <summary>
	/// Sine phase for the sideways sway while falling; udSpeed sets how fast it advances.
	/// </summary>
	private float fDegree;
	private float fOffset;
	private Vector3 fPlusPos = Vector3.zero;
	
	private int activeCnt = 0;
	/// <summary>
	/// Seconds spent idle since the last standby sound.
	/// </summary>
	private float cntStandbyTime;
	
	// Burn //
	protected bool isBurn;
	
	private float cntBurnTime;
	private int burnCnt;
	
	private GameObject burnParticleObj;
	
	private bool isCntPlaySoundIdle = false;
	public GameObject headPos;

	virtual protected void Start() {
		// Requires a direct child named "head".
		headPos = transform.FindChild("head").gameObject;
	}

	/// <summary>
	/// The first delay range is used only when both its ends are above zero; otherwise the second
	/// range is tried, and if that fails too, atkDelay becomes -1. Example: MinDelay1 = 0 and
	/// MinDelay2 = 3, MaxDelay2 = 6 draws atkDelay from the 3 to 6 range.
	/// </summary>
	public void SetupBoss(BossData _bossData) {
		Debug.Log("SetupBoss");
		isCntPlaySoundIdle = false;
		cntStandbyTime = 0;
		bossData = _bossData;
		maxHp = _bossData.Hp;
		hp = maxHp;
		damage = _bossData.Atk;
		
		if (bossData.MinDelay1 > 0 && bossData.MaxDelay1 > 0) {
			atkDelay = UnityEngine.Random.Range(bossData.MinDelay1, bossData.MaxDelay1);
		}
		else if (bossData.MinDelay2 > 0 && bossData.MaxDelay2 > 0) {
			atkDelay = UnityEngine.Random.Range(bossData.MinDelay2, bossData.MaxDelay2);
		}
		else {
			atkDelay = -1;
		}
		
		score = bossData.Score;
		// A RandomColor of 0 cycles colors in a fixed order; any other value picks them at random.
		if (bossData.RandomColor == 0) {
			wayToRandomWeak = WayToRandomWeak.LOOP;
		}
		else {
			wayToRandomWeak = WayToRandomWeak.RANDOM;
		}
	}
	
	public void GoToTargetForStartGame() {
		isCntPlaySoundIdle = false;
		// The robot cow boss plays no start sound here.
		if (GamePlayController.Instance.bossType != BossType.ROBOTCOW) {
			SoundController.Instance.PlayBossSfx(GamePlayController.Instance.bossType, BossSoundType.start);
		}
		
		activeCnt++;
		if (onActiveBoss != null) {
			onActiveBoss();
		}
		
		isFalling = false;
		isMoveToTg = false;
		hp = maxHp;
		// Each entrance starts from the spawn point with full HP and the collider on.
		transform.localPosition = spawnPosObj.transform.localPosition;
		GetComponent<Collider>().enabled = true;
		
		currentState = EnemyState.IDLE;
		// Halved for the entrance walk; SetupForStartGame doubles it again. Example: 2 becomes 1,
		// then 2. Calling only one of the pair leaves the speed changed.
		speed = speed * 0.5f;
		GoToTg(idlePosObj);
		
		// This is set after GoToTg, so that call's onGoToTarget check still sees the previous
		// state. A boss that starts Inactive does not raise onGoToTarget for the entrance.
		bossState = BossState.Active;
	}
	
	/// <summary>
	/// Picks the first weak color at once, then lets FixedUpdate rotate it.
	/// </summary>
	public void SetupForStartGame() {
		cntStandbyTime = 0;
		speed = speed * 2;
		
		if (wayToRandomWeak == WayToRandomWeak.RANDOM) {
			RandomWeak();
		}
		else if (wayToRandomWeak == WayToRandomWeak.LOOP) {
			LoopWeak();
		}
		isCntPlaySoundIdle = true;
		isRandomWeakColor = true;
		if (onSetupForStartGame != null && bossState == BossState.Active) {
			onSetupForStartGame();
		}
	}
	
	/// <summary>
	/// Moves right toward tg, then runs the callback on arrival.
	/// </summary>
	protected void BackToTg(GameObject tg, VoidHandler callback = null) {
		moveDirection = MoveDirection.RIGHT;
		tgObj = tg;
		isMoveToTg = true;
		if (onGoToTarget != null && bossState == BossState.Active) {
			onGoToTarget();
		}
		onMoveToTargetSuccess = callback;
	}
	
	protected void GoToTg(GameObject tg) {
		moveDirection = MoveDirection.LEFT;
		tgObj = tg;
		isMoveToTg = true;
		if (onGoToTarget != null && bossState == BossState.Active) {
			onGoToTarget();
		}
		onMoveToTargetSuccess = null;
	}
	
	/// <summary>
	/// General form: any direction, with an optional arrival callback.
	/// </summary>
	protected void GoToTg(GameObject tg, MoveDirection dir, VoidHandler callback) {
		moveDirection = dir;
		tgObj = tg;
		isMoveToTg = true;
		if (onGoToTarget != null && bossState == BossState.Active) {
			onGoToTarget();
		}
		onMoveToTargetSuccess = callback;
	}

	/// <summary>
	/// Timers use Time.deltaTime, which in FixedUpdate is the fixed step. Moves, however, add speed
	/// in local units once per step, so speed is distance per physics step.
	/// </summary>
	virtual protected void FixedUpdate() {
		if(currentState != EnemyState.DIE) {
			if (isCntPlaySoundIdle && currentState == EnemyState.IDLE && bossState == BossState.Active) {
				cntStandbyTime += Time.deltaTime;
				// Plays the standby sound every 7 seconds of continuous idle while active.
				if (cntStandbyTime >= 7) {
					SoundController.Instance.PlayBossSfx(GamePlayController.Instance.bossType, BossSoundType.standby);
					cntStandbyTime = 0;
				}
			}
			
			if (isRandomWeakColor) {
				weakColorCntTime += Time.deltaTime;
				// Example: with weakColorChangTime 5, after 2 s the bar reads 1 - 0.4 = 0.6.
				// RandomWeak and LoopWeak reset the counter to 0 and the bar to 1.
				weakColorProgressBar.value = 1 - (weakColorCntTime / weakColorChangTime);
				if (weakColorCntTime >= weakColorChangTime) {
					if (wayToRandomWeak == WayToRandomWeak.RANDOM) {
						RandomWeak();
					}
					else if (wayToRandomWeak == WayToRandomWeak.LOOP) {
						LoopWeak();
					}
				}
			}
			
			if (isMoveToTg) {
				if (moveDirection == MoveDirection.LEFT) {
					transform.localPosition += Vector3.left * speed;
					// A step is taken in local space but arrival is tested in world x. On
					// crossing, x snaps to the target, and BackToIdle then copies the target's
					// full local position.
					if (transform.position.x <= tgObj.transform.position.x) {
						transform.position = new Vector3(tgObj.transform.position.x, transform.position.y, transform.position.z);
						BackToIdle();
					}
				}
				else if (moveDirection == MoveDirection.RIGHT) {
					transform.localPosition += Vector3.right * speed;
					if (transform.position.x >= tgObj.transform.position.x) {
						transform.position = new Vector3(tgObj.transform.position.x, transform.position.y, transform.position.z);
						BackToIdle();
					}
				}
				else if (moveDirection == MoveDirection.UP) {
					transform.localPosition += Vector3.up * speed;
					if (transform.position.y >= tgObj.transform.position.y) {
						transform.position = new Vector3(transform.position.x, tgObj.transform.position.y, transform.position.z);
						BackToIdle();
					}
				}
				else if (moveDirection == MoveDirection.DOWN) {
					transform.localPosition += Vector3.down * speed;
					if (transform.position.y <= tgObj.transform.position.y) {
						transform.position = new Vector3(transform.position.x, tgObj.transform.position.y, transform.position.z);
						BackToIdle();
					}
				}
			}
			
			if (isBurn) {
				cntBurnTime += Time.deltaTime;
				// One burn tick per second, 15 ticks in all. A tick during ATTACK deals no damage
				// but still counts toward the 15.
				if (cntBurnTime >= 1) {
					burnCnt++;
					cntBurnTime = 0;
					
					if (currentState != EnemyState.ATTACK) {
						OnDamage(SkillController.Instance.GetBossDmg(maxHp), true);
					}
					
					if (burnCnt >= 15) {
						StopBurn();
					}
				}
			}
		}
		else {
			// Falls by speed each step and adds sin(fDegree) to x. The offset is added to the
			// position each step, so the sideways drift builds up rather than swinging around a
			// fixed line.
			if (isFalling) {
				transform.localPosition += Vector3.down * speed;
				fDegree += udSpeed * Time.deltaTime;
				fOffset = Mathf.Sin(fDegree);
				fPlusPos.x = fOffset;
				transform.localPosition += fPlusPos;
				
				// Falling ends once the boss is one screen height below the local origin.
				if (transform.localPosition.y < (-1f * NGUITools.screenSize.y)) {
					StopWeak();
				}
			}
		}
	}
	
	protected void RandomWeak() {
		// Integer Random.Range excludes the maximum, so the result is 1, 2 or 3, giving blue,
		// yellow or red with equal chance.
		int ran = UnityEngine.Random.Range(1, 4);
		if (ran == 1) {
			showColorSpr.spriteName = "Point_Boss_B";
			currentWeakColor = EnemyColor.blue;
		}
		else if (ran == 2) {
			showColorSpr.spriteName = "Point_Boss_Y";
			currentWeakColor = EnemyColor.yellow;
		}
		else {
			showColorSpr.spriteName = "Point_Boss_R";
			currentWeakColor = EnemyColor.red;
		}
		weakColorCntTime = 0;
		weakColorProgressBar.value = 1;
	}
	
	protected void LoopWeak() {
		switch(loopWeakCnt) {
			case 0: 
				showColorSpr.spriteName = "Point_Boss_R";
				currentWeakColor = EnemyColor.red;
			break;
			case 1: 
				showColorSpr.spriteName = "Point_Boss_Y";
				currentWeakColor = EnemyColor.yellow;
			break;
			case 2: 
				showColorSpr.spriteName = "Point_Boss_B";
				currentWeakColor = EnemyColor.blue;
			break;
		}
		weakColorCntTime = 0;
		weakColorProgressBar.value = 1;
		loopWeakCnt++;
		// Wraps after blue, so the order repeats red, yellow, blue.
		if (loopWeakCnt > 2) {
			loopWeakCnt = 0;
		}
	}
	
	public void HideWeak() {
		weakColorProgressBar.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The early return makes the death branch run once: the first hit that takes hp to 0 or below
	/// pays the rewards, and later hits do nothing. Example: hp 30 hit for 50 ends at -20 and is
	/// rewarded once. On the killing hit the hurt particle, the burn bonus and onDamage still
	/// follow.
	/// </summary>
	public void OnDamage(int _damage, bool _isBurn = false) {
		if (hp <= 0) {
			return;
		}
		SoundController.Instance.PlayBossSfx(GamePlayController.Instance.bossType, BossSoundType.hit);
		
		hp -= _damage;
		
		if (hp <= 0) {
			if (GamePlayController.Instance.bossType == BossType.ROBOTCHICK) {
				ScoreController.Instance.killRoboChick++;
			}
			else if (GamePlayController.Instance.bossType == BossType.ROBOTCOW) {
				ScoreController.Instance.killRoboCow++;
			}
			else if (GamePlayController.Instance.bossType == BossType.ROBOTSHEEP) {
				ScoreController.Instance.killRoboSheep++;
			}
			
			// Ends any burn so no more ticks reach a dead boss.
			StopBurn();
			SoundController.Instance.PlayBossSfx(GamePlayController.Instance.bossType, BossSoundType.die);
			ScoreController.Instance.RandomMaterial(bossData.Matlv1, bossData.Matlv2, bossData.Matlv3);
			ScoreController.Instance.AddExp(bossData.ExpCharacter, bossData.ExpPlayer);
			ScoreController.Instance.AddScore(score, transform.position);

			// Spawn Recover Energy
			EnemyAssistSpawnItemController.Instance.EnergyRecoveryDrop(transform.position);
		}
		
		ParticleController.Instance.ShowParticle(ParticleType.MiniHurt, gameObject);
		
		if (_isBurn) {
			// Each burn tick that lands adds a flat 50 points on top of its damage.
			ScoreController.Instance.AddScore(50, transform.position);
			ParticleController.Instance.ShowParticle(ParticleType.RightBullet, gameObject);
		}
		
		// Listeners are told only while the boss is Active.
		if (onDamage != null && bossState == BossState.Active) {
			onDamage(_damage);
		}
	}
	
	/// <summary>
	/// Leaves hp unchanged; it only forwards a colored hit to listeners, and only during GAMEPLAY
	/// while the boss is Active.
	/// </summary>
	public void OnDamageBoss(EnemyColor _color, int _damage) {
		if (GamePlayController.Instance.state != GamePlayState.GAMEPLAY) {
			return;
		}
		
		if (onDamageBoss != null && bossState == BossState.Active) {
			onDamageBoss(_color, _damage);
		}
	}
	
	public void SpecialDamage(int _damage) {
		OnDamage(_damage, false);
	}
	
	/// <summary>
	/// Runs when the fall leaves the screen. It parks the boss far above the play area, stops the
	/// color cycle and hands over to the bonus stage.
	/// </summary>
	protected void StopWeak() {
		transform.localPosition = Vector3.up * 1000000f;
		isRandomWeakColor = false;
		weakColorProgressBar.value = 1;
		
		BonusStageController.Instance.InActiveBonusInGame();
		PlayerController.Instance.StartBonusStage();
		FireController.Instance.ResetBullet();
		
		isFalling = false;
	}
	
	/// <summary>
	/// Starts the fall, which FixedUpdate runs only once currentState is DIE. fPlusPos is cleared
	/// so the sway starts from zero, and the Inactive state silences the events.
	/// </summary>
	protected void OnDie() {
		Debug.Log("OnDie");
		fPlusPos = Vector3.zero;
		
		isFalling = true;
		EnemyAssistController.Instance.Stop();
		
		bossState = BossState.Inactive;
	}
	
	/// <summary>
	/// Freezes play for the death: no collisions, no firing and no movement input, with the game
	/// state switched to ANIMATION.
	/// </summary>
	protected void SettingGamePlayToDie() {
		SoundController.Instance.PlayBossDie();
		
		GetComponent<Collider>().enabled = false;
		
		currentState = EnemyState.DIE;
		
		FireController.Instance.OnResetPressTime();
		FireController.Instance.DisabledFire();
		
		GamePlayController.Instance.state = GamePlayState.ANIMATION;
		
		MovementController.Instance.StopMoveControl();
		SpawnController.Instance.OnBossDie();
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.tag == "Player") {
			PlayerController.Instance.OnDamage(damage, gameObject);
		}
	}
	
	/// <summary>
	/// isMoveToTg is cleared before the callbacks run, so a callback can start the next move.
	/// </summary>
	void BackToIdle() {
		isMoveToTg = false;
		transform.localPosition = tgObj.transform.localPosition;
		if (onBackToIdle != null && bossState == BossState.Active) {
			onBackToIdle();
		}
		if (onMoveToTargetSuccess != null) {
			onMoveToTargetSuccess();
		}
	}
	
	/// <summary>
	/// The burn particle is shown only when a burn starts. Calling this during a burn restarts the
	/// 15-tick count.
	/// </summary>
	public void StartBurn() {
		if (!isBurn) {
			ParticleController.Instance.ShowParticle(ParticleType.HRKSkill, this);
		}
		cntBurnTime = 0;
		burnCnt = 0;
		isBurn = true;
	}
	
	/// <summary>
	/// Stores the object that StopBurn passes to ResetBurnParticle.
	/// </summary>
	public void SetBurnParticle(GameObject obj) {
		burnParticleObj = obj;
	}
	
	/// <summary>
	/// Does nothing when no burn is active, so calling it twice, as on death, is harmless.
	/// </summary>
	private void StopBurn() {
		if (!isBurn) {
			return;
		}
		
		cntBurnTime = 0;
		burnCnt = 0;
		isBurn = false;
	
		ParticleController.Instance.ResetBurnParticle(burnParticleObj);
	}
}
