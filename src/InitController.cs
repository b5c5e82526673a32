/*
 * Starts the PB library on Awake, fades in a white overlay after five seconds, and loads the Title
 * scene 0.2 seconds after the two-second fade ends.
 */
using UnityEngine;

public class InitController : MonoBehaviour {

	public GameObject whiteObj;

    void Awake() {
        NorriLix.PB.Init();
    }

	void Start () {
		Invoke("ShowWhite", 5);
	}

	void ShowWhite() {
		TweenAlpha.Begin(whiteObj, 2, 1);

		Invoke("LoadScene", 2.2f);
	}

	void LoadScene() {
		Application.LoadLevel("Title");
	}

	void Update () {
	
	}
}
