/*
 * Runs a boss whose look and attack both come from the current boss data's AnimName. ActiveBoss
 * shows the matching animation set, and game start schedules AttackState on a repeating timer.
 * Each attack is one of three kinds: a boomerang throw, a tilt followed by a mini-cow drop, or a
 * run of bullets fired from alternating sides while the boss steps between path points. Damage,
 * activation and game start reach this class through base-class events that Awake subscribes to.
 * Bullets come from a pool: Start makes ten, GetBullet moves one from the free list to the active
 * list and creates a new one when none are free, and ResetBullet moves it back. MiniCowController
 * also draws from this pool through the static Instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BCowController : BossEnemyController
{
	/// <summary>
	/// Set in Awake. MiniCowController reads it through Instance to get pooled bullets and to check
	/// the boss's hp.
	/// </summary>
	private static BCowController instance;

	public GameObject enmBulletPF;
	public GameObject enemyBulletPanel;

	public BCowAnimationControl anim;
	public GameObject atkSpawnRight;
	public GameObject atkSpawnLeft;

	[Header("Boomerang")]
	public GameObject movebackTGObj;
	public BoomerangScript boomerang;

	/// <summary>
	/// ActiveBoss enables only the entry whose GameObject name equals CurrentBossData.AnimName and
	/// makes it the current anim. If no entry matches, anim keeps its previous value.
	/// </summary>
	public List<BCowAnimationControl> bCowAnimList = new List<BCowAnimationControl>();

	public static BCowController Instance
	{
		get
		{
			return instance;
		}
	}

	/// <summary>
	/// Shots fired so far in the current bullet run. It is compared against randomCntBullet to
	/// decide when the run ends.
	/// </summary>
	private int cntBullet;
	private int randomCntBullet;
	/// <summary>
	/// Free bullets. Bullets in flight sit in activeBulletList until their own callback hands them
	/// back through ResetBullet.
	/// </summary>
	private List<EnemyBulletScript> bulletList = new List<EnemyBulletScript>();
	private List<EnemyBulletScript> activeBulletList = new List<EnemyBulletScript>();

	private GameObject nextPath;

	/// <summary>
	/// The integer Random.Range excludes its upper bound, so a bullet run fires between 2 and 5
	/// shots.
	/// </summary>
	private int minBullet = 2;
	private int maxBullet = 6;

	private void Awake()
	{
		instance = this;

		onDamage += OnThisDamage;
		onDamageBoss += DamageBoss;
		onGoToTarget += OnGoToTg;
		onSetupForStartGame += OnSetupForStartGame;
		onBackToIdle += BackToIdle;
		onActiveBoss += ActiveBoss;
	}

	protected override void Start()
	{
		base.Start();
		for (int i = 0; i < 10; i++)
		{
			EnemyBulletScript _bulletCo = NGUITools.AddChild(enemyBulletPanel, enmBulletPF).GetComponent<EnemyBulletScript>();
			_bulletCo.Disable();
			bulletList.Add(_bulletCo);
		}
	}

	private void ActiveBoss()
	{
		for (int i = 0; i < bCowAnimList.Count; i++)
		{
			BCowAnimationControl _anim = bCowAnimList[i];
			if (_anim.name == GamePlayController.Instance.CurrentBossData.AnimName)
			{
				anim = _anim;
				_anim.gameObject.SetActive(true);
			}
			else
			{
				_anim.gameObject.SetActive(false);
			}
		}
		anim.SetUpStartAnim();
	}

	private void OnSetupForStartGame()
	{
		SoundController.Instance.PlayBossSfx(GamePlayController.Instance.bossType, BossSoundType.start);
		anim.ChangeAnimation(BCowAnimationControl.BRCowState.START);
		if (atkDelay > 0f)
		{
			// The first attack comes after atkDelay seconds, then one every atkDelay+1 seconds.
			// For example, atkDelay 3 gives attacks at 3, 7, 11 and so on. When atkDelay is 0 or
			// less, no attacks are scheduled.
			InvokeRepeating("AttackState", atkDelay, atkDelay + 1f);
		}
	}

	private void AttackState()
	{
		// A timer tick that lands while an attack is still running is dropped, not queued.
		if (this.currentState == EnemyState.ATTACK)
		{
			return;
		}
		SoundController.Instance.PlayBossSfx(BossType.ROBOTCOW, BossSoundType.attack);
		currentState = EnemyState.ATTACK;
		// A pending BackToIdle from a hurt reaction would otherwise reset the state to IDLE
		// partway through this attack.
		CancelInvokeBackToIdle();
		if (GamePlayController.Instance.CurrentBossData.AnimName == "CapeCow")
		{
			StartBoomerangAttack();
		}
		else if (GamePlayController.Instance.CurrentBossData.AnimName == "SeaCow")
		{
			StartRainCow();
		}
		else
		{
			StartBulletAttack();
		}
	}

	private void StartRainCow()
	{
		float duration = 3f;
		// The rotation is reset to zero first, so every tilt tween starts from the same angle.
		gameObject.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
		TweenRotation.Begin(this.gameObject, duration, Quaternion.Euler(0, 0, -1f));
		Invoke("CowDrop", duration);
		
		// State returns to IDLE straight away, while the tilt tween and the delayed CowDrop are
		// still pending.
		BackToIdle();
	}

	private void CowDrop()
	{
		EnemyAssistController.Instance.SpawnCow();
	}

	private void StartBulletAttack()
	{
		BossPathManager.Instance.RandomPath();
		cntBullet = 0;
		randomCntBullet = UnityEngine.Random.Range(minBullet, maxBullet);
		CheckAndMoveNextStage();
	}

	private void CheckAndMoveNextStage()
	{
		// The boss moves up or down toward the next path point and plays the attack animation on
		// arrival. If the point is at exactly the same height, it attacks after 0.5 s without
		// moving.
		nextPath = BossPathManager.Instance.GetNextPath();

		if (nextPath.transform.position.y > this.transform.position.y)
		{
			anim.ChangeAnimation(BCowAnimationControl.BRCowState.IDLE);
			GoToTg(nextPath, MoveDirection.UP, ShowAttackAnim);
		}
		else if (nextPath.transform.position.y < this.transform.position.y)
		{
			anim.ChangeAnimation(BCowAnimationControl.BRCowState.IDLE);
			GoToTg(nextPath, MoveDirection.DOWN, ShowAttackAnim);
		}
		else if (this.transform.position.y == nextPath.transform.position.y)
		{
			Invoke("ShowAttackAnim", 0.5f);
		}
	}

	private void BackFromAttackToIdle()
	{
		// If the last path point was index 0 of posStepList, the boss moves down to idlePosObj;
		// from any other index it moves up.
		if (BossPathManager.Instance.posStepList.IndexOf(nextPath) == 0)
		{
			anim.ChangeAnimation(BCowAnimationControl.BRCowState.IDLE);
			GoToTg(idlePosObj, MoveDirection.DOWN, BackToIdle);
		}
		else
		{
			anim.ChangeAnimation(BCowAnimationControl.BRCowState.IDLE);
			GoToTg(idlePosObj, MoveDirection.UP, BackToIdle);
		}
	}

	private void ShowAttackAnim()
	{
		// The animation receives the shot index and calls BulletAttack when it finishes. This
		// makes each shot one step of a chain: CheckAndMoveNextStage, then ShowAttackAnim, then
		// BulletAttack.
		anim.Attack(cntBullet, BulletAttack);
	}

	private void BulletAttack()
	{
		if (cntBullet >= randomCntBullet)
		{
			BackToIdle();
		}
		else
		{
			// Odd counts fire from the right spawn point and even counts from the left, so the
			// first shot comes from the left. The short Active overload always sends the bullet
			// left.
			if (cntBullet % 2 != 0)
			{
				EnemyBulletScript _bulletRight = GetBullet();
				_bulletRight.transform.position = atkSpawnRight.transform.position;
				_bulletRight.Active("pajoy_white", damage, new EnemyBulletScript.SuccessCallback(ResetBullet));
			}
			else
			{
				EnemyBulletScript _bulletLeft = GetBullet();
				_bulletLeft.transform.position = atkSpawnLeft.transform.position;
				_bulletLeft.Active("pajoy_white", damage, new EnemyBulletScript.SuccessCallback(ResetBullet));
			}


			cntBullet++;
			// Trace with a run length of 3: shots at counts 0, 1 and 2, then the count reaches 3
			// and the boss returns to idle 1 s later. At path index 1 it goes straight to idle
			// without moving; elsewhere it first travels back to idlePosObj.
			if (cntBullet == randomCntBullet)
			{
				if (BossPathManager.Instance.posStepList.IndexOf(nextPath) == 1)
				{
					Invoke("BackToIdle", 1f);
				}
				else
				{
					Invoke("BackFromAttackToIdle", 1f);
				}
			}
			else
			{
				Invoke("CheckAndMoveNextStage", 0.5f);
			}
		}
	}


	/// <summary>
	/// The boss moves right to movebackTGObj, then back left to idlePosObj, and then throws. The
	/// boomerang calls BackToIdle when its flight ends during gameplay.
	/// </summary>
	private void StartBoomerangAttack()
	{
		GoToTg(movebackTGObj, MoveDirection.RIGHT, BoomerangNext);
	}

	private void BoomerangNext()
	{
		GoToTg(idlePosObj, MoveDirection.LEFT, UseBoomerang);
	}

	private void UseBoomerang()
	{
		currentState = EnemyState.ATTACK;
		boomerang.Active(damage, idlePosObj.transform.localPosition, BackToIdle);
	}

	public EnemyBulletScript GetBullet()
	{
		EnemyBulletScript result;
		// Takes the oldest free bullet. A bullet created when the pool is empty starts disabled,
		// so the caller must position it and call Active. Once it finishes, it joins the free list
		// like the others.
		if (bulletList.Count > 0)
		{
			result = bulletList[0];
			bulletList.RemoveAt(0);
			activeBulletList.Add(result);
		}
		else
		{
			result = NGUITools.AddChild(enemyBulletPanel, enmBulletPF).GetComponent<EnemyBulletScript>();
			result.Disable();
			activeBulletList.Add(result);
		}
		return result;
	}

	public void ResetBullet(EnemyBulletScript _bulletCo)
	{
		activeBulletList.Remove(_bulletCo);
		bulletList.Add(_bulletCo);
	}

	// BOSS
	public void DamageBoss(EnemyColor _color, int _damage)
	{
		// A hit in the current weak color scores and deals double damage; for example, _damage 3
		// deals 6.
		if (_color == currentWeakColor)
		{
			ScoreController.Instance.CountColor(_color);
			ScoreController.Instance.AddBulletScore(BulletScoreManager.GetScoreByStage(GamePlayController.Instance.stageShow, _color), transform.position, _color);
			this.OnDamage(_damage * 2, false);
			ParticleController.Instance.ShowRightBulletColor(_color, headPos);
			ParticleController.Instance.ShowParticle(ParticleType.RightBullet, gameObject);
		}
		else
		{
			if (GamePlayController.Instance.CurrentBossData.NoBulletColor == 1 && _color == EnemyColor.white)
			{
				// When the boss data allows white bullets, they deal half damage truncated but
				// never less than 1. So 3 deals 1, and 1 gives 0, which is raised to 1. Any other
				// color is blocked by the barrier and deals no damage.
				int dmg = (int)(_damage * 0.5f);
				if (dmg == 0)
					dmg = 1;
				OnDamage(dmg, false);
			}
			else
			{
				ParticleController.Instance.ShowBarrier(BossType.ROBOTCOW, gameObject);
				SoundController.Instance.PlayBossSfx(GamePlayController.Instance.bossType, BossSoundType.shield);
				AnimBarrier();
			}
		}
	}

	private void OnThisDamage(int _damage)
	{
		// The HP bar is refreshed on every hit, before the choice between death and a hurt
		// reaction.
		TopUIGameplayController.Instance.ChangeHPBossBar(this.hp, this.maxHp);
		if (this.hp <= 0)
		{
			Die();
		}
		else
		{
			AnimHurt();
		}
	}

	private void AnimHurt()
	{
		currentState = EnemyState.HURT;
		anim.ChangeAnimation(BCowAnimationControl.BRCowState.HURT);
		CancelInvokeBackToIdle();
		// Each hit cancels and restarts the 0.5 s return to idle, so rapid hits extend the hurt
		// pose.
		Invoke("BackToIdle", 0.5f);
	}

	private void CancelInvokeBackToIdle()
	{
		if (base.IsInvoking("BackToIdle"))
		{
			CancelInvoke("BackToIdle");
		}
	}

	private void OnGoToTg() {}

	private void BackToIdle()
	{
		currentState = EnemyState.IDLE;
		// The state is always set to IDLE, but the idle animation plays only while the game is in
		// GAMEPLAY.
		if (GamePlayController.Instance.state == GamePlayState.GAMEPLAY)
		{
			anim.ChangeAnimation(BCowAnimationControl.BRCowState.IDLE);
		}
	}

	private void AnimBarrier()
	{
		anim.ShowBarrier();
		// The hide timer is restarted, so the barrier stays visible until 0.5 s after the last
		// blocked hit.
		if (base.IsInvoking("HideBarrier")) {
			base.CancelInvoke ("HideBarrier");
		}
		Invoke("HideBarrier", 0.5f);
	}

	private void HideBarrier()
	{
		anim.HideBarrier();
	}

	private void Die()
	{
		CancelInvokeBackToIdle();

		// Cancels every pending invoke on this component, including the repeating AttackState
		// timer and any pending shot or move steps.
		CancelInvoke();
		SettingGamePlayToDie();
		anim.Die(OnDie);
	}

	private void AnimAttack()
	{
		
	}
}
