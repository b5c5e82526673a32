/*
 * Runs the reward offer screen, where offers come from CloudControl.Instance.requiteList and are
 * shown a page at a time in a fixed set of RequiteInfoScript slots. Each offer has a four-hour
 * cooldown, worked out from a time saved in the player profile. Clicking a slot opens the detail
 * view (OpenDetailPanel), and OpenURL can grant three jewels there. OpenRewardPanel fills the
 * reward boards with distinct rewards, AnimateReward runs a highlight roulette, and ShowReward
 * then grants the result. Granting starts the slot's cooldown and saves the profile. currentData
 * and currentRequiteInfo are set by OpenDetailPanel and must be set before the reward flow runs.
 */
using UnityEngine;
using System.Collections;
using NorriLix;
using System;
using System.Collections.Generic;

/// <summary>
/// Singleton set in Awake, so other scripts can reach it through Instance from their Start onward.
/// </summary>
public class RequiteController : MonoBehaviour
{
		public static RequiteController Instance
		{
				get { return instance; }
		}
		private static RequiteController instance;

		public List<RequiteInfoScript> requiteInfoList = new List<RequiteInfoScript>();
		
		private PlayerProfile player;
		/// <summary>
		/// Lookup by id over player.InventoryMatList, filled in Start; SaveReward adds each new
		/// material to both this dictionary and the profile list, so they stay in step.
		/// </summary>
		private Dictionary<string,InventoryItemData> idToInventoryMatDic = new Dictionary<string, InventoryItemData>();
		
		public RequiteData CurrentData
		{
				get { return currentData; }
		}

		public int maxPerPage = 8;
		public int currentPage = 1;


		public GameObject showRewardPF;
		public UISprite requiteNotiSpr;
		public GameObject requiteStorePanelObj;
		public UIButton nextBT;
		public UIButton prevBT;
		public GameObject requiteDetailPanelObj;
		public GameObject requiteRewardPanelObj;
		public GameObject requiteShowRewardPanelObj;
		public UIButton welcomeBT;
		public UITexture bannerTexture;
		public UIButton detailStartBT;
		private RequiteInfoScript currentRequiteInfo;
		private RequiteData currentData;
		private RewardConfig rewardCF;
		public List<RequiteRewardInfoScript> requiteRewardInfoList = new List<RequiteRewardInfoScript>();
		/// <summary>
		/// Rewards already placed on boards in the current draw; RandomReward and RandomLastReward
		/// check it so no reward appears twice, and OpenRewardPanel clears it first.
		/// </summary>
		private List<RewardData> activedReward = new List<RewardData>();

		private RequiteRewardInfoScript currentReward;
		private RewardData jewelReward;
		
		private List<RequiteShowRewardInfoScript> showRewardList = new List<RequiteShowRewardInfoScript>();
		public UIGrid requiteShowRewardGrid;
		public UITexture requiteShowRewardIconTexture;

		/// <summary>
		/// Cleared by OpenRequitePanel and OpenDetailPanel and set by OpenURL, so the URL jewel
		/// bonus is paid at most once per opening.
		/// </summary>
		private bool isAlreadyGetJewel;

		private TimeSpan fourHour = new TimeSpan(4,0,0);

		// Use this for initialization
		void Awake () 
		{
				instance = this;
		}
		
		void Start()
		{
				requiteNotiSpr.gameObject.SetActive(false);

				player = Local.GetProfile(typeof(PlayerProfile)) as PlayerProfile;
				rewardCF = Local.GetConfig(typeof(RewardConfig)) as RewardConfig;

				// Picks the first config reward whose name contains "jewel"; if none matches,
				// jewelReward stays null.
				foreach(RewardData data in rewardCF.RewardDataList)
				{
						if(data.reward.Contains ("jewel"))
						{
								jewelReward = data;
								break;
						}
				}

				foreach(InventoryItemData data in player.InventoryMatList)
				{
						// Dictionary.Add throws if two inventory entries share an Id.
						idToInventoryMatDic.Add ( data.Id, data);
				}
	
				SetupRequite();
		}
		
