/*
 * Shows one of three colored mini-cow animation sets and forwards hurt, idle, bump and death
 * requests to whichever set was activated last. PreAttack waits two seconds, then hides the smoke
 * and calls back. Die cancels that pending wait, stops the group animation, and passes death on to
 * the active set through a wrapper that calls the stored callback only if it is non-null.
 */
using UnityEngine;

public class MiniCowAnimationControl : MonoBehaviour
{
	private EnemyAnimationCallback onDieCallback;

	public MiniCowAnimationScript blue;
	public MiniCowAnimationScript red;
	public MiniCowAnimationScript yellow;
	public GameObject smoke;
	public Animation groupAnim;
	public AnimationClip chickAnimClip;
	private MiniCowAnimationScript currentAnim;

	private EnemyAnimationCallback onPreAtkCallback;

	private void Start()
	{

	}

	private void Update()
	{
		if (PauseController.Instance.isPause)
		{
			return;
		}
	}

	private EnemyColor currentColor;
	public void ActiveAnimation(EnemyColor _color)
	{
		groupAnim.gameObject.SetActive(true);
		// Every set whose color differs from currentColor is hidden before the switch activates
		// the requested one. A color outside the three cases leaves currentAnim unchanged.
		if (currentColor != EnemyColor.blue)
		{
			blue.gameObject.SetActive(false);
		}
		if (currentColor != EnemyColor.red)
		{
			red.gameObject.SetActive(false);
		}
		if (currentColor != EnemyColor.yellow)
		{
			yellow.gameObject.SetActive(false);
		}

		switch (_color)
		{
			case EnemyColor.blue:
				blue.Active();
				currentAnim = blue;
				break;
			case EnemyColor.red:
				red.Active();
				currentAnim = red;
				break;
			case EnemyColor.yellow:
				yellow.Active();
				currentAnim = yellow;
				break;
		}
	}

	public void OnDamage()
	{
		currentAnim.ChangeAnimation(EnemyState.HURT);
		// The shared group animation stops on a hurt and is not restarted by BackToIdle.
		groupAnim.Stop();
	}

	public void BackToIdle()
	{
		currentAnim.ChangeAnimation(EnemyState.IDLE);
	}

	private void FinishedOnDieCallback()
	{
		if (onDieCallback != null)
			onDieCallback();
	}

	public void Die(EnemyAnimationCallback callback)
	{
		smoke.SetActive(false);
		// A pending pre-attack end is cancelled, so a dying cow does not go on to fire.
		CancelInvoke("OnPreAttackEnd");
		groupAnim.Stop();
		onDieCallback = callback;
		currentAnim.CallDie(FinishedOnDieCallback);
	}

	public void OnBumpStart()
	{
		currentAnim.ChangeAnimation(EnemyState.BUMP);
	}

	public void OnBumpFinish()
	{
		currentAnim.ChangeAnimation(EnemyState.IDLE);
	}

	public void PreAttack(EnemyAnimationCallback callback)
	{
		onPreAtkCallback = callback;
		Invoke("OnPreAttackEnd", 2f);
	}

	public void OnPreAttackEnd()
	{
		smoke.SetActive(false);
		if (onPreAtkCallback != null)
			onPreAtkCallback();
	}
}
