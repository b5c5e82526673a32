/*
 * Switches a mini cow among idle, hurt, die and bump sprite animations by enabling the child for
 * the requested state and disabling the others. Death runs in two stages: LateUpdate waits for the
 * hurt clip to finish, swaps to the die clip, and when that finishes calls the callback stored by
 * CallDie. Both stages pause while the game is paused.
 */
using UnityEngine;

public class MiniCowAnimationScript : MonoBehaviour
{
	public UISpriteAnimation idle;
	public UISpriteAnimation hurt;
	public UISpriteAnimation die;
	public UISpriteAnimation bump;

	private bool isWaitShowDie;
	private bool isDiePlaying;

	private EnemyAnimationCallback finishAnimCallback;
	private EnemyState currentState;

	private void Start()
	{

	}

	private void LateUpdate()
	{
		if (PauseController.Instance.isPause)
		{
			return;
		}
		if (isWaitShowDie)
		{
			if (!hurt.isPlaying)
			{
				hurt.gameObject.SetActive(false);
				die.gameObject.SetActive(true);
				die.ResetToBeginning();
				isDiePlaying = true;
				isWaitShowDie = false;
			}
		}
		// The flag is cleared before the callback runs, so the callback fires only once per death.
		if (isDiePlaying && !die.isPlaying)
		{
			isDiePlaying = false;
			if (finishAnimCallback != null)
				finishAnimCallback();
		}
	}

	public void Active()
	{
		gameObject.SetActive(true);
		currentState = EnemyState.DIE;
		ChangeAnimation(EnemyState.IDLE);
	}

	public void ChangeAnimation(EnemyState state)
	{
		gameObject.SetActive(true);
		if (state != EnemyState.IDLE)
		{
			idle.gameObject.SetActive(false);
		}
		if (state != EnemyState.HURT)
		{
			hurt.gameObject.SetActive(false);
		}
		if (state != EnemyState.DIE)
		{
			die.gameObject.SetActive(false);
		}
		if (state != EnemyState.BUMP)
		{
			bump.gameObject.SetActive(false);
		}
		// Every state change clears both death flags, so a new request during the death sequence
		// stops the finish callback from firing.
		isWaitShowDie = false;
		isDiePlaying = false;
		switch (state)
		{
			case EnemyState.IDLE:
				hurt.gameObject.SetActive(false);
				die.gameObject.SetActive(false);
				idle.gameObject.SetActive(true);
				idle.ResetToBeginning();
				break;
			case EnemyState.HURT:
				hurt.gameObject.SetActive(true);
				hurt.ResetToBeginning();
				break;
			case EnemyState.DIE:
				// DIE plays the hurt clip; LateUpdate then plays die and calls the finish callback.
				hurt.gameObject.SetActive(true);
				hurt.ResetToBeginning();
				isWaitShowDie = true;
				break;
			// BUMP replays the idle clip from its first frame. The bump child is neither shown nor
			// hidden here.
			case EnemyState.BUMP:
				idle.gameObject.SetActive(true);
				idle.ResetToBeginning();
				break;
		}
		currentState = state;
	}

	public void CallDie(EnemyAnimationCallback callback)
	{
		// The callback is stored before ChangeAnimation, which starts the death sequence.
		finishAnimCallback = callback;
		ChangeAnimation(EnemyState.DIE);
	}
}
