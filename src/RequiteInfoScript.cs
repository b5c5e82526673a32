/*
 * One offer slot in the list. It shows the offer's texture and enables its button while available.
 * During a cooldown it counts down once a second in Update, and at zero it asks RequiteController
 * to turn the notification back on.
 */
using UnityEngine;
using NorriLix;
using System;

public class RequiteInfoScript : MonoBehaviour
{
		public RequiteData requite;
		public UITexture requiteTexture;
		public UIButton bt;
		public Texture2D defaultTexture;
		public UILabel cntTimeLB;
		public UISprite cntTimeSpr;
		public TimeSpan span;
		public bool isNeedCntTime;

		private float cntTime;
		TimeSpan oneSecond = new TimeSpan(0,0,1);

		public void ActiveAndSetRequite(RequiteData _requite)
		{
				requite = _requite;
				bt.isEnabled = true;

				requiteTexture.mainTexture = _requite.texture;
		}

		public void InActive()
		{
				requiteTexture.mainTexture = defaultTexture;
				bt.isEnabled = false;
		}
	
		/// <summary>
		/// Disables the button and shows the remaining time; Update then counts it down.
		/// </summary>
		public void StartCountTime(TimeSpan _span)
		{
				bt.isEnabled = false;
				span = _span;
				cntTimeLB.text = span.ToString();
				cntTimeSpr.gameObject.SetActive(true);
				isNeedCntTime = true;
		}

		public void StopCountTime()
		{
				isNeedCntTime = false;
				bt.isEnabled = true;
				cntTimeLB.text = string.Empty;
				cntTimeSpr.gameObject.SetActive(false);
		}

		void Update ()
		{
				if(isNeedCntTime)
				{
						// Adds real frame time and keeps the fraction. Each whole second takes one
						// second off span, so a 1.3 s frame drops one second and carries 0.3.
						cntTime += RealTime.deltaTime;

						if(cntTime >= 1)
						{
								span = span - oneSecond;
								cntTime -= 1;
								cntTimeLB.text = span.ToString();

								if(span <= TimeSpan.Zero)
								{
										RequiteController.Instance.ResetRequiteNoti();
										StopCountTime();
								}
						}
				}
		}
		
		/// <summary>
		/// Records the click through CloudControl before opening the detail view with this slot as
		/// its target.
		/// </summary>
		public void ClickRequite()
		{
				CloudControl.Instance.SaveCount(requite.id);
				RequiteController.Instance.OpenDetailPanel(requite,this);
		}
}
