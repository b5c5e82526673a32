/*
 * Chooses whether a mini chick shows its egg or one of three coloured chicks. It sends damage,
 * idle, bump and death requests to the egg while the egg lives, and otherwise to the current
 * chick. isEggDie controls that routing: it starts true when no egg is shown, and EggDie sets it
 * before the egg's death plays. Both death paths end in FinishedOnDieCallback, which forwards to
 * whichever callback EggDie or ChickDie stored last.
 */
using UnityEngine;

public class MiniChickAnimationControl : MonoBehaviour
{
	EnemyAnimationCallback onDieCallback;
	public EggAnimationScript egg;
	public MiniChickAnimationScript blue;
	public MiniChickAnimationScript red;
	public MiniChickAnimationScript yellow;
	public Animation groupAnim;
	public AnimationClip eggAnimClip;
	public AnimationClip chickAnimClip;

	MiniChickAnimationScript currentChick = null;
	EnemyColor currentColor;
	bool isEggDie = false;

	void Start ()
	{
		
	}

	void Update ()
	{
		if (PauseController.Instance.isPause)
			return;
	}

	public void ActiveAnimation (EnemyColor _color, bool isNotShowEgg)
	{
		groupAnim.gameObject.SetActive (true);
		if (!isNotShowEgg) {
			egg.gameObject.SetActive (true);
			egg.ChangeAnimation (EnemyState.IDLE);
			isEggDie = false;
		} else {
			// Only this branch checks egg for null; the other egg paths need it assigned.
			if (egg != null)
				egg.gameObject.SetActive (false);
			isEggDie = true;
		}

		currentColor = _color;

		// A colour other than these three leaves all three chicks hidden and currentChick
		// unchanged from its previous value.
		if (currentColor != EnemyColor.blue) {
			blue.gameObject.SetActive (false);
		}
		
		if (currentColor != EnemyColor.red) {
			red.gameObject.SetActive (false);
		}
		
		if (currentColor != EnemyColor.yellow) {
			yellow.gameObject.SetActive (false);
		}
		
		switch (_color) {
		case EnemyColor.blue:
			blue.Active ();
			currentChick = blue;
			break;
		case EnemyColor.red:
			red.Active ();
			currentChick = red;
			break;
		case EnemyColor.yellow:
			yellow.Active ();
			currentChick = yellow;
			break;
		}
	}
	
	public void OnDamage ()
	{
		if (!isEggDie) {
			egg.ChangeAnimation (EnemyState.HURT);
		} else {
			currentChick.ChangeAnimation (EnemyState.HURT);
		}
		// Any hit stops the group Animation, and nothing here restarts it.
		groupAnim.Stop ();
	}
	
	public void BackToIdle ()
	{
		if (!isEggDie) {
			egg.ChangeAnimation (EnemyState.IDLE);
		} else {
			currentChick.ChangeAnimation (EnemyState.IDLE);
		}
	}

	public void EggDie (EnemyAnimationCallback callback)
	{
		groupAnim.Stop ();
		isEggDie = true;
		onDieCallback = callback;
		egg.CallDie (FinishedOnDieCallback);
	}

	void FinishedOnDieCallback ()
	{
		if (onDieCallback != null) {
			onDieCallback ();
		}
	}

	public void ChickDie (EnemyAnimationCallback callback)
	{
		groupAnim.Stop ();
		onDieCallback = callback;
		currentChick.CallDie (FinishedOnDieCallback);
	}

	public void OnBumpStart ()
	{
		// Bumps affect only a hatched chick; the egg ignores them.
		if (isEggDie) {
			currentChick.ChangeAnimation (EnemyState.BUMP);
		}
	}

	public void OnBumpFinish ()
	{
		if (isEggDie) {
			currentChick.ChangeAnimation (EnemyState.IDLE);
		}
	}
}
