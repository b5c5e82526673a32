/*
 * Runs the player's single equipped skill. SetupSkill maps the skill's Detail string to a
 * SKILLTYPE and fills the charge gate, UseSkill spends the Cost and starts the effect for that
 * type, and StopSkill ends it and re-evaluates the button. Timed skills raise a flag either in
 * UseSkill or in its animation callback, and Update advances the matching counter and ends the
 * skill at its limit; the shield can also end through CheckSkill. SetupSkill must run before
 * UseSkill, CheckSkill or CheckSkillGate, since they read skillData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NorriLix;


public class SkillController : MonoBehaviour{
	private static SkillController instance;

	public UIButton skillBT;
	public GameObject skillGroup;


	/// <summary>
	/// for Max skill gate 
	/// </summary>
	public int maxSkillGate = 6;
	/// <summary>
	/// Current charge; UseSkill subtracts Cost from it and refuses when the result would be
	/// negative.
	/// </summary>
	public int skillGate = 6;

	//Panjoy
	public bool isCheckPajoyTime = false;
	/// <summary>
	/// Seconds elapsed in the SHIELD skill, ended at maxPajoyTime.
	/// </summary>
	public float pajoyCntTime = 0.0f;
	private float maxPajoyTime = 20.0f;

	//Nak
	private bool isCheckNakTime = false;
	private float nakCntTime = 0.0f;
	/// <summary>
	/// Duration limit in seconds for TRIPPLEBULLET, chosen in UseSkill from the current bullet
	/// colour.
	/// </summary>
	private float maxNakSkillAmount = 0.0f;

	//Hrk
	private bool isCheckHrkTime = false;
	/// <summary>
	/// Seconds elapsed in the BURN skill; Update ends it at a fixed 15.
	/// </summary>
	private float hrkCntTime = 0.0f;

	//Bear
	private bool isCheckBearTime = false;
	/// <summary>
	/// Seconds elapsed in the COLORBULLET skill, compared against currentSkillAmount.
	/// </summary>
	private float bearCntTime = 0.0f;

	private bool isUsingSkill = false;
    /// <summary>
    /// Set only for BURN in SetupSkill and read by GetBossDmg.
    /// </summary>
    private int bossDmgPercent = 0;
	public SkillData skillData;
	/// <summary>
	/// Reset from skillData.Amount on setup and on each use; it counts shield charges in CheckSkill
	/// and seconds for COLORBULLET.
	/// </summary>
	public int currentSkillAmount = 0;
	public SKILLTYPE currentSkillType;

	public static SkillController Instance {
		get{ return instance; }
	}

	public bool IsUsingSkill {
		get {
			return this.isUsingSkill;
		}
	}
	
	/// <summary>
	/// Integer math truncates, with a floor of 1: maxHP 250 at 2% gives 5, while maxHP 40 at 1%
	/// gives 0, raised to 1.
	/// </summary>
	public int GetBossDmg(int _maxHP){
		int dmg = _maxHP * this.bossDmgPercent / 100;

		if (dmg <= 0) {
			dmg = 1;
		}
		
		return dmg;
	}

	private void Awake () {
		instance = this;
	}

    private void Start() {
	}

	/// <summary>
	/// Each timer also requires the matching skill type, so a flag left set for another type never
	/// advances.
	/// </summary>
	private void Update(){
		if (this.isCheckPajoyTime && this.currentSkillType == SKILLTYPE.SHIELD) {
			this.pajoyCntTime += Time.deltaTime;
			if(this.pajoyCntTime >= this.maxPajoyTime){
				StopSkill();
			}
        }
        if (this.isCheckNakTime && this.currentSkillType == SKILLTYPE.TRIPPLEBULLET) {
			this.nakCntTime += Time.deltaTime;
			if(this.nakCntTime >= this.maxNakSkillAmount){
				NakBackToIdle();
			}
		}
		if (this.isCheckHrkTime && this.currentSkillType == SKILLTYPE.BURN) {
			this.hrkCntTime += Time.deltaTime;
			if(this.hrkCntTime >= 15.0f){
				HRKBackToIdle();
			}
		}
		
		if (this.isCheckBearTime && this.currentSkillType == SKILLTYPE.COLORBULLET) {
			this.bearCntTime += Time.deltaTime;
			// The float counter is compared with the integer amount, so Amount 8 ends the skill
			// after 8 seconds.
			if(this.bearCntTime >= this.currentSkillAmount){
				BearBackToIdle();
			}
		}
	}

    /// <summary>
    /// Detail strings outside the five handled ones leave currentSkillType unchanged. BURN picks
    /// the boss damage percent by level: 1 gives 1%, 2 or 3 give 2%, 4 gives 3%, and any other
    /// level gives 4%.
    /// </summary>
    public void SetupSkill(SkillData _skillData, int _skillP){
		this.isUsingSkill = false;
		this.maxSkillGate = _skillP;
		this.skillGate = maxSkillGate;

		this.skillData = _skillData;
		this.currentSkillAmount = (int)this.skillData.Amount;
		TopUIGameplayController.Instance.ChangeSkillBar(this.skillGate, this.maxSkillGate);

		if(this.skillData.Detail == "shield"){
			this.currentSkillType = SKILLTYPE.SHIELD;
		} else if (this.skillData.Detail == "transformation"){
			this.currentSkillType = SKILLTYPE.TRANSFORM;
		} else if (this.skillData.Detail == "burn"){
			this.currentSkillType = SKILLTYPE.BURN;
			if(this.skillData.Level == 1){
				this.bossDmgPercent = 1;
			} else if(this.skillData.Level == 2 || this.skillData.Level == 3){
				this.bossDmgPercent = 2;
			} else if(this.skillData.Level == 4){
				this.bossDmgPercent = 3;
			} else {
				this.bossDmgPercent = 4;
			}
		} else if (this.skillData.Detail == "tripplebullet"){
			this.currentSkillType = SKILLTYPE.TRIPPLEBULLET;
		} else if (this.skillData.Detail == "colorbullet"){
			this.currentSkillType = SKILLTYPE.COLORBULLET;
		}

    }

	/// <summary>
	/// With gate 6 and Cost 4, the first use leaves 2 and a second use returns early because 2 - 4
	/// &lt; 0. The button stays disabled while the skill runs, and StopSkill re-enables it through
	/// CheckSkillGate.
	/// </summary>
	public void UseSkill(){
		Debug.Log("UseSkill");
		//no more skill charge
		if ((this.skillGate - this.skillData.Cost) < 0) {
			return;
		}

		SoundController.Instance.PlaySFX(PlayerController.Instance.currentPlayer, CharacterSoundType.skill);

		this.isUsingSkill = true;
		this.skillGroup.SetActive (true);
		this.skillGate -= this.skillData.Cost;
		TopUIGameplayController.Instance.ChangeSkillBar (this.skillGate, this.maxSkillGate);
		this.currentSkillAmount = (int)this.skillData.Amount;
		DisableSkillBT ();

		if (this.currentSkillType == SKILLTYPE.SHIELD) {
			this.pajoyCntTime = 0.0f;
			this.isCheckPajoyTime = true;
		}else if(this.currentSkillType == SKILLTYPE.TRANSFORM){
			PlayerController.Instance.Immortal();
            GamePlayController.Instance.DisableButtonControl();
            // The player stays immortal with controls off until NoonSkill finishes, and the
            // coroutine starts only when the animation calls back.
            MovementController.Instance.currentAnimation.ChangeNoonSkill(UseNoonSkillCallback);
		}else if(this.currentSkillType == SKILLTYPE.BURN){
			PlayerController.Instance.BackToNormal();
            UseHeartRockerSkillCallback();
		}else if(this.currentSkillType == SKILLTYPE.TRIPPLEBULLET){
			// A red bullet gets the full duration and any other colour gets half: Amount 8 gives 8
			// s or 4 s.
			if(FireController.Instance.currentBulletColor == EnemyColor.red){
				this.maxNakSkillAmount = this.skillData.Amount;
			} else {
				this.maxNakSkillAmount = this.skillData.Amount * 0.5f;
			}
            MovementController.Instance.currentAnimation.ChangeNakSkill(UseNakSkillCallback);
		}else if(this.currentSkillType == SKILLTYPE.COLORBULLET){
			UseBearSkill();
		}

	}

    private void UseNoonSkillCallback()
    {
        Debug.Log("UseNoonSkillCallback");
        StartCoroutine(NoonSkill());
    }



    /// <summary>
    /// Walks the active minion list for the current boss type, killing only on-screen minions with
    /// a 0.2 s pause after each, and stops after skillData.Amount kills. The boss is then damaged
    /// and 50 points are added whether or not anything was killed, and the 50 is doubled during
    /// double score because it goes through AddScore.
    /// </summary>
    private IEnumerator NoonSkill()
    {
        Debug.Log("NoonSkill");
        int cnt = 0;
        if (GamePlayController.Instance.bossType == BossType.ROBOTCHICK)
        {
            if (SpawnController.Instance.ActiveMiniChickList.Count > 0)
            {
                for (int i = 0; i < SpawnController.Instance.ActiveMiniChickList.Count; i++)
                {
                    if (SpawnController.Instance.ActiveMiniChickList[i].CheckOnScreen()) {
                        cnt++;
                        SoundController.Instance.PlaySFX(PlayerController.Instance.currentPlayer, CharacterSoundType.skill);

                        SpawnController.Instance.ActiveMiniChickList[i].OneTurnKill();
                        ParticleController.Instance.ShowParticle(ParticleType.NoonSkill, SpawnController.Instance.ActiveMiniChickList[i].gameObject);
                        yield return new WaitForSeconds(0.2f);
                    }
                    if(cnt >= this.skillData.Amount){
                        break;
                    }
                }
            }
            BChickController.Instance.SpecialDamage(this.NoonDmgBoss(BChickController.Instance.maxHp));
            ScoreController.Instance.AddScore(50, BChickController.Instance.transform.position);
            ParticleController.Instance.ShowParticle(ParticleType.RightBullet, BChickController.Instance.gameObject);
        }else if(GamePlayController.Instance.bossType == BossType.ROBOTCOW){
            if (SpawnController.Instance.ActiveMiniCowList.Count > 0)
            {
                for (int i = 0; i < SpawnController.Instance.ActiveMiniCowList.Count; i++)
                {
                    if (SpawnController.Instance.ActiveMiniCowList[i].CheckOnScreen()) {
                        cnt++;
                        SoundController.Instance.PlaySFX(PlayerController.Instance.currentPlayer, CharacterSoundType.skill);

                        SpawnController.Instance.ActiveMiniCowList[i].OneTurnKill();
                        ParticleController.Instance.ShowParticle(ParticleType.NoonSkill, SpawnController.Instance.ActiveMiniCowList[i].gameObject);
                        yield return new WaitForSeconds(0.2f);
                    }
                    if(cnt >= this.skillData.Amount){
                        break;
                    }
                }
            }
            BCowController.Instance.SpecialDamage(this.NoonDmgBoss(BCowController.Instance.maxHp));
            ScoreController.Instance.AddScore(50, BCowController.Instance.transform.position);
            ParticleController.Instance.ShowParticle(ParticleType.RightBullet, BCowController.Instance.gameObject);
        }else if(GamePlayController.Instance.bossType == BossType.ROBOTSHEEP){
            if (SpawnController.Instance.ActiveMiniSheepList.Count > 0)
            {
                for (int i = 0; i < SpawnController.Instance.ActiveMiniSheepList.Count; i++)
                {
                    if (SpawnController.Instance.ActiveMiniSheepList[i].CheckOnScreen()) {
                        cnt++;
                        SoundController.Instance.PlaySFX(PlayerController.Instance.currentPlayer, CharacterSoundType.skill);

                        SpawnController.Instance.ActiveMiniSheepList[i].OneTurnKill();
                        ParticleController.Instance.ShowParticle(ParticleType.NoonSkill, SpawnController.Instance.ActiveMiniSheepList[i].gameObject);
                        yield return new WaitForSeconds(0.2f);
                    }
                    if(cnt >= this.skillData.Amount){
                        break;
                    }
                }
            }
            BSheepController.Instance.SpecialDamage(this.NoonDmgBoss(BSheepController.Instance.maxHp));
            ScoreController.Instance.AddScore(50, BSheepController.Instance.transform.position);
            ParticleController.Instance.ShowParticle(ParticleType.RightBullet, BSheepController.Instance.gameObject);
        }

        // After a short pause, StopSkill runs before the idle animation, controls and normal
        // player state are restored.
        yield return new WaitForSeconds(0.1f);
        Debug.Log("StopSkill");
        this.StopSkill();
        MovementController.Instance.currentAnimation.BackToIdle();
        GamePlayController.Instance.EnableButtonControl();
        PlayerController.Instance.BackToNormal();
    }

	/// <summary>
	/// Deals Level × 10 percent of max HP with truncation: level 3 against 500 HP deals 150, and
	/// the minimum is 1.
	/// </summary>
	private int NoonDmgBoss(int _maxHp){
		int dmg = _maxHp * (this.skillData.Level * 10) / 100;

		if (dmg <= 0) {
			dmg = 1;
		}

		return dmg;
	}

	private void UseHeartRockerSkillCallback(){
        Debug.Log("UseHeartRockerSkillCallback");
        // BURN trades 30% of max HP for 30% of max fuel: maxHP 100 costs 30.
        PlayerController.Instance.LostHp(PlayerController.Instance.maxHP * 30 / 100);
        PlayerController.Instance.AddEnergy(PlayerController.Instance.maxFuel * 30 / 100);
        if(GamePlayController.Instance.bossType == BossType.ROBOTCHICK){
           
            BChickController.Instance.StartBurn();
        }else if(GamePlayController.Instance.bossType == BossType.ROBOTCOW){
            BCowController.Instance.StartBurn();
		}else if(GamePlayController.Instance.bossType == BossType.ROBOTSHEEP){
            BSheepController.Instance.StartBurn();
        }

		this.hrkCntTime = 0.0f;
		// The 15-second limit is enforced in Update.
		this.isCheckHrkTime = true;
		DisableSkillBT ();
	}

	public void CheckHRKDisableSkillBT(){
		if(this.currentSkillType != SKILLTYPE.BURN){
			return;
		}
		// Keeps the button off while hp is at or below the 30% that BURN takes.
		if(PlayerController.Instance.hp <= ((PlayerController.Instance.maxHP * 30) / 100)){
			DisableSkillBT();
		}
	}

	private void HRKBackToIdle(){
		SoundController.Instance.StopHRKSkillLoop();

		StopSkill ();
	}

	/// <summary>
	/// The timer starts only once the animation calls back, and the loop sound started here is
	/// stopped in NakBackToIdle.
	/// </summary>
	private void UseNakSkillCallback(){
		SoundController.Instance.PlayHRKSkillLoop();

		this.nakCntTime = 0.0f;
		this.isCheckNakTime = true;
		MovementController.Instance.currentAnimation.BackToIdle ();
		DisableSkillBT ();
	}

	private void NakBackToIdle(){
		SoundController.Instance.StopHRKSkillLoop();
		StopSkill ();
	}

	/// <summary>
	/// No animation is involved, so the timer starts at once; FireController's special mode lasts
	/// until BearBackToIdle.
	/// </summary>
	private void UseBearSkill(){
		this.bearCntTime = 0.0f;
		this.isCheckBearTime = true;

		FireController.Instance.StartBearSpecial ();
	}

	private void BearBackToIdle(){
		// StopSkill does not clear the bear flag, so it is reset here.
		this.bearCntTime = 0.0f;
		this.isCheckBearTime = false;

		FireController.Instance.StopBearSpecial ();
		StopSkill ();
	}
	
	/// <summary>
	/// Returns true while an active SHIELD, TRIPPLEBULLET or BURN skill runs, and false for the
	/// other types or when idle. Each true SHIELD call uses one charge: with Amount 3, the third
	/// call stops the skill.
	/// </summary>
	public bool CheckSkill(){
		if (!this.isUsingSkill) {
			return false;
		}

		if(this.currentSkillType == SKILLTYPE.SHIELD){
			this.currentSkillAmount--;
			if(this.currentSkillAmount == 0){
				StopSkill();
			}
			return true;
        }else if (this.currentSkillType == SKILLTYPE.TRIPPLEBULLET) {
			return true;
		}else if (this.currentSkillType == SKILLTYPE.BURN) {
            
			return true;
		}

		return false;
	}

	/// <summary>
	/// Clears three timer flags, hides the skill visuals and re-evaluates the button; the bear
	/// timer is handled by BearBackToIdle.
	/// </summary>
	public void StopSkill(){
		this.isCheckPajoyTime = false;
		this.isCheckHrkTime = false;
		this.isCheckNakTime = false;

		this.isUsingSkill = false;
		this.skillGroup.SetActive (false);

		CheckSkillGate ();
	}

	
	public void EnableSkillBT(){
		this.skillBT.isEnabled = true;
	}

	public void DisableSkillBT(){
		this.skillBT.isEnabled = false;
	}

	/// <summary>
	/// Uses the same charge test as UseSkill, then the BURN HP check runs last so it can disable
	/// the button even when the charge suffices.
	/// </summary>
	public void CheckSkillGate(){
		if ((this.skillGate - this.skillData.Cost) < 0) {
			DisableSkillBT ();
		} else {
			EnableSkillBT();
		}

		CheckHRKDisableSkillBT ();
	}
}
