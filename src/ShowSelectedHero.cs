/*
 * Lobby showcase that cycles through the player's selected heroes using two alternating objects.
 * Update runs moveStep as a small state machine. Step 0 waits timeToChange seconds. Step 1 loads
 * the next hero into the idle object and tweens it from the start position to beforeBase. Step 2
 * tweens it to base while the shown hero leaves to the end position. Step 3 swaps roles and
 * updates the name label. SelectedHeroList must be non-empty, and each name must parse as a
 * PlayerType.
 */
using UnityEngine;
using NorriLix;
using System.Collections.Generic;

public class ShowSelectedHero : MonoBehaviour
{
		private static ShowSelectedHero instance;
		public static ShowSelectedHero Instance
		{
				get { return instance; }
		}

		public GameObject startPosObj;
		public GameObject beforeBasePosObj;
		public GameObject basePosObj;
		public GameObject endPosObj;

		public UILabel heroNameLB;
		public UIButton nextHeroBT;
		public UIButton prevHeroBT;
		private TweenPosition tweenPosHero1;
		private TweenPosition tweenPosHero2;

		public GameObject hero1;
		public LobbyShowHeroScript hero1Co;
		public UISprite hero1Spr;
		public GameObject hero2;
		public LobbyShowHeroScript hero2Co;
		public UISprite hero2Spr;

		private GameObject currentHero;
		private Dictionary<GameObject,UISprite> objToSprDic = new Dictionary<GameObject, UISprite>();
		
		PlayerProfile player;
		HeroConfig heroConfig;
		public int timeToChange = 15;
		int moveStep;
		float cntTime;

		int index = 0;
		bool isMovingForwardHero;
		bool isMovingBackwardHero;

		// Use this for initialization
		void Awake ()
		{
				instance = this;
		}

		// Use this for initialization
		void Start ()
		{
				hero1Spr.spriteName = "";
				hero2Spr.spriteName = "";
				player = Local.GetProfile(typeof(PlayerProfile)) as PlayerProfile;
				heroConfig = Local.GetConfig(typeof(HeroConfig)) as HeroConfig;
				objToSprDic.Add(hero1,hero1Spr);
				objToSprDic.Add(hero2,hero2Spr);
				UpdateHero();
		}	

		public void UpdateHero()
		{
			// && binds tighter than ||, so index 1 is read only when index 0 already matches and
			// the list has more than one hero. If the shown sprites already match the selection,
			// the showcase is left untouched.
			if( hero1Spr.spriteName == player.SelectedHeroList[0] && player.SelectedHeroList.Count == 1 ||
				hero1Spr.spriteName == player.SelectedHeroList[0] && hero2Spr.spriteName == player.SelectedHeroList[1])
			{
					return;
			}

			 index = 0;
			currentHero = hero1;
			hero1Spr.spriteName = player.SelectedHeroList[index];
			hero1Co.ActiveHero((PlayerType)System.Enum.Parse(typeof(PlayerType), player.SelectedHeroList[0]));
			heroNameLB.text = hero1Spr.spriteName;

			// Running tweens are stopped so they cannot move the heroes away from the positions
			// snapped below.
			if(tweenPosHero1 != null)
			{
					tweenPosHero1.duration = 0;
					tweenPosHero1.enabled = false;
			}

			if(tweenPosHero2 != null)
			{
					tweenPosHero2.duration = 0;
					tweenPosHero2.enabled = false;
			}

			hero1.transform.position = basePosObj.transform.position;
			hero2.transform.position = startPosObj.transform.position;

				// A single hero disables both buttons and stops the cycle; two or more start it
				// from step 0 with the timer at zero.
				if(player.SelectedHeroList.Count > 1)
				{
						nextHeroBT.isEnabled = true;
						prevHeroBT.isEnabled = true;
						
						hero2Spr.spriteName = player.SelectedHeroList[index+1];
						hero2Co.ActiveHero((PlayerType)System.Enum.Parse(typeof(PlayerType), player.SelectedHeroList[index+1]));
						moveStep = 0;
						cntTime = 0;
						isMovingForwardHero = true;
				}
				else
				{
						nextHeroBT.isEnabled = false;
						prevHeroBT.isEnabled = false;
						isMovingForwardHero = false;
				}
		}

