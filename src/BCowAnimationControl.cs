/*
 * Switches a boss sprite between start, idle, hurt, attack and die by showing one child sprite
 * animation and hiding the rest, and runs timed follow-ups in LateUpdate. Awake saves the two
 * attack sprite names and blanks them, so those sprites stay invisible until an attack writes a
 * name back. Die and Attack store a callback, then call ChangeAnimation. LateUpdate fires the die
 * callback about one second after DIE begins and moves the finished start clip on to IDLE. Any
 * non-ATTACK change resets cntAttackState to -1.
 */
using UnityEngine;

public class BCowAnimationControl : MonoBehaviour
{

	public enum BRCowState
	{
		START,
		IDLE,
		HURT,
		ATTACK,
		DIE
	}

	public UISpriteAnimation start;
	public UISpriteAnimation idle;
	public UISpriteAnimation hurt;
	public UISpriteAnimation attack;
	public UISprite attackRight;
	public UISprite attackLeft;
	public UISpriteAnimation die;
	public UISprite barrier;
	/// <summary>
	/// Saved copies of the attack sprite names; blanking UISprite.spriteName is how an attack
	/// sprite is hidden here.
	/// </summary>
	string attackRightSprName = string.Empty;
	string attackLeftSprName = string.Empty;

	public BRCowState currentState;
	bool isDie = false;
	float cntDieTime = 0;
	float attackTime = 0;
	/// <summary>
	/// Shot counter for the LateUpdate attack loop; -1 means the loop is off.
	/// </summary>
	int cntAttackState = -1;

	EnemyAnimationCallback onDieCallback;
	EnemyAnimationCallback onAttackCallback;
	int bulletCnt = 0;

	bool isAnimStart;
	public bool isNeedBounce = false;
	public float udSpeed = 5f;
	private float degree;
	private float offset;
	private Vector3 plusPos = Vector3.zero;
	private float preAtkDegree = 0;

	void Awake ()
	{
		// currentState starts as IDLE even when the start clip is what is shown.
		currentState = BRCowState.IDLE;
		if (start != null) {
			start.gameObject.SetActive (true);
			idle.gameObject.SetActive (false);
		} else {
			idle.gameObject.SetActive (true);
		}
		hurt.gameObject.SetActive (false);
		attack.gameObject.SetActive (false);
		attackRightSprName = attackRight.spriteName;
		attackRight.spriteName = string.Empty;
		attackLeftSprName = attackLeft.spriteName;
		attackLeft.spriteName = string.Empty;
		die.gameObject.SetActive (false);

		barrier.gameObject.SetActive (false);
	}

	void Start ()
	{
		
	}

	void LateUpdate ()
	{
		if (PauseController.Instance.isPause)
			return;

		// The sine value is added to the parent's position every frame, so the parent drifts up
		// and down by up to one unit per frame while idle, with degree advancing udSpeed radians
		// per second.
		if (isNeedBounce && currentState == BRCowState.IDLE) {
			degree += udSpeed * Time.deltaTime;
			offset = Mathf.Sin (degree);
			plusPos.y = offset;
			plusPos.x = 0;
			transform.parent.localPosition += plusPos;
		}

		if (currentState == BRCowState.DIE) {
			if (isDie) {
				// Accumulates scaled frame time until it reaches 1 second, then fires the die
				// callback once, clears it and snaps the parent back to its local origin; at 60
				// fps that is about 60 frames.
				if (cntDieTime <= 1) {
					cntDieTime += Time.deltaTime;
					if (isDie && cntDieTime >= 1) {
						isDie = false;
						cntDieTime = 0;
						if (onDieCallback != null) {
							onDieCallback ();
						}
						onDieCallback = null;
						transform.parent.localPosition = Vector2.zero;
					}
				}
			}
		}

		// isAnimStart is only set when start is non-null, so start is not read when it is missing.
		if (isAnimStart && !start.isPlaying) {
			isAnimStart = false;
			ChangeAnimation (BRCowState.IDLE);
		}

		if (cntAttackState > -1) {
			attackTime += Time.deltaTime;
			// Every 0.5 s, while cntAttackState is zero or more, it fires the attack callback. If
			// the count is below bulletCnt, the side follows its parity: odd shows right, even
			// shows left.
			if (attackTime >= 0.5f) {
				if (cntAttackState >= bulletCnt) {
					if (onAttackCallback != null) {
						
						onAttackCallback ();
					}
				} else {
					if (cntAttackState % 2 != 0) {
						attackRight.spriteName = attackRightSprName;
						attackLeft.spriteName = string.Empty;
					} else {
						attackLeft.spriteName = attackLeftSprName;
						attackRight.spriteName = string.Empty;
					}
					if (onAttackCallback != null) {
						
						onAttackCallback ();
					}
				}
				attackTime = 0;
				if (cntAttackState > -1) {
					cntAttackState++;
				}
			}
		}
	}

