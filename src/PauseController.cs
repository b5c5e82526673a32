using UnityEngine;

/// <summary>
/// The pause button's flag: what reads isPause stops while it is set. Time runs on.
/// </summary>
public class PauseController : MonoBehaviour {

	private static PauseController instance;

	public bool isPause;

	public static PauseController Instance {
		get {
			return instance;
		}
	}

	void Awake () {
		instance = this;
	}

	public void Pause () {
		isPause = true;
	}

	public void Resume () {
		isPause = false;
	}
}