		void Update()
		{
				if(isMovingForwardHero)
				{
						cntTime += Time.deltaTime;
						
						// NextHero and PrevHero skip the wait by setting cntTime to timeToChange.
						// PrevHero has already moved index, so isMovingBackwardHero skips
						// SetNextIndex once.
						if(moveStep == 0)
						{
								if(cntTime >= timeToChange)
								{
										if(!isMovingBackwardHero)
										{
												SetNextIndex();
										}
										else
										{
												isMovingBackwardHero = false;
										}

										cntTime = 0;
										
										
										
										moveStep++;
								}
						}
						else if(moveStep == 1)
						{
								// Step 1 runs for a single frame. Steps 2 and 3 wait 0.49 s and
								// 0.24 s, matching their 0.5 s and 0.25 s tweens.
								ForwardMoveToBeforeBase();
						}
						else if(moveStep == 2)
						{
								ForwardSwap();
						}
						else if(moveStep == 3)
						{
								ForwardEndStage();
						}
				}
		}

		/// <summary>
		/// Loads the hero at index into the object that is not currentHero and places it at the
		/// start position before tweening.
		/// </summary>
		private void ForwardMoveToBeforeBase()
		{
				Debug.Log("NextName: " + player.SelectedHeroList[index]);
				if(currentHero == hero1)
				{
						hero2Co.ActiveHero((PlayerType)System.Enum.Parse(typeof(PlayerType), player.SelectedHeroList[index]));
						hero2Spr.spriteName = player.SelectedHeroList[index];
						hero2.transform.position = startPosObj.transform.position;
						tweenPosHero2 = TweenPosition.Begin(hero2, 0.5f, beforeBasePosObj.transform.position,true);
				}
				else
				{
						hero1Co.ActiveHero((PlayerType)System.Enum.Parse(typeof(PlayerType), player.SelectedHeroList[index]));
						hero1Spr.spriteName = player.SelectedHeroList[index];
						hero1.transform.position = startPosObj.transform.position;
						tweenPosHero1 = TweenPosition.Begin(hero1, 0.5f, beforeBasePosObj.transform.position,true);
				}
				
				cntTime = 0;
				moveStep++;
		}

		private void ForwardSwap()
		{
				if(cntTime >= 0.49f)
				{
						if(currentHero == hero1)
						{
								tweenPosHero2 = TweenPosition.Begin(hero2, 0.25f, basePosObj.transform.position,true);
								tweenPosHero1 = TweenPosition.Begin(hero1, 0.25f, endPosObj.transform.position,true);
						}
						else
						{
								tweenPosHero1 = TweenPosition.Begin(hero1, 0.25f, basePosObj.transform.position,true);
								tweenPosHero2 = TweenPosition.Begin(hero2, 0.25f, endPosObj.transform.position,true);
						}

						cntTime = 0;
						moveStep++;
				}
		}

		private void ForwardEndStage()
		{
				if(cntTime >= 0.24f)
				{
						if(currentHero == hero1)
						{
								currentHero = hero2;
								heroNameLB.text = hero2Spr.spriteName;
						}
						else
						{
								currentHero = hero1;
								heroNameLB.text = hero1Spr.spriteName;
						}

						cntTime = 0;
						moveStep = 0;
				}
		}

		/// <summary>
		/// Works only while idle at step 0; during a transition the press is ignored.
		/// </summary>
		public void NextHero()
		{
			  if(moveStep == 0)
				{
						cntTime = timeToChange;
				}
		}

		/// <summary>
		/// Wraps to the first hero, so with three heroes index 2 becomes 0.
		/// </summary>
		private void SetNextIndex ()
		{
				index++;
				if (index >= player.SelectedHeroList.Count)
				{
						index = 0;
				}
		}

		public void PrevHero()
		{
				// Like NextHero, this works only while idle. Wraps from the first hero to the last.
				// With three heroes, index 0 becomes 2.
				if(moveStep == 0)
				{
						index--;
						if (index < 0)
						{
								index = player.SelectedHeroList.Count-1;
						}

						isMovingBackwardHero = true;
						cntTime = timeToChange;
				}
		}
}
