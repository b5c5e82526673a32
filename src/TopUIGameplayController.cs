/*
 * Drives the gameplay HUD: HP, skill, fuel and boss bars, the score label, the bullet counter and
 * the character portraits. Each bar change can play a one-second flash that a delayed Invoke
 * stops, and HP and fuel also have a warning tween held on while the bar is at or below a quarter.
 * The boss bar fills over time in Update and then runs the callback given to
 * StartGameAnimateHPBossBar. The bullet and portrait groups slide in and out with TweenPosition.
 */
using UnityEngine;
using System.Collections.Generic;

public class TopUIGameplayController : MonoBehaviour {
	private static TopUIGameplayController instance;
	public UIProgressBar hpBar;
	public TweenAlpha hpNormalTweenAlpha;
	public TweenAlpha hpTweenAlpha;

	public UIProgressBar skillBar;
	public TweenAlpha skillNormalTweenAlpha;

	public UIProgressBar energyBar;
	public TweenAlpha energyNormalTweenAlpha;
	public TweenAlpha energyTweenAlpha;

	public UIProgressBar bossBar;
	public UISprite bossSpr;

	public GameObject iconHp, iconSp, iconEnergy;

	public UILabel scoreLB;

	public GameObject colorBulletGroup;
	public UILabel bulletCntLB;
	public UISprite bulletSpr;

	public UIFont roundFont;
	public UIFont stageFont;

	public float speedHPBarBoss = 0.75f;
	public GameObject bossNameGroup;
	public UISprite bossNameSpr;
	public UILabel bossNameLB;

	public delegate void TopUICallback();

	/// <summary>
	/// Set by StartGameAnimateHPBossBar and run once, when the boss bar fill reaches full.
	/// </summary>
	private TopUICallback callback;
	private bool isAnimateBossHP;
	private int bossMaxHP;
	private float timeBossbar;

	public GameObject mainCharGroup;
	public UISprite mainChar;
	public UISprite nextChar;
	/// <summary>
	/// lastHp and lastSkill start at 0, so the first bar update after load shows no flash.
	/// </summary>
	private int lastHp;
	private int lastSkill;
	private int charIndex;
	private List<string> charList;

	private void Awake ()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () {
	
	}

	public static TopUIGameplayController Instance
	{
		get { return instance; }
	}
	
	// Update is called once per frame
	void Update () {
		if (isAnimateBossHP) {
			// The max HP factor cancels out, so the bar fills at speedHPBarBoss per second; at
			// 0.75 it is full after about 1.33 seconds.
			timeBossbar += Time.deltaTime * speedHPBarBoss;
			bossBar.value = (timeBossbar * bossMaxHP) / bossMaxHP;
			if (bossBar.value >= 1) {
				bossBar.value = 1;
				isAnimateBossHP = false;
				
                if (callback != null)
                {
                    callback();
                }
			}
		}
	}

	public void ChangeHpBar(int hp, int maxHP)
	{
		// Cancelling the pending stop lets a new change restart the full one-second flash.
		if (IsInvoking ("StopHPNormalTweenAlpha")) {
			CancelInvoke ("StopHPNormalTweenAlpha");
		}
		Debug.Log("ChangeHpBar");
		hpBar.value = (hp * 1.0f) / (maxHP * 1.0f);
		// The warning tween's enabled state doubles as the warning flag; for example 20 of 100 HP
		// gives 0.2 and starts it, and it stops once the value rises above 0.25.
		if (hpBar.value <= 0.25f && hpTweenAlpha.enabled == false) {
			hpTweenAlpha.Play ();
			hpNormalTweenAlpha.enabled = false;
		} else if (hpBar.value > 0.25f && hpTweenAlpha.enabled == true) {
			hpTweenAlpha.enabled = false;
			hpBar.alpha = 1;
		}
		// The normal flash only plays above the warning level, so it never fights the warning
		// tween.
		if (hpBar.value > 0.25f && lastHp != 0) {
			Debug.Log ("ShowTweenPlay");
			hpNormalTweenAlpha.Play ();
			Invoke ("StopHPNormalTweenAlpha", 1);
			UIAnimExtensions.instance.EffectHeartBeat (iconHp);
		}
		lastHp = hp;
	}

	void StopHPNormalTweenAlpha()
	{
		Debug.Log ("StopHPNormalTweenAlpha");
		hpNormalTweenAlpha.enabled = false;
		hpBar.alpha = 1;
	}

	public void ChangeSkillBar(int skillGate, int maxSkillGate)
	{
		if (IsInvoking ("StopSkillNormalTweenAlpha")) {
			CancelInvoke ("StopSkillNormalTweenAlpha");
		}

		skillBar.value = (skillGate * 1.0f) / (maxSkillGate * 1.0f);
		if (lastSkill != 0) {
			skillNormalTweenAlpha.Play ();
			UIAnimExtensions.instance.EffectHeartBeat (iconSp);
			Invoke ("StopSkillNormalTweenAlpha", 1);
		}
		lastSkill = skillGate;
	}

	void StopSkillNormalTweenAlpha()
	{
		skillNormalTweenAlpha.enabled = false;
		skillBar.alpha = 1;
	}

	public void ChangeScoreLB(int score)
	{
		scoreLB.text = score + string.Empty;
	}

