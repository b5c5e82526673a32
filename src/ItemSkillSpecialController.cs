/*
 * Runs the borrowed special skills: RandomSkill picks one of the five character types other than
 * the current player, shows it through the top UI and starts that type's skill. Four skills are
 * timed, each with its own flag and elapsed-time counter that Update advances and that its Stop
 * method clears. The Noon skill instead runs once as a coroutine. The timed skills can overlap,
 * and StopItemSpecialSkill ends all four together; the instance stored in Awake is what other code
 * reaches through Instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ItemSkillSpecialController : MonoBehaviour
{
    private static ItemSkillSpecialController instance;
	/// <summary>
	/// Shown for the pajoy skill and hidden when it stops; it must be assigned, since both methods
	/// call SetActive on it.
	/// </summary>
	public GameObject shield;
	private float shieldCntTime = 0f;
	public bool isShieldStart;

	private float nakCntTime = 0f;
	public bool isNakStart = false;

	private float hrkCntTime = 0f;
	public bool isHRKStart = false;

	private float bearCntTime = 0f;
	public bool isBearStart = false;

    public static ItemSkillSpecialController Instance
    {
        get
        {
            return instance;
        }
    }

	void Awake()
    {
        instance = this;
    }
	/// <summary>
	/// Each active skill adds the frame's delta time to its counter and stops on the first frame
	/// the counter reaches its limit: 15 seconds for shield, nak and heartrocker, 4 seconds for
	/// bear. At 60 frames per second the bear skill ends after about 240 frames.
	/// </summary>
	void Update()
	{
		if (isShieldStart) 
		{
			shieldCntTime += Time.deltaTime;
			if (shieldCntTime >= 15f) 
			{
				StopPajoySkill ();
			}
		}

		if (isNakStart) 
		{
			nakCntTime += Time.deltaTime;
			if (nakCntTime >= 15f) 
			{
				StopNakSkill ();
			}
		}

		if (isHRKStart) 
		{
			hrkCntTime += Time.deltaTime;
			if (hrkCntTime >= 15f) 
			{
				StopHRKSkill ();
			}
		}

		if (isBearStart) 
		{
			bearCntTime += Time.deltaTime;
			if (bearCntTime >= 4f) 
			{
				StopBearSkill ();
			}
		}
	}

	public void RandomSkill()
	{
		// Only types different from the current player are added, so the list holds four entries
		// when the player is one of these five, or five otherwise; a nak player gets heartrocker,
		// noon, pajoy and bear.
		List<PlayerType> lsAvailableChar = new List<PlayerType> ();
		if (PlayerController.Instance.currentPlayer != PlayerType.heartrocker) 
		{
			lsAvailableChar.Add (PlayerType.heartrocker);
		}
		if (PlayerController.Instance.currentPlayer != PlayerType.nak) 
		{
			lsAvailableChar.Add (PlayerType.nak);
		}
		if (PlayerController.Instance.currentPlayer != PlayerType.noon) 
		{
			lsAvailableChar.Add (PlayerType.noon);
		}
		if (PlayerController.Instance.currentPlayer != PlayerType.pajoy) 
		{
			lsAvailableChar.Add (PlayerType.pajoy);
		}
		if (PlayerController.Instance.currentPlayer != PlayerType.bear) 
		{
			lsAvailableChar.Add (PlayerType.bear);
		}

		// The int overload of Random.Range excludes its upper bound, so with four entries the
		// index is 0 to 3, each equally likely.
		int selectIndex = UnityEngine.Random.Range (0, lsAvailableChar.Count);
		TopUIGameplayController.Instance.ShowHireChar (lsAvailableChar[selectIndex].ToString());
		if (lsAvailableChar[selectIndex] == PlayerType.bear) 
		{
			UseBearSkill ();
		}
		else if (lsAvailableChar[selectIndex] == PlayerType.heartrocker) 
		{
			UseHRKSkill ();
		}
		else if (lsAvailableChar[selectIndex] == PlayerType.nak) 
		{
			UseNakSkill ();
		}
		else if (lsAvailableChar[selectIndex] == PlayerType.noon) 
		{
			UseNoonSkill ();
		}
		else if (lsAvailableChar[selectIndex] == PlayerType.pajoy) 
		{
			UsePajoySkill ();
		}
	}

	/// <summary>
	/// The burning stream runs for any boss; only the three robot bosses are set on fire.
	/// </summary>
	private void UseHRKSkill()
	{
		// Resetting the counter means a second pick of this skill while it runs restarts the full
		// 15 seconds rather than adding to it; the other timed skills follow the same rule.
		hrkCntTime = 0;
		isHRKStart = true;
		FireController.Instance.StartHRKSpecial ();
		if (GamePlayController.Instance.bossType == BossType.ROBOTCHICK) 
		{
			BChickController.Instance.StartBurn ();
		}
		else if (GamePlayController.Instance.bossType == BossType.ROBOTCOW) 
		{
			BCowController.Instance.StartBurn ();
		}
		else if (GamePlayController.Instance.bossType == BossType.ROBOTSHEEP) 
		{
			BSheepController.Instance.StartBurn ();
		}
	}
	/// <summary>
	/// StopItemSpecialSkill calls this even when the skill is not running, and it still calls
	/// FireController's stop in that case.
	/// </summary>
	private void StopHRKSkill()
	{
		isHRKStart = false;
		hrkCntTime = 0;
		FireController.Instance.StopHRKSpecial ();
	}

	private void UseNakSkill()
	{
		nakCntTime = 0;
		isNakStart = true;
		FireController.Instance.StartNakSpecial ();
	}
	private void StopNakSkill()
	{
		isNakStart = false;
		nakCntTime = 0;
		FireController.Instance.StopNakSpecial ();
	}

	private void UseBearSkill()
	{
		isBearStart = true;
		bearCntTime = 0;
		FireController.Instance.StartBearSpecial ();
	}
	private void StopBearSkill()
	{
		isBearStart = false;
		bearCntTime = 0;
		FireController.Instance.StopBearSpecial ();
	}

	private void UsePajoySkill()
	{
		shieldCntTime = 0;
		isShieldStart = true;
		shield.SetActive (true);
	}
	private void StopPajoySkill()
	{
		isShieldStart = false;
		shieldCntTime = 0;
		shield.SetActive (false);
	}

	private void UseNoonSkill()
	{
		Debug.Log ("UseNoonSkill");
		// The coroutine belongs to this component, so Unity stops it if this object is disabled or
		// destroyed.
		StartCoroutine (NoonSkill ());
	}
	/// <summary>
	/// Kills up to five on-screen minions, 0.2 seconds apart, then deals a tenth of the boss's max
	/// HP and adds 50 score. The boss is hit even with no minions.
	/// </summary>
	private IEnumerator NoonSkill()
	{
		Debug.Log ("NoonSkill");
		int cnt = 0;
		if (GamePlayController.Instance.bossType == BossType.ROBOTCHICK) 
		{
			if (SpawnController.Instance.ActiveMiniChickList.Count > 0)
			{
				// Count is re-read on each pass; only minions whose CheckOnScreen returns true are
				// killed and counted, and off-screen ones are skipped without a pause.
				for (int i = 0; i < SpawnController.Instance.ActiveMiniChickList.Count; i++)
				{
					if (SpawnController.Instance.ActiveMiniChickList [i].CheckOnScreen ()) 
					{
						cnt += 1;
						SoundController.Instance.PlaySFX (PlayerController.Instance.currentPlayer, CharacterSoundType.skill);
						SpawnController.Instance.ActiveMiniChickList [i].OneTurnKill ();
						ParticleController.Instance.ShowParticle (ParticleType.NoonSkill, SpawnController.Instance.ActiveMiniChickList [i].gameObject);
						// The pause comes before the count check, so after the fifth kill the loop
						// still waits 0.2 seconds before breaking.
						yield return new WaitForSeconds (0.2f);
					}

					if (cnt >= 5) 
					{
						break;
					}
				}
			}
			// Boss damage and the 50 points come after the minion loop, so with five kills they
			// land about one second after the skill starts.
			BChickController.Instance.SpecialDamage (NoonDmgBoss (BChickController.Instance.maxHp));
			ScoreController.Instance.AddScore (50, BChickController.Instance.transform.position);
			ParticleController.Instance.ShowParticle (ParticleType.RightBullet, gameObject);
		}
		else if (GamePlayController.Instance.bossType == BossType.ROBOTCOW) 
		{
			if (SpawnController.Instance.ActiveMiniCowList.Count > 0)
			{
				for (int i = 0; i < SpawnController.Instance.ActiveMiniCowList.Count; i++)
				{
					if (SpawnController.Instance.ActiveMiniCowList [i].CheckOnScreen ()) 
					{
						cnt += 1;
						SoundController.Instance.PlaySFX (PlayerController.Instance.currentPlayer, CharacterSoundType.skill);
						SpawnController.Instance.ActiveMiniCowList [i].OneTurnKill ();
						ParticleController.Instance.ShowParticle (ParticleType.NoonSkill, SpawnController.Instance.ActiveMiniCowList [i].gameObject);
						yield return new WaitForSeconds (0.2f);
					}

					if (cnt >= 5) 
					{
						break;
					}
				}
			}
			BCowController.Instance.SpecialDamage (NoonDmgBoss (BCowController.Instance.maxHp));
			ScoreController.Instance.AddScore (50, BCowController.Instance.transform.position);
			ParticleController.Instance.ShowParticle (ParticleType.RightBullet, gameObject);
		}
		else if (GamePlayController.Instance.bossType == BossType.ROBOTSHEEP) 
		{
			if (SpawnController.Instance.ActiveMiniSheepList.Count > 0)
			{
				for (int i = 0; i < SpawnController.Instance.ActiveMiniSheepList.Count; i++)
				{
					if (SpawnController.Instance.ActiveMiniSheepList [i].CheckOnScreen ()) 
					{
						cnt += 1;
						SoundController.Instance.PlaySFX (PlayerController.Instance.currentPlayer, CharacterSoundType.skill);
						SpawnController.Instance.ActiveMiniSheepList [i].OneTurnKill ();
						ParticleController.Instance.ShowParticle (ParticleType.NoonSkill, SpawnController.Instance.ActiveMiniSheepList [i].gameObject);
						yield return new WaitForSeconds (0.2f);
					}

					if (cnt >= 5) 
					{
						break;
					}
				}
			}
			BSheepController.Instance.SpecialDamage (NoonDmgBoss (BSheepController.Instance.maxHp));
			ScoreController.Instance.AddScore (50, BSheepController.Instance.transform.position);
			ParticleController.Instance.ShowParticle (ParticleType.RightBullet, gameObject);
		}
		// If the boss type is none of the three robots, only this wait runs.
		yield return new WaitForSeconds(0.1f);
	}

	private int NoonDmgBoss(int _maxHp)
	{
		// Integer math truncates: a max HP of 250 gives 2500 / 100 = 25, while 5 gives 50 / 100 =
		// 0, which is raised to 1 so the hit always does damage.
		int lastDmg = _maxHp * 10 / 100;
		if (lastDmg <= 0) 
		{
			lastDmg = 1;
		}
		return lastDmg;
	}

	/// <summary>
	/// Ends the four timed skills at once; a running Noon coroutine is left to finish.
	/// </summary>
	public void StopItemSpecialSkill()
	{
		StopBearSkill ();
		StopHRKSkill ();
		StopNakSkill ();
		StopPajoySkill ();
	}
}
