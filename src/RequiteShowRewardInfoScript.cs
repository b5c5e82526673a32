/*
 * One row on the result screen, showing a reward sprite and "x" plus the amount, fading in. Rows
 * are reused, so each SetReward call resets the fade.
 */
using UnityEngine;

public class RequiteShowRewardInfoScript : MonoBehaviour
{
		public UIPanel panel;
		public UISprite spr;
		public UILabel lb;

		public void SetReward(string _sprName, int amount, float _time)
		{
				// Alpha starts at 0, and TweenAlpha brings it to 1 over _time seconds.
				panel.alpha = 0;
				spr.spriteName = _sprName;

				spr.MakePixelPerfect();

				if(spr.spriteName.Contains("money") || spr.spriteName.Contains("jewel"))
				{
						spr.transform.localScale = Vector3.one * 0.5f;
				}

				lb.text = "x" + amount;
				gameObject.SetActive(true);

				TweenAlpha.Begin(gameObject,_time,1);
		}

		// Use this for initialization
		void Start ()
		{
	
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}
}
