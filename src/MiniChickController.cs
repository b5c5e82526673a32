/*
 * Runs one pooled mini chick enemy. ActiveThisEnemy refills its egg shield, picks a random colour
 * and starts path following after activeTime. Damage drains eggHp first. At zero, the collider is
 * off until the egg's death animation finishes, and after that the main hp decides hurt or Die.
 * Death plays the chick animation, may drop an item while the boss lives, then either falls off
 * screen or goes back through resetEnemyCallback.
 */
using UnityEngine;

public class MiniChickController : EnemyController
{
	public delegate void OnResetEnemyHandler (MiniChickController enemy);

	public OnResetEnemyHandler resetEnemyCallback;

	public MiniChickAnimationControl anim;
	bool isMove = false;
	bool isEggAnimate = false;
	float activeTime = 0;
	public int eggHp = 100;
	public int maxEggHp = 100;

	private float degree;
	private float offset;
	private Vector3 plusPos = Vector3.zero;

	public bool isNeedFalling = true;

	void Awake ()
	{
		// Awake runs once per object, so reusing a pooled chick does not subscribe these handlers
		// twice.
		onDamage += OnThisDamage;
		onDestroyEnemy += OnDestroyEnemy;
		onBumpStartEnemy += OnBumpStart;
		onBumpEndEnemy += OnBumpFinish;
	}

	protected override void Start ()
	{
		base.Start ();
	}

	protected override void FixedUpdate ()
	{
		if (PauseController.Instance.isPause)
			return;

		base.FixedUpdate ();
		if (isFalling) {
			transform.localPosition += Vector3.down * fallingSpeed;
			// For example, with a screen height of 1080, the chick is returned once its local y
			// goes below -864.
			if (transform.localPosition.y < Screen.height * -0.8f) {
				isFalling = false;
				resetEnemyCallback (this);
			}
		}
	}

	public void ActiveThisEnemy (float _time, PathInfoScript _pathInfo, string _movementType, NorriLix.EnemyData _data, OnResetEnemyHandler callback)
	{
		resetEnemyCallback = callback;

		ActiveEnemy (_pathInfo, _movementType, _data);
		eggHp = maxEggHp;

		// A maxEggHp of zero or less means no egg: main hp is live at once, and the animation
		// skips the egg.
		if (maxEggHp <= 0) {
			activeMainHp = true;
		} else {
			activeMainHp = false;
		}

		isHurt = false;
		StopFollowPath ();
		activeTime = _time;
		GetComponent<Collider> ().enabled = false;

		// Integer Random.Range(1, 4) yields 1 to 3, so each colour has a one-in-three chance.
		switch (Random.Range (1, 4)) {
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

		anim.ActiveAnimation (currentColor, activeMainHp);
		currentDir = Direction.LEFT;

		EnableEnemy ();
	}
	
	void EnableEnemy ()
	{
		isHurt = false;

		// CancelInvoke drops any pending BackToIdle or ActiveMoveEnemy from an earlier life.
		CancelInvoke ();

		StopFollowPath ();
		isEggAnimate = false;
		GetComponent<Collider> ().enabled = true;
		Invoke ("ActiveMoveEnemy", activeTime);
	}

	void ActiveMoveEnemy ()
	{
		MoveFollowPath ();
	}

	void OnThisDamage (int _damage)
	{
		PauseFollowPath ();

		if (!activeMainHp) {
			eggHp -= _damage;
			// Extra damage is discarded. With eggHp 30 and a hit of 50, eggHp becomes 0 and hp is
			// not touched by this handler.
			if (eggHp <= 0) {
				if (IsInvoking ("BackToIdle")) {
					CancelInvoke ("BackToIdle");
				}
				eggHp = 0;
				activeMainHp = true;
				GetComponent<Collider> ().enabled = false;
				anim.EggDie (EggDestroyCallback);
			} else {
				AnimHurt ();
			}
		} else if (hp <= 0) {
			Die ();
		} else {
			AnimHurt ();
		}
	}

	void AnimHurt ()
	{
		isHurt = true;
		anim.OnDamage ();
		if (IsInvoking ("BackToIdle")) {
			CancelInvoke ("BackToIdle");
		}
		// Each hit restarts the 0.3 second delay before the chick resumes its path and idle
		// animation.
		Invoke ("BackToIdle", 0.3f);
	}

	void EggDestroyCallback ()
	{
		isHurt = false;
		MoveFollowPath ();
		GetComponent<Collider> ().enabled = true;
	}

	public override void Die ()
	{
		base.Die ();
		anim.ChickDie (OnDie);
	}

	void OnDie ()
	{
		// && binds tighter than ||, so an item drops when either boss type matches and that boss
		// still has hp.
		if (GamePlayController.Instance.bossType == BossType.ROBOTCHICK && BChickController.Instance.hp > 0 ||
		    GamePlayController.Instance.bossType == BossType.ROBOTSHEEP && BSheepController.Instance.hp > 0) {
			SpawnController.Instance.DropItem (transform.position, currentColor);
		}
		if (isNeedFalling) {
			isFalling = true;
		} else {
			resetEnemyCallback (this);
		}
	}

	void BackToIdle ()
	{
		isHurt = false;
		MoveFollowPath ();
		anim.BackToIdle ();	
	}

	void OnDestroyEnemy ()
	{
		resetEnemyCallback (this);
	}
	
	void OnBumpStart ()
	{
		anim.OnBumpStart ();
	}
	
	void OnBumpFinish ()
	{
		anim.OnBumpFinish ();
	}
}
