/*
 * Shows a "+score" label at a local position, then moves it 20 units up and fades it out over one
 * second.
 */
using UnityEngine;

public class ScoreUpScript : MonoBehaviour {

	public UILabel scoreLB;

	public void Active(int _score, Vector3 _pos) {
		scoreLB.alpha = 1;
		scoreLB.text = "+" + _score;

		transform.localPosition = _pos;

		TweenPosition.Begin(this.gameObject, 1, _pos+Vector3.up*20);
		TweenAlpha.Begin(scoreLB.gameObject, 1, 0);
	}

	private void Hide() {
        transform.localPosition = Vector3.up*100000;
	}
}
