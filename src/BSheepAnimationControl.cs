/*
 * Plays the sheep boss's sprite animations, keeping one child sprite per state and enabling only
 * the sprites of the requested state. Callers go through Die, AttackMove or AttackFire, which
 * store callbacks and then call ChangeAnimation. LateUpdate polls the playing sprites to fire
 * those callbacks: the die callback after one second, the attack callback when the pre-move ends
 * or when the bomb reaches frame 3, and the finish callback when the bomb animation stops.
 */
using UnityEngine;

public class BSheepAnimationControl : MonoBehaviour
{
	public UISpriteAnimation idle, hurt, preAtkMove, attackMove, attackBomb, smokeAtkBomb, die, def;
	public UISprite barrier;
	public Vector3 idleDefPos, attackPos;

	public enum BRSheepState{
		IDLE,
		HURT,
		ATTACKMOVE,
		ATTACKFIRE,
		DIE
	}

	public BRSheepState currentState;
	private bool isDie;
	private float cntDieTime;
	
	private EnemyAnimationCallback onDieCallback;

	private EnemyAnimationCallback onAttackCallback;
	private EnemyAnimationCallback onAttackFinishCallback;
	private int bulletCnt;
	private int currentBulletCnt;

	void Awake(){
		currentState = BRSheepState.IDLE;
		idle.gameObject.SetActive(true);
		hurt.gameObject.SetActive(false);
		preAtkMove.gameObject.SetActive(false);
		attackMove.gameObject.SetActive(false);
		attackBomb.gameObject.SetActive(false);
		smokeAtkBomb.gameObject.SetActive(false);
		die.gameObject.SetActive(false);
		def.gameObject.SetActive(false);
	}
	
	void Start ()
	{
	
	}

	/// <summary>
	/// -1 means no attack move is in progress; 0 means preAtkMove is playing and LateUpdate is
	/// waiting for it to end.
	/// </summary>
	private int cntAttackState = -1;
	
	// Update is called once per frame
	void LateUpdate ()
	{
		if(PauseController.Instance.isPause)
			return;
		if(currentState == BRSheepState.DIE){
			// The die callback runs once, after 1 s of unpaused time following
			// ChangeAnimation(DIE). The counter is then reset for a later death.
			if(isDie && cntDieTime < 1f){
				cntDieTime += Time.deltaTime;
				if(cntDieTime >= 1f){
					isDie = false;
					cntDieTime = 0;
					if(onDieCallback != null)
						onDieCallback();
				}
			}
		}

		if(cntAttackState > -1){
			if(cntAttackState == 0){
				// When preAtkMove stops, attackMove takes over and onAttackCallback runs once; it
				// is then cleared so a later frame cannot repeat it.
				if(!preAtkMove.isPlaying){
					cntAttackState++;
					preAtkMove.gameObject.SetActive(false);
					attackMove.gameObject.SetActive(true);
					attackMove.ResetToBeginning();
					cntAttackState = -1;
					if(onAttackCallback != null)
						onAttackCallback();
					onAttackCallback = null;
				}
			}
		}

		if(isAttackingFire){
			if(currentBulletCnt < bulletCnt){
				// Frame index 3 of attackBomb triggers onAttackCallback, and createBullet limits
				// this to one call per play even while the frame stays on 3. For example,
				// AttackFire(3, ...) sets currentBulletCnt to 0, and 0 < 3 passes.
				if(attackBomb.Index == 3){
					if(!createBullet){
						if(onAttackCallback != null)
							onAttackCallback();
						createBullet = true;
					}
				}
			}

			// When attackBomb stops, the finish callback runs and the flags are cleared, so the
			// next ATTACKFIRE request starts the bomb again.
			if(!attackBomb.isPlaying){
				if(onAttackFinishCallback != null)
					onAttackFinishCallback();
				createBullet = false;
				isAttackingFire = false;
			}
		}
	}

	// change anim
	public void ChangeAnimation(BRSheepState state){
		// Every sprite that does not belong to the requested state is switched off first. Leaving
		// ATTACKMOVE or ATTACKFIRE also clears that state's progress counters.
		if(state != BRSheepState.IDLE)
			idle.gameObject.SetActive(false);
		if(state != BRSheepState.ATTACKMOVE){
			preAtkMove.gameObject.SetActive(false);
			attackMove.gameObject.SetActive(false);
			cntAttackState = -1;
		}
		if(state != BRSheepState.ATTACKFIRE){
			createBullet = false;
			isAttackingFire = false;
			currentBulletCnt = -1;
			smokeAtkBomb.gameObject.SetActive(false);
			attackBomb.gameObject.SetActive(false);
		}
		if(state != BRSheepState.HURT)
			hurt.gameObject.SetActive(false);
		if(state != BRSheepState.DIE)
			die.gameObject.SetActive(false);
		switch (state) {
		case BRSheepState.IDLE:
			idle.gameObject.SetActive(true);
			idle.ResetToBeginning();
			break;
		case BRSheepState.ATTACKMOVE:
			// Requesting ATTACKMOVE again while preAtkMove runs does not restart it, because the
			// counter reset above is skipped for the same state.
			if(cntAttackState == -1){
				preAtkMove.gameObject.SetActive(true);
				preAtkMove.ResetToBeginning();
				cntAttackState = 0;
			}
			break;
		case BRSheepState.ATTACKFIRE:
			if(!isAttackingFire){
				currentBulletCnt = 0;
				attackBomb.gameObject.SetActive(true);
				attackBomb.ResetToBeginning();
				isAttackingFire = true;
			}
			break;
		case BRSheepState.HURT:
			hurt.gameObject.SetActive(true);
			hurt.ResetToBeginning();
			break;
		case BRSheepState.DIE:
			die.gameObject.SetActive(true);
			die.ResetToBeginning();
			isDie = true;
			break;
		}
		currentState = state;
	}
	public void ShowDef(){
		// The defence effect sits at idleDefPos in IDLE and at attackPos in every other state.
		if(currentState == BRSheepState.IDLE)
			def.transform.localPosition = idleDefPos;
		else
			def.transform.localPosition = attackPos;
		def.gameObject.SetActive(true);
		def.ResetToBeginning();
	}
	public void HideDef(){
		def.gameObject.SetActive(false);
	}
	public void ShowBarrier(){
		barrier.gameObject.SetActive(true);
	}
	public void HideBarrier(){
		barrier.gameObject.SetActive(false);
	}
	public void Die(EnemyAnimationCallback callback){
		onDieCallback = callback;
		ChangeAnimation(BRSheepState.DIE);
	}
	public void AttackMove(EnemyAnimationCallback callback){
		// onAttackCallback is shared with AttackFire, so whichever of the two was called last
		// decides the callback that LateUpdate runs.
		onAttackCallback = callback;
		ChangeAnimation(BRSheepState.ATTACKMOVE);
	}
	public void AttackFire(int _bulletCnt, EnemyAnimationCallback callback, EnemyAnimationCallback finishCallback){
		bulletCnt = _bulletCnt;
		onAttackCallback = callback;
		onAttackFinishCallback = finishCallback;
		ChangeAnimation(BRSheepState.ATTACKFIRE);
	}
	private bool createBullet;
	private bool isAttackingFire;
}
