/*
 * Plays one item-pickup effect at a given position. It picks the sprite for the item type, resets
 * the sprite to full alpha and zero scale, and restarts the scale and alpha tweens from that
 * start.
 */
using UnityEngine;

public class ActiveSpriteItemFxScript : MonoBehaviour {

	private UISprite spr;
	private TweenScale tweenScale;
	private TweenAlpha tweenAlpha;

	private readonly string hpSprName = "item_health";
	private readonly string energySprName = "item_energy";
	private readonly string scoreSprName = "item_x2";
	private readonly string skillSprName = "item_wappon";

	/// <summary>
	/// The three components are fetched on the first call and cached. An item type with none of the
	/// four cases keeps whatever sprite name the object last showed.
	/// </summary>
	public void Active(Vector2 pos, ItemType itemType) {
		if(spr == null) {
			spr = GetComponent<UISprite>();
		}
		if(tweenScale == null) {
			tweenScale = GetComponent<TweenScale>();
		}
		if(tweenAlpha == null) {
			tweenAlpha = GetComponent<TweenAlpha>();
		}

		transform.position = pos;

		if(itemType == ItemType.ENERGY) {
			spr.spriteName = energySprName;
		} else if(itemType == ItemType.HP) {
			spr.spriteName = hpSprName;
		} else if(itemType == ItemType.SCORE) {
			spr.spriteName = scoreSprName;
		} else if(itemType == ItemType.SKILL) {
			spr.spriteName = skillSprName;
		}

        spr.alpha = 1;
		// Scale starts at zero so the restarted TweenScale grows the sprite from nothing, using
		// the duration and target set on the object's own tween components.
		spr.transform.localScale = Vector2.zero;

		TweenScale.Begin(gameObject, tweenScale.duration, tweenScale.to);
		TweenAlpha.Begin(gameObject, tweenAlpha.duration, tweenAlpha.to);
	}

}
