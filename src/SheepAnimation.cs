using UnityEngine;

/// <summary>
/// The sheep boss's attack animations, one per AnimName, on the sheep's own object. Each ends in
/// an animation event that starts the attack the sheep chose: ActiveMoveAttack or
/// ActiveFireAttack.
/// </summary>
public class SheepAnimation : MonoBehaviour {

	private static SheepAnimation instance;

	public static SheepAnimation Instance {
		get {
			return instance;
		}
	}

	void Awake () {
		instance = this;
	}

	public void Animation1 () {
		Play();
	}

	public void Animation2 () {
		Play();
	}

	public void Animation3 () {
		Play();
	}

	/// <summary>
	/// The trigger is the chosen attack's name; an attack under way is left to finish.
	/// </summary>
	void Play () {
		if (BSheepController.Instance.currentState == EnemyState.ATTACK) {
			return;
		}
		GetComponent<Animator>().SetTrigger(BSheepController.Instance.nextAttack.ToString());
	}
}
