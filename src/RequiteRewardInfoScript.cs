/*
 * One board in the reward roulette. It shows either a reward sprite or, for the center board, the
 * current offer's icon. SetActive and SetNormal only switch the background sprite between
 * highlight and normal.
 */
using UnityEngine;
using NorriLix;

public class RequiteRewardInfoScript : MonoBehaviour
{
		public string normalBoardSprName;
		public string highligthBoardSprName;
		public UISprite bgSpr;
		public UISprite rewardSpr;
		public UITexture rewardTexture;
		public RewardData reward;

		public void SetReward(RewardData _reward)
		{
				reward = _reward;
				rewardSpr.spriteName = reward.reward;
				rewardSpr.MakePixelPerfect();
				rewardTexture.mainTexture = null;
				if(reward.reward.Contains("jewel"))
				{
						// Jewel rewards get a random amount from 1 to 4, because Random.Range with
						// integers excludes the upper bound.
						reward.Amount = UnityEngine.Random.Range(1,5);
				}

				if(reward.reward.Contains("money") || reward.reward.Contains("jewel"))
				{
						rewardSpr.transform.localScale = Vector3.one * 0.5f;
				}
				else
				{
						rewardSpr.transform.localScale = Vector3.one * 0.5f;
				}
		}

		public void SetReward()
		{
				reward = null;
				rewardSpr.spriteName = string.Empty;
				// Reads RequiteController.CurrentData, so OpenDetailPanel must have run first.
				rewardTexture.mainTexture = RequiteController.Instance.CurrentData.iconTexture;
		}

		public void SetNormal()
		{
				bgSpr.spriteName = normalBoardSprName;
		}

		public void SetActive()
		{
				bgSpr.spriteName = highligthBoardSprName;
		}
}