		// Update is called once per frame
		void Update () 
		{
		
		}

		private void SetupRequite()
		{
				// With an empty cloud list nothing is changed, including the notification sprite.
				if(CloudControl.Instance.requiteList.Count > 0)
				{
						// Page offset is (currentPage-1)*(maxPerPage-1); with maxPerPage 8, page 2
						// starts at index 7. The loop runs maxPerPage times, so requiteInfoList
						// needs at least that many slots.
						int cnt = ((currentPage-1)*(maxPerPage-1));
						for(int i = 0;i <= maxPerPage-1;i++)
						{
								if( CloudControl.Instance.requiteList.Count > i + cnt)
								{
										RequiteData data = CloudControl.Instance.requiteList[i + cnt];
										requiteInfoList[i].ActiveAndSetRequite( data );
										
										RequiteTime time = player.GetRequiteTimeByID(data.id);
										// No saved time means the offer was never claimed, so the
										// slot is available with no countdown.
										if(time == null)
										{
												requiteInfoList[i].StopCountTime();
												continue;
										}
				
										// The saved value is a DateTime in binary form; both it
										// and the cloud clock are taken to local time before
										// subtracting.
										DateTime timeDate = DateTime.FromBinary(time.time);
										timeDate = timeDate.ToLocalTime();
										
										Debug.Log("DateTime: " + timeDate.ToString());
										
										Debug.Log(data.id + " Time: " + (CloudControl.Instance.DateTime.ToLocalTime() - timeDate));
										
										// Elapsed over four hours frees the slot; otherwise the
										// countdown shows the rest, e.g. 1h30 elapsed gives 2h30
										// remaining.
										if( (CloudControl.Instance.DateTime.ToLocalTime() - timeDate) > fourHour )
										{
												requiteInfoList[i].StopCountTime();
										}
										else
										{
												requiteInfoList[i].StartCountTime( fourHour - (CloudControl.Instance.DateTime.ToLocalTime() - timeDate));
										}

								}
								else
								{
										requiteInfoList[i].InActive();
								}
						}

						UpdateRequiteNoti();
				}
		}

		/// <summary>
		/// Called by a slot when its countdown reaches zero.
		/// </summary>
		public void ResetRequiteNoti()
		{
				requiteNotiSpr.gameObject.SetActive(true);
		}

		private void UpdateRequiteNoti()
		{
				foreach(RequiteInfoScript script in requiteInfoList)
				{
						// The notification shows when any slot whose position is within the cloud
						// list is not counting down; the first such slot ends the search.
						if(CloudControl.Instance.requiteList.Count > requiteInfoList.IndexOf(script) && !script.isNeedCntTime)
						{
								requiteNotiSpr.gameObject.SetActive(true);
								return;
						}
				}

				requiteNotiSpr.gameObject.SetActive(false);
		}

		//##### Open/Close Requite Panel #####
		public void OpenRequitePanel()
		{
				isAlreadyGetJewel = false;
				requiteStorePanelObj.SetActive(true);
				requiteDetailPanelObj.SetActive(false);
				requiteRewardPanelObj.SetActive(false);
				requiteShowRewardPanelObj.SetActive(false);

				SetupRequite();
		}

		public void CloseRequitePanel()
		{
				requiteStorePanelObj.SetActive(false);
				requiteDetailPanelObj.SetActive(false);
				requiteRewardPanelObj.SetActive(false);
				requiteShowRewardPanelObj.SetActive(false);
				
				UpdateRequiteNoti();
		}
		//##### End Open/Close Requite Panel #####

		//##### Open/Close Requite Detail #####
		public void OpenDetailPanel(RequiteData _data, RequiteInfoScript _info)
		{
				isAlreadyGetJewel = false;
				requiteDetailPanelObj.SetActive(true);
				requiteStorePanelObj.SetActive(false);
				requiteRewardPanelObj.SetActive(false);
				
				currentData = _data;

				bannerTexture.mainTexture = _data.bannerTexture;
				if(string.IsNullOrEmpty(currentData.url))
				{
						welcomeBT.gameObject.SetActive(false);
				}
				else
				{
						welcomeBT.gameObject.SetActive(true);
				}

				currentRequiteInfo = _info;
		}

