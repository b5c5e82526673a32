using UnityEngine;

/// <summary>
/// A heartbeat on a HUD icon: one pulse, or a pulse that loops until turned off.
/// </summary>
public class UIAnimExtensions : MonoBehaviour {

	public static UIAnimExtensions instance;

	public float beatScale = 1.3f;
	public float beatTime = 0.3f;

	void Awake () {
		instance = this;
	}

	public void EffectHeartBeat (GameObject _icon) {
		_icon.transform.localScale = Vector3.one * beatScale;
		TweenScale.Begin(_icon, beatTime, Vector3.one);
	}

	public void EffectHeartBeatLoop (GameObject _icon, bool _isOn) {
		if (_isOn) {
			TweenScale.Begin(_icon, beatTime, Vector3.one * beatScale).style = UITweener.Style.PingPong;
		}
		else {
			TweenScale.Begin(_icon, 0f, Vector3.one);
		}
	}
}
