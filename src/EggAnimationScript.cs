/*
 * Shows an egg's idle, hurt or dying visuals. CallDie stores a callback and shows hurt, and
 * ShowDie runs one second later to start the die clip. When that clip stops playing, Update fires
 * the callback once and deactivates the egg's whole object.
 */
using UnityEngine;

public class EggAnimationScript : MonoBehaviour
{
	public GameObject idle;
	public GameObject hurt;
	public UISpriteAnimation die;

	EnemyAnimationCallback finishAnimCallback;
	bool isDiePlaying = false;

	EnemyState currentState;

	void Start ()
	{
		
	}
		
	void Update ()
	{
		if (PauseController.Instance.isPause)
			return;

		if (isDiePlaying && !die.isPlaying) {
			isDiePlaying = false;
			if (finishAnimCallback != null) {
				finishAnimCallback ();
			}
			gameObject.SetActive (false);
		}
	}

	public void ChangeAnimation (EnemyState state)
	{
		// Reactivates the object, since a finished death deactivates it.
		gameObject.SetActive (true);
		isDiePlaying = false;
		
		if (state != EnemyState.IDLE) {
			idle.SetActive (false);
		}

		if (state != EnemyState.HURT) {
			hurt.gameObject.SetActive (false);
		}

		if (state != EnemyState.DIE) {
			die.gameObject.SetActive (false);
		}
		
		// Cancelling the pending ShowDie means any state change within that second keeps the die
		// clip from appearing.
		if (IsInvoking ("ShowDie")) {
			CancelInvoke ("ShowDie");
		}

		switch (state) {
		case EnemyState.IDLE:
			hurt.SetActive (false);
			die.gameObject.SetActive (false);
			idle.SetActive (true);
			break;
		case EnemyState.HURT:
			hurt.SetActive (true);
			break;
		case EnemyState.DIE:
			hurt.SetActive (true);
			Invoke ("ShowDie", 1f);
			break;
		}
		
		currentState = state;
	}

	public void CallDie (EnemyAnimationCallback callback)
	{
		finishAnimCallback = callback;
		ChangeAnimation (EnemyState.DIE);
	}

	void ShowDie ()
	{
		hurt.SetActive (false);
		die.gameObject.SetActive (true);
		die.ResetToBeginning ();
		isDiePlaying = true;
	}
}
