using UnityEngine;

/// <summary>
/// Moves the hero: the walk-in to its fight position, and up and down with the Up and Down keys
/// (held) while moving is enabled. The ship's animation follows.
/// </summary>
public class MovementController : MonoBehaviour {

	private static MovementController instance;

	public CharacterAnimationControl currentAnimation;
	public float targetX;
	public float walkSpeed = 300f;
	public float speed = 5f;

	private bool isEnableMove;
	private bool isGoToTG;
	private System.Action goToTGCallback;

	public static MovementController Instance {
		get {
			return instance;
		}
	}

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// The walk-in goes right at walkSpeed units a second to targetX; the keys move speed units a
	/// frame, within the screen.
	/// </summary>
	void Update () {
		if (isGoToTG) {
			transform.localPosition += Vector3.right * walkSpeed * Time.deltaTime;
			if (transform.localPosition.x >= targetX) {
				transform.localPosition = new Vector3(targetX, transform.localPosition.y, 0f);
				isGoToTG = false;
				if (goToTGCallback != null) {
					goToTGCallback();
				}
			}
			return;
		}
		if (!isEnableMove) {
			return;
		}
		CharacterAnimState state = CharacterAnimState.idle;
		if (Input.GetKey(KeyCode.UpArrow) && transform.localPosition.y < Screen.height * 0.4f) {
			transform.localPosition += Vector3.up * speed;
			state = CharacterAnimState.up;
		}
		else if (Input.GetKey(KeyCode.DownArrow) && transform.localPosition.y > Screen.height * -0.4f) {
			transform.localPosition += Vector3.down * speed;
			state = CharacterAnimState.down;
		}
		currentAnimation.ChangeAnimation(state);
	}

	public void StartGoToTG (System.Action callback = null) {
		goToTGCallback = callback;
		isGoToTG = true;
		currentAnimation.ChangeAnimation(CharacterAnimState.idle);
	}

	public void EnableMove () {
		isEnableMove = true;
	}

	public void StopAndDisableMove () {
		StopMoveControl();
		isEnableMove = false;
	}

	/// <summary>
	/// Stops the ship's up or down; the keys stay enabled as they were.
	/// </summary>
	public void StopMoveControl () {
		currentAnimation.ChangeAnimation(CharacterAnimState.idle);
	}
}
