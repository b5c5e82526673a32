/*
 * Replays a pop-in on this object: caches its sprite and tweens on first use, makes it opaque at
 * zero scale, then tweens scale and alpha to their set targets.
 */
using UnityEngine;

public class ActiveScaleScript : MonoBehaviour {
	private UISprite spr;
	private TweenScale tweenScale;
	private TweenAlpha tweenAlpha;

	public void Active()
	{
		if (spr==null) {
			spr = GetComponent<UISprite> ();
		}
		if (tweenScale==null) {
			tweenScale = GetComponent<TweenScale> ();
		}
		if (tweenAlpha==null) {
			tweenAlpha = GetComponent<TweenAlpha> ();
		}
		spr.alpha = 1;
		spr.transform.localScale = Vector2.zero;
		TweenScale.Begin (gameObject, 0.25f, tweenScale.to);
		TweenAlpha.Begin(gameObject, 0.5f, tweenAlpha.to);
	}
}
