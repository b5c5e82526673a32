/*
 * Displays a dropped bullet of one color, choosing the main sprite and two effect sprites by the
 * color's enum name plus "_effect1" or "_effect2", and hides it by moving it far up.
 */
using UnityEngine;

public class ItemBulletScript : MonoBehaviour
{
	public UISprite fx1Spr;
	public UISprite fx2Spr;
	public UISprite spr;
	public EnemyColor currentColor;

	public ItemBulletScript()
	{
	}

	public void Active (EnemyColor _color)
	{
		spr.spriteName = _color.ToString();
		currentColor = _color;
		fx1Spr.spriteName = _color.ToString() + "_effect1";
		fx2Spr.spriteName = _color.ToString() + "_effect2";
		// Both the parent and this transform return to the origin, so the sprite sits at the
		// drop's position.
		transform.parent.localPosition = Vector3.zero;
		transform.localPosition = Vector3.zero;
	}

	public void Hide ()
	{
		transform.localPosition = Vector3.up * 100000f;
	}
}