	public void ChangeFuelBar(int fuel, int maxFuel)
	{
		energyBar.value = (fuel * 1.0f) / (maxFuel * 1.0f);
		// Using the tween's enabled state as a flag means the out-of-gas sound and looping
		// heartbeat start once per drop to a quarter, not on every call.
		if (energyBar.value <= 0.25f && energyTweenAlpha.enabled == false) {
			SoundController.Instance.PlaySFX (PlayerController.Instance.currentPlayer, CharacterSoundType.runoutgas);
			energyTweenAlpha.Play ();
			UIAnimExtensions.instance.EffectHeartBeatLoop (iconEnergy, true);
		} else if (energyBar.value > 0.25f && energyTweenAlpha.enabled == true) {
			UIAnimExtensions.instance.EffectHeartBeatLoop (iconEnergy, false);
			SoundController.Instance.StopRunOutGas ();
			energyTweenAlpha.enabled = false;
			energyBar.alpha = 1;
		}
	}

	/// <summary>
	/// The fuel flash is separate from ChangeFuelBar, so callers play it only when they want it.
	/// </summary>
	public void FuelTween()
	{
		if (IsInvoking ("StopFuelNormalTweenAlpha")) {
			CancelInvoke ("StopFuelNormalTweenAlpha");
		}

		energyNormalTweenAlpha.Play ();
		Invoke ("StopFuelNormalTweenAlpha", 1);
	}

	void StopFuelNormalTweenAlpha()
	{
		energyNormalTweenAlpha.enabled = false;
		energyBar.alpha = 1;
	}

	public void HideBossBar()
	{
		bossBar.gameObject.SetActive (false);
	}


	/// <summary>
	/// Shows the name and count joined by a space, for example "Boss 2".
	/// </summary>
	public void ShowBossName(string _name, string _cnt)
	{
		bossNameLB.text = _name + " " + _cnt;
		bossNameGroup.SetActive (true);
	}

	/// <summary>
	/// Resets the fill timer and bar to 0 and hides the name group; Update does the filling.
	/// </summary>
	public void StartGameAnimateHPBossBar(string _sprName, int maxHP, TopUICallback _callback)
	{
		Debug.Log ("StartGameAnimateHPBossBar");
		bossNameGroup.gameObject.SetActive (false);
		this.callback = _callback;
		this.timeBossbar = 0;
		bossBar.gameObject.SetActive (true);
		bossBar.value = 0;
		this.bossMaxHP = maxHP;
		this.isAnimateBossHP = true;
		bossSpr.spriteName = _sprName;
		bossSpr.MakePixelPerfect ();
	}

	public void ChangeHPBossBar(int hp, int maxHP)
	{
		bossBar.value = (hp * 1.0f) / (maxHP * 1.0f);
	}

	public void ShowBullet(EnemyColor _color, int cnt)
	{
		bulletSpr.spriteName = _color.ToString ();
		bulletCntLB.text = "x" + cnt;

		// Slides the group in only when it sits at the hidden offset that RemoveBulletCount sets
		// when the count reaches 0.
		if (colorBulletGroup.transform.localPosition == (Vector3.left * 200)) {
			TweenPosition.Begin (colorBulletGroup, 0.5f, Vector3.zero);
		}
	}

	public void RemoveBulletCount(int cnt)
	{
		bulletCntLB.text = "x" + cnt;
		if (cnt == 0) {
			TweenPosition.Begin (colorBulletGroup, 0.5f, (Vector3.left * 200));
		}
	}

	public void SetShowChar(string _mainCharID, string _nextCharID)
	{
		Debug.LogError ("SetShowChar1");
		mainChar.spriteName = _mainCharID;
		mainChar.MakePixelPerfect ();
		nextChar.spriteName = _nextCharID;
		nextChar.MakePixelPerfect ();
	}

	/// <summary>
	/// Needs at least one entry; the portraits slide in and HideChar runs 5.5 seconds later.
	/// </summary>
	public void SetShowChar(List<string> selectChar)
	{
		charList = selectChar;
		mainChar.spriteName = selectChar [0];
		mainChar.MakePixelPerfect ();
		
		if (selectChar.Count > 1) {
			nextChar.spriteName = selectChar [1];
			nextChar.MakePixelPerfect ();
		}
		TweenPosition.Begin(mainCharGroup, 0.5f, Vector3.zero);
		Invoke ("HideChar", 5.5f);
	}

	void HideChar()
	{
		Debug.Log("HideChar");
		TweenPosition.Begin(mainCharGroup, 0.5f, Vector3.left * 250);
	}

	/// <summary>
	/// The main portrait takes the entry after charIndex; with [A, B, C] and charIndex 0 the calls
	/// show B, then C, then C again, since nextChar stays on the last entry.
	/// </summary>
	public void GoToNextChar()
	{
		if (charList.Count > charIndex + 1) {
			nextChar.spriteName = charList [charIndex + 1];
		}
		Debug.LogError ("GoToNextChar" + charIndex);
		mainChar.spriteName = nextChar.spriteName;
		mainChar.MakePixelPerfect ();
		TweenPosition.Begin(mainCharGroup, 0.5f, Vector3.zero);
		// Cancelling first means only the latest show schedules the hide.
		CancelInvoke ("HideChar");
		Invoke ("HideChar", 5.5f);
		charIndex++;
	}

	public void ShowHireChar(string _sprName)
	{
		Debug.LogError ("ShowHireChar");
		mainChar.spriteName = _sprName;
		mainChar.MakePixelPerfect ();
		TweenPosition.Begin(mainCharGroup, 0.5f, Vector3.zero);
		CancelInvoke ("HideChar");
		Invoke ("HideChar", 5.5f);
	}
}