		/// <summary>
		/// Pays three jewels only on the first call after the panel or detail view was opened; the
		/// URL opens on every call.
		/// </summary>
		public void OpenURL()
		{
				if(!isAlreadyGetJewel)
				{
						TopUIController.Instance.AddJewel(3);
				}

				isAlreadyGetJewel = true;
				Application.OpenURL(currentData.url);
		}
		//##### END Open/Close Requite Detail #####

		//##### Open/Close Requite Reward Panel #####
		public void OpenRewardPanel()
		{
				requiteDetailPanelObj.SetActive(false);
				requiteRewardPanelObj.SetActive(true);

				activedReward.Clear();
				// Board layout: the last board tries the jewel reward, the board at index 4 is the
				// center with no reward and the offer icon, and every other board gets a random
				// unused reward.
				for(int i = 0;i < requiteRewardInfoList.Count;i++)
				{
						if( i == (requiteRewardInfoList.Count-1) ) //last contain jewel
						{
								requiteRewardInfoList[i].SetReward(RandomLastReward());
						}
						else if( i != 4 ) //random reward;
						{
								requiteRewardInfoList[i].SetReward(RandomReward());
						}
						else//center
						{
								requiteRewardInfoList[i].SetReward();
						}
				}

				StartCoroutine(AnimateReward());
		}

		private RewardData RandomLastReward()
		{
				// If the jewel reward was already drawn for an earlier board, a plain random
				// reward is used instead.
				if(activedReward.Contains(jewelReward))
				{
						return RandomReward();
				}

				activedReward.Add(jewelReward);
				return jewelReward;
		}

		private RewardData RandomReward()
		{
				int index = UnityEngine.Random.Range(0,rewardCF.RewardDataList.Count);
				// Draws again until an unused entry comes up, so this ends only if RewardDataList
				// holds an entry not yet in activedReward.
				while(activedReward.Contains(rewardCF.RewardDataList[index]))
				{
						index = UnityEngine.Random.Range(0,rewardCF.RewardDataList.Count);
				}
				
				
				activedReward.Add(rewardCF.RewardDataList[index]);
				return rewardCF.RewardDataList[index];
		}

		private IEnumerator AnimateReward()
		{
				float _time = 0.05f;
				// Flashes a random board 31 times, each flash lasting 2*_time. At i == 25 the
				// integer division i / 10 gives 2, so _time grows by 0.2 to 0.25 s and the last
				// five flashes slow down.
				for(int i = 0;i <31;i++)
				{
						int ran = UnityEngine.Random.Range(0,requiteRewardInfoList.Count);

						SoundController.Instance.PlayUISFX(UIType.RequiteRandom);
						requiteRewardInfoList[ran].SetActive();
						yield return new WaitForSeconds(_time);
						requiteRewardInfoList[ran].SetNormal();
						yield return new WaitForSeconds(_time);

						if(i == 25)
						{
								_time += 0.1f * (i / 10);
						}
				}

				_time = 0.05f;
				// The winner is drawn separately from the last flash and blinks five times at 0.05
				// s, ending highlighted. It is held for 2 s, then reset before the result screen.
				int ran2 = UnityEngine.Random.Range(0,requiteRewardInfoList.Count);
				currentReward = requiteRewardInfoList[ran2];
				LobbyParticle.Instance.ShowRewardParticle(requiteRewardInfoList[ran2].gameObject);
				int cnt = 0;
				bool isActive = true;
				SoundController.Instance.PlayUISFX(UIType.RequiteSuccess);
				while(cnt < 5)
				{
						if(isActive)
						{
								requiteRewardInfoList[ran2].SetActive();
						}
						else
						{
								requiteRewardInfoList[ran2].SetNormal();
						}

						isActive = !isActive;
						
						cnt++;
						yield return new WaitForSeconds(_time);
				}
				yield return new WaitForSeconds(2);
				requiteRewardInfoList[ran2].SetNormal();

				StartCoroutine(ShowReward());
		}
		
