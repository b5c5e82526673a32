/*
 * Shows a boss sprite's state by keeping one UISpriteAnimation child active at a time:
 * ChangeAnimation hides every sprite that does not belong to the requested state, then activates
 * and restarts the one that does. LateUpdate does nothing while paused and otherwise drives two
 * timed sequences. One second after DIE is entered it fires the die callback once. An attack steps
 * through preAttack, attack and attackLoop in turn, falling back to a looping up sprite, and then
 * fires the attack callback. Die and Attack store their callback before changing state, so
 * LateUpdate finds it. The def and barrier overlays are toggled apart from the state.
 */
using UnityEngine;

public class BChickAnimationControl : MonoBehaviour {
	public enum BRChickState
	{
		UP=0,
		DOWN,
		HURT,
		ATTACK,
		DIE
	}
	public UISpriteAnimation up,down,hurt, preAttack,attack, attackLoop, die,def;
	public UISprite barrier;

	public Vector3 idleDefPos, attackPos;

	public BRChickState currentState	=	BRChickState.UP;
	
	private bool isDie;
	private float cntDieTime,cntTime;

	EnemyAnimationCallback onDieCallback, onAttackCallback;
	/// <summary>
	/// -1 means no attack sequence. 0 waits on preAttack, or a 0.5 s timer without it. 1 waits for
	/// attack to finish before looping.
	/// </summary>
	int cntAttackState=-1;


	/// <summary>
	/// Starts with only the up sprite visible. The three attack sprites are optional and
	/// null-checked throughout, while the other sprites are required.
	/// </summary>
	void Awake () {
		currentState					=	BRChickState.UP;
		up.gameObject.SetActive(true);
		down.gameObject.SetActive(false);
		hurt.gameObject.SetActive(false);
		if(attack!=null)
			attack.gameObject.SetActive(false);
		if(preAttack!=null)
			preAttack.gameObject.SetActive(false);
		if(attackLoop!=null)
			attackLoop.gameObject.SetActive(false);

		die.gameObject.SetActive(false);
		def.gameObject.SetActive(false);
	}
	
	void Start () {
	}

	void LateUpdate ()
	{
		if(PauseController.Instance.isPause) return;

		// isDie blocks a second callback, and cntDieTime is reset so the next DIE entry waits a
		// full second again; at 60 frames per second that is about 60 frames.
		if(currentState==BRChickState.DIE && isDie && cntDieTime<1f)
		{
			cntDieTime+=Time.deltaTime;
			if(cntDieTime>=1f) {
				isDie=false;
				cntDieTime=0;
				if(onDieCallback!=null)
					onDieCallback();
			}
		}

		if(cntAttackState>-1)
		{
			if(cntAttackState==0)
			{
				// Once preAttack stops, step 1 waits for attack to finish. Without attack, up
				// loops instead and step 1 completes on the next frame, because its check accepts
				// a null attack.
				if(preAttack!=null && !preAttack.isPlaying)//wait finish
				{
					cntAttackState++;
					preAttack.gameObject.SetActive(false);
					if(attack!=null)
					{
						attack.gameObject.SetActive(true);
						attack.ResetToBeginning();
					}
					else
					{
						up.gameObject.SetActive(true);
						up.loop=true;
						up.ResetToBeginning();
					}
				}
				else if(preAttack==null)
				{
					// Without preAttack a 0.5 s timer stands in for it; ChangeAnimation resets cntTime.
					cntTime+=Time.deltaTime;
					if(cntTime>=0.5f)
					{
						if(attack!=null)
						{
							attack.gameObject.SetActive(true);
							attack.ResetToBeginning();
						}
						else
						{
							up.gameObject.SetActive(true);
							up.loop=true;
							up.ResetToBeginning();
						}
						cntAttackState=-1;
						if(onAttackCallback!=null)
							onAttackCallback();
						onAttackCallback=null;
					}
				}
			}else if(cntAttackState==1)
			{
				// attack has finished: switch to attackLoop, which stays on until another state is
				// set. Without attack the up loop stays on.
				if(attack==null || !attack.isPlaying)//wait finish
				{
					if(attack!=null)
					{
						attack.gameObject.SetActive(false);
						// attackLoop is not null-checked here, so a prefab that has attack must
						// also have attackLoop.
						attackLoop.gameObject.SetActive(true);
						attackLoop.ResetToBeginning();
					}

					cntAttackState=-1;
					if(onAttackCallback!=null)
						onAttackCallback();
					onAttackCallback=null;
				}
			}
		}
	}
	/// <summary>
	/// Leaving ATTACK clears the attack sequence. Requesting ATTACK while a sequence runs
	/// (cntAttackState not -1) leaves the attack sprites alone, only hides the others and updates
	/// currentState, so the sequence is not restarted.
	/// </summary>
	public void ChangeAnimation(BRChickState state)
	{
		if(state!=BRChickState.UP)
			up.gameObject.SetActive(false);

		if(state!=BRChickState.DOWN)
			down.gameObject.SetActive(false);

		if(state!=BRChickState.ATTACK)
		{
			if(preAttack!=null)
				 preAttack.gameObject.SetActive(false);
			if(attack!=null)
				 attack.gameObject.SetActive(false);
			if(attackLoop!=null)
				 attackLoop.gameObject.SetActive(false);
			cntAttackState=-1;
		}

		
		if(state!=BRChickState.HURT)
			hurt.gameObject.SetActive(false);
		
		if(state!=BRChickState.DIE)
			die.gameObject.SetActive(false);

		
		switch(state)
		{
		case BRChickState.UP:
			up.gameObject.SetActive(true);
			// Plain UP plays once; only the attack fallbacks set up.loop to true.
			up.loop=false;
			up.ResetToBeginning();
			break;
		case BRChickState.DOWN:
			down.gameObject.SetActive(true);
			down.ResetToBeginning();
			break;
		case BRChickState.ATTACK:
			if(cntAttackState==-1)
			{
				if(preAttack!=null)
				{
					preAttack.gameObject.SetActive(true);
					preAttack.ResetToBeginning();
				}
				else{
					cntTime=0f;
					if(attack!=null)
					{
						attack.gameObject.SetActive(true);
					}
					else
					{
						up.gameObject.SetActive(true);
						up.loop=true;
						up.ResetToBeginning();
					}
				}
				cntAttackState=0;
			}
			break;
		case BRChickState.HURT:
			hurt.gameObject.SetActive(true);
			hurt.ResetToBeginning();
			break;
		case BRChickState.DIE:
			die.gameObject.SetActive(true);
			die.ResetToBeginning();
			isDie=true;
			break;
		default:
			break;
		}

		this.currentState 				=	state;
		
	}
	/// <summary>
	/// Places def at idleDefPos in UP or DOWN, and at attackPos in HURT, ATTACK or DIE.
	/// </summary>
	public void ShowDef()
	{
		if(currentState==BRChickState.DOWN || currentState==BRChickState.UP)
			def.transform.localPosition=idleDefPos;
		else
			def.transform.localPosition=attackPos;

		def.gameObject.SetActive(true);
		def.ResetToBeginning();
	}
	public void HideDef()
	{
		def.gameObject.SetActive(false);
	}


	public void ShowBarrier()
	{
		barrier.gameObject.SetActive(true);
	}
	public void HideBarrier()
	{
		barrier.gameObject.SetActive(false);
	}

	public void Die(EnemyAnimationCallback callback){
		onDieCallback=callback;
		ChangeAnimation(BRChickState.DIE);
	}
	public void Attack(EnemyAnimationCallback callback){
		onAttackCallback=callback;
		ChangeAnimation(BRChickState.ATTACK);
	}


}
