/*
 * Shows a news image in a panel that callers reach through the static instance set in Awake. The
 * panel is shown and hidden by moving it, not by deactivating it.
 */
using UnityEngine;
using NorriLix;

public class NewsUIController : MonoBehaviour {

	private static NewsUIController instance;

	public GameObject newsPanel;

	public UITexture texture;

	public static NewsUIController Instance {
		get {
			return instance;
		}
	}
	
	void Awake () {
		instance = this;
	}

	// Use this for initialization
	void Start () {
		
	}

	public void ShowNews (NewsData _newsData) {
		texture.mainTexture = _newsData.texture2D;
		newsPanel.transform.localPosition = Vector3.zero;
	}

	public void HideNewsPanel () {
		newsPanel.transform.localPosition = Vector3.up * 10000f;
	}
}
