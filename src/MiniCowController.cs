/*
 * Controls a small enemy that follows a path, fires three downward bullets from the boss's pool,
 * and falls off screen when killed. ActiveThisEnemy resets it, picks red, yellow or blue at
 * random, and has EnableEnemy start path movement after the given delay. A hit pauses movement and
 * either plays the hurt pose and resumes 0.3 s later or starts death. After the death animation,
 * it drops an item while the boss lives and falls until below the screen. Both that and
 * destruction report the enemy through resetEnemyCallback.
 */
using UnityEngine;

public class MiniCowController : EnemyController
{
	public delegate void OnResetEnemyHandler(MiniCowController enemy);
	public OnResetEnemyHandler resetEnemyCallback;

	public MiniCowAnimationControl anim;

	private bool isMove;
	private float activeTime;
	private Vector3 plusPos = Vector3.zero;
	private float timeToAttack = 1f;
	private float degree;
	private float offset;
	private int bulletCnt;
	private Collider collider;

	/// <summary>
	/// Each read draws a new random delay between minAtkDelay and maxAtkDelay and stores it.
	/// </summary>
	private float TimeToAttack
	{
		get
		{
			timeToAttack = Random.Range(minAtkDelay, maxAtkDelay);
			return timeToAttack;
		}
	}

	private void Awake()
	{
		onDamage += OnThisDamage;
		onDestroyEnemy += OnDestroyEnemy;
		onBumpStartEnemy += OnBumpStart;
		onBumpEndEnemy += OnBumpFinish;
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void FixedUpdate()
	{
		if (PauseController.Instance.isPause)
		{
			return;
		}
		base.FixedUpdate();
		if (isFalling)
		{
			transform.localPosition += Vector3.down * fallingSpeed;
			// The threshold is in screen pixels, applied to the local y. For example, a height of
			// 1080 ends the fall below -864.
			if (transform.localPosition.y < Screen.height * -0.8f)
			{
				isFalling = false;
				// Both here and in OnDestroyEnemy the handler is called directly, so
				// ActiveThisEnemy must have set it.
				resetEnemyCallback(this);
			}
		}
	}
	public void ActiveThisEnemy(float _time, PathInfoScript _pathInfo, string _movementType, NorriLix.EnemyData _data, OnResetEnemyHandler callback)
	{
		resetEnemyCallback = callback;
		ActiveEnemy(_pathInfo, _movementType, _data);
		activeMainHp = true;
		isHurt = false;
		StopFollowPath();
		activeTime = _time;
		if (collider == null)
		{
			collider = GetComponent<Collider>();
		}
		// Switched off here and turned back on by EnableEnemy at the end of this method.
		collider.enabled = false;


		// The integer Random.Range(1, 4) yields 1, 2 or 3, one per color.
		switch (Random.Range(1, 4))
		{
			case 1:
				currentColor = EnemyColor.red;
				break;
			case 2:
				currentColor = EnemyColor.yellow;
				break;
			case 3:
				currentColor = EnemyColor.blue;
				break;
		}
		anim.ActiveAnimation(currentColor);
		currentDir = Direction.LEFT;
		EnableEnemy();
	}

	private void EnableEnemy()
	{
		isHurt = false;
		// Drops every timer left from a previous life, such as attack or back-to-idle, before
		// scheduling the move.
		base.CancelInvoke();
		StopFollowPath();
		if (collider == null)
		{
			collider = GetComponent<Collider>();
		}
		collider.enabled = true;
		Invoke("ActiveMoveEnemy", activeTime);
	}

	private void ActiveMoveEnemy()
	{
		Debug.Log("3ActiveMoveEnemy");
		bulletCnt = 0;
		MoveFollowPath();
	}

	private void ActiveAttackState()
	{
		PauseFollowPath();
		anim.PreAttack(AttackState);
	}

	private void AttackState()
	{
		EnemyBulletScript _bulletCo = BCowController.Instance.GetBullet();
		_bulletCo.transform.position = this.transform.position;
		// Bullets fly down and are returned to the boss's pool, not to this enemy.
		_bulletCo.Active("pajoy_white", damage, EnemyBulletScript.Direction.DOWN, new EnemyBulletScript.SuccessCallback(BCowController.Instance.ResetBullet));

		bulletCnt += 1;
		// Three shots 0.25 s apart, then path movement resumes 1 s later. ActiveMoveEnemy resets
		// the count to 0.
		if (bulletCnt == 3)
		{
			Invoke("ActiveMoveEnemy", 1f);
		}
		else
		{
			Invoke("AttackState", 0.25f);
		}
	}

	private void OnThisDamage(int _damage)
	{
		PauseFollowPath();
		if (hp <= 0)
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
		isHurt = true;
		anim.OnDamage();
		if (IsInvoking("BackToIdle"))
		{
			CancelInvoke("BackToIdle");
		}
		// Each hit restarts the 0.3 s delay before the enemy recovers and resumes its path.
		Invoke("BackToIdle", 0.3f);
	}

	public override void Die()
	{
		base.Die();
		anim.Die(OnDie);
	}

	private void OnDie()
	{
		// An item drops only while the boss still has hp above zero.
		if (BCowController.Instance.hp > 0)
		{
			SpawnController.Instance.DropItem(transform.position, currentColor);
		}
		isFalling = true;
	}

	private void BackToIdle()
	{
		isHurt = false;
		MoveFollowPath();
		anim.BackToIdle();
	}

	private void OnDestroyEnemy()
	{
		resetEnemyCallback(this);
	}

	private void OnBumpStart()
	{
		anim.OnBumpStart();
	}

	private void OnBumpFinish()
	{
		anim.OnBumpFinish();
	}
}