		IEnumerator ShowReward()
		{
				requiteShowRewardPanelObj.SetActive(true);
				requiteRewardPanelObj.SetActive(false);

				requiteShowRewardIconTexture.mainTexture = currentData.iconTexture;

				float _time = 0.5f;
				yield return null;
				// Landing on the center board, whose reward is null, grants and lists every
				// board's reward; any other board grants only its own.
				if(currentReward.reward == null)
				{

						foreach(RequiteRewardInfoScript _reward in requiteRewardInfoList)
						{
								if(_reward.reward == null)
								{
										continue;
								}
								
								SaveReward(_reward.reward);
						}

						int cnt = 0;
						foreach(RequiteRewardInfoScript _reward in requiteRewardInfoList)
						{
								if(_reward.reward == null)
								{
										continue;
								}

								// Result rows are reused from showRewardList and created from
								// showRewardPF only when too few exist; leftover rows are hidden
								// afterward.
								if(showRewardList.Count > cnt)
								{
									 showRewardList[cnt].SetReward(_reward.reward.reward, _reward.reward.Amount, _time );
								}
								else
								{
										RequiteShowRewardInfoScript _rewardCo = NGUITools.AddChild(requiteShowRewardGrid.gameObject,showRewardPF).GetComponent<RequiteShowRewardInfoScript>();
										showRewardList.Add(_rewardCo);
										_rewardCo.SetReward(_reward.reward.reward, _reward.reward.Amount, _time );
								}

								cnt++;
								requiteShowRewardGrid.repositionNow = true;
								yield return new WaitForSeconds(_time);
						}

						if(cnt < showRewardList.Count)
						{
								for(int i = cnt; i < showRewardList.Count;i++)
								{
										showRewardList[i].gameObject.SetActive(false);
								}
						}
				}
				else
				{
						SaveReward(currentReward.reward);

						if(showRewardList.Count > 0)
						{
								showRewardList[0].SetReward(currentReward.reward.reward,currentReward.reward.Amount, _time);
						}
						else
						{
								RequiteShowRewardInfoScript _rewardCo = NGUITools.AddChild(requiteShowRewardGrid.gameObject,showRewardPF).GetComponent<RequiteShowRewardInfoScript>();
								showRewardList.Add(_rewardCo);
								_rewardCo.SetReward(currentReward.reward.reward,currentReward.reward.Amount, _time);
						}

						yield return new WaitForSeconds(_time);

						if(showRewardList.Count > 1)
						{
								for(int i = 1;i < showRewardList.Count;i++)
								{
										showRewardList[i].gameObject.SetActive(false);
								}
						}

						requiteShowRewardGrid.repositionNow = true;
				}
				
				// After granting, the clicked slot starts a full four-hour countdown and the claim
				// time and profile are saved.
				currentRequiteInfo.StartCountTime(fourHour);
				CloudControl.Instance.SaveTimeToAvailableRequiteNext(currentData.id);
				Cloud.SaveProfile(null);
		}
		//##### END Open/Close Requite Reward Panel #####

		private void SaveReward(RewardData _reward)
		{
				// Routing is by substring of the reward name, checking money before jewel. Money
				// and jewels add Amount. Any other name is an inventory material that gains
				// exactly one, whatever Amount is, capped at 99.
				if(_reward.reward.Contains("money"))
				{
							TopUIController.Instance.AddMoney(_reward.Amount);
				}
				else if(_reward.reward.Contains("jewel"))
				{
							TopUIController.Instance.AddJewel(_reward.Amount);
				}
				else
				{
						if(!idToInventoryMatDic.ContainsKey(_reward.reward))
						{
								InventoryItemData item = new InventoryItemData();
								item.Id = _reward.reward;
								item.Amount = 0;
								idToInventoryMatDic.Add(_reward.reward,item);
								player.InventoryMatList.Add(item);
						}

						idToInventoryMatDic[_reward.reward].Amount++;
						if(idToInventoryMatDic[_reward.reward].Amount > 99)
						{
							idToInventoryMatDic[_reward.reward].Amount = 99;
						}
				}

		}
}
