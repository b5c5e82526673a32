/*
 * Plays one coloured chick's idle, hurt and bump states and a two-step death. In DIE, LateUpdate
 * swaps in the die clip once hurt stops playing, then calls the stored callback when die stops.
 * Every ChangeAnimation clears both waiting flags, so a new state cuts off a death in progress
 * without firing the callback.
 */
using UnityEngine;

public class MiniChickAnimationScript : MonoBehaviour
{
	public UISpriteAnimation idle;
	public UISpriteAnimation hurt;
	public UISpriteAnimation die;
	public UISpriteAnimation bump;

	bool isWaitShowDie = false;
	bool isDiePlaying = false;
	EnemyAnimationCallback finishAnimCallback;
	EnemyState currentState;
	
	void Start ()
	{
		
	}

	void LateUpdate ()
	{
		if (PauseController.Instance.isPause)
			return;
		
		// Hurt-finished is checked before die-finished, so the handoff and the completion check
		// can happen in the same frame.
		if (isWaitShowDie && !hurt.isPlaying) {
			hurt.gameObject.SetActive (false);
			die.gameObject.SetActive (true);
			die.ResetToBeginning ();
			isDiePlaying = true;
			isWaitShowDie = false;
		}

		if (isDiePlaying && !die.isPlaying) {
			isDiePlaying = false;
			if (finishAnimCallback != null) {
				finishAnimCallback ();
			}
		}
	}

	public void Active ()
	{
		gameObject.SetActive (true);
        // currentState is forced to DIE before the switch to IDLE.
        currentState = EnemyState.DIE;
        ChangeAnimation(EnemyState.IDLE);
	}

	public void ChangeAnimation (EnemyState state)
	{
		gameObject.SetActive (true);
		
		if (state != EnemyState.IDLE) {
			idle.gameObject.SetActive (false);
		}
		
		if (state != EnemyState.HURT) {
			hurt.gameObject.SetActive (false);
		}
		
		if (state != EnemyState.DIE) {
			die.gameObject.SetActive (false);
		}

		if (state != EnemyState.BUMP) {
			bump.gameObject.SetActive (false);
		}
		
		isWaitShowDie = false;
		isDiePlaying = false;

		switch (state) {
		case EnemyState.IDLE:
			hurt.gameObject.SetActive (false);
			die.gameObject.SetActive (false);
			idle.gameObject.SetActive (true);
			idle.ResetToBeginning ();
			break;
		case EnemyState.HURT:
			hurt.gameObject.SetActive (true);
			hurt.ResetToBeginning ();
			break;
		// Entering DIE plays the hurt clip; LateUpdate then plays die and reports completion
		// through the stored callback.
		case EnemyState.DIE:
			hurt.gameObject.SetActive (true);
			hurt.ResetToBeginning ();
			isWaitShowDie = true;
			break;
		case EnemyState.BUMP:
			// BUMP shows and restarts the idle clip; the bump object's visibility is not changed
			// here.
			idle.gameObject.SetActive (true);
			idle.ResetToBeginning ();
			break;
		}
		
		currentState = state;
	}
	
	public void CallDie (EnemyAnimationCallback callback)
	{
		finishAnimCallback = callback;
		ChangeAnimation (EnemyState.DIE);
	}
}