	public void SetUpStartAnim ()
	{
		// Shows the start clip frozen on its first frame; without isAnimStart it stays frozen
		// until ChangeAnimation(START) enables it.
		isAnimStart = false;
		die.gameObject.SetActive (false);

		if (start != null) {
			start.gameObject.SetActive (true);
			start.enabled = false;
			start.ResetToBeginning ();
		} else {
			idle.gameObject.SetActive (true);
		}
	}
	
	public void ChangeAnimation (BRCowState state)
	{
		if (state != BRCowState.START) {
			isAnimStart = false;
			if (start != null) {
				start.gameObject.SetActive (false);
				start.enabled = false;
			}
		}
		
		if (state != BRCowState.IDLE) {	
			idle.gameObject.SetActive (false);
		}
		
		if (state != BRCowState.ATTACK) {
			attack.gameObject.SetActive (false);
			// Captures the attack names here too if Awake left them empty, before blanking both
			// sprites.
			if (attackLeftSprName == string.Empty)
				attackLeftSprName = attackLeft.spriteName;
			if (attackRightSprName == string.Empty)
				attackRightSprName = attackRight.spriteName;
			attackLeft.spriteName = string.Empty;
			attackRight.spriteName = string.Empty;
			cntAttackState = -1;
		}
		
		if (state != BRCowState.HURT) {
			hurt.gameObject.SetActive (false);			
		}
		
		if (state != BRCowState.DIE) {
			die.gameObject.SetActive (false);
		}
		
		switch (state) {
		case BRCowState.START:
			if (start != null) {
				start.gameObject.SetActive (true);
				start.enabled = true;
				start.ResetToBeginning ();
				isAnimStart = true;
			} else {
				idle.gameObject.SetActive (true);
			}
			break;
		case BRCowState.IDLE:
			idle.gameObject.SetActive (true);
			idle.ResetToBeginning ();
			break;
		case BRCowState.ATTACK:
			// The first shot side follows bulletCnt parity (3 shows right, 4 shows left), and the
			// callback fires at once; cntAttackState is left at -1.
			if (cntAttackState == -1) {
				if (bulletCnt % 2 != 0) {
					attackRight.spriteName = attackRightSprName;
					attackLeft.spriteName = string.Empty;
				} else {
					attackLeft.spriteName = attackLeftSprName;
					attackRight.spriteName = string.Empty;
				}
				if (onAttackCallback != null) {
					onAttackCallback ();
				}
			}
			break;
		case BRCowState.HURT:
			hurt.gameObject.SetActive (true);
			hurt.ResetToBeginning ();
			break;
		case BRCowState.DIE:
			die.gameObject.SetActive (true);
			die.ResetToBeginning ();
			isDie = true;
			break;
		}
		
		// currentState is written only after all visibility changes.
		currentState = state;
	}

	public void ShowBarrier ()
	{
		barrier.gameObject.SetActive (true);
	}

	public void HideBarrier ()
	{
		barrier.gameObject.SetActive (false);
	}

	public void Die (EnemyAnimationCallback callback)
	{
		onDieCallback = callback;
		ChangeAnimation (BRCowState.DIE);
	}

	public void Attack (int _bulletCnt, EnemyAnimationCallback callback)
	{
		bulletCnt = _bulletCnt;
		onAttackCallback = callback;
		ChangeAnimation (BRCowState.ATTACK);
	}
}
