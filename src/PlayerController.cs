using UnityEngine;
using System.Collections.Generic;
using NorriLix;

/// <summary>
/// The hero in play, on the object tagged "Player": its stats, hp and fuel, its ship and its
/// collider. It is out at hp 0 or fuel 0, and the next chosen hero comes in, or the run is lost.
/// </summary>
public class PlayerController : MonoBehaviour {

	private static PlayerController instance;

	public PlayerType currentPlayer;
	public int Damage;
	public int hp;
	public int maxHP;
	public int fuel;
	public int maxFuel;
	public bool isStartNextChar;
	public float nextCharacterImmortalTime = 2f;
	public GameObject scoreXTwoIcon;
	public List<CharacterAnimationControl> shipList = new List<CharacterAnimationControl>();

	private bool isImmortal;
	private float cntFuelTime;
	private int shotDamage;

	public static PlayerController Instance {
		get {
			return instance;
		}
	}

	void Awake () {
		instance = this;
	}

	void Start () {
		shotDamage = FireController.Instance.bulletColorDamage;
	}

	/// <summary>
	/// Fuel drains 1 a second during play unless the fuel boost is on. The power-up boost starts
	/// its timer when play starts and doubles the shot damage while it runs.
	/// </summary>
	void Update () {
		if (GamePlayController.Instance.state != GamePlayState.GAMEPLAY || PauseController.Instance.isPause) {
			return;
		}
		if (SpecialController.Instance.isHavePowerUp && !SpecialController.Instance.isStartPowerup) {
			SpecialController.Instance.cntTimePowerup = 0;
			SpecialController.Instance.isStartPowerup = true;
		}
		FireController.Instance.bulletColorDamage = SpecialController.Instance.isStartPowerup ? shotDamage * 2 : shotDamage;
		if (SpecialController.Instance.isHaveFuel || fuel <= 0) {
			return;
		}
		cntFuelTime += Time.deltaTime;
		if (cntFuelTime >= 1) {
			cntFuelTime = 0;
			fuel--;
			TopUIGameplayController.Instance.ChangeFuelBar(fuel, maxFuel);
			if (fuel <= 0) {
				Out();
			}
		}
	}

	/// <summary>
	/// The lobby's stat bars before their division: (HeroData value + bought steps) × base stat.
	/// </summary>
	public void SetCurrentPlayer (HeroProfileData _heroProfileData) {
		HeroData heroData = GamePlayController.Instance.HeroCF.GetHeroDataByID(_heroProfileData.Id);
		BaseStatData baseStat = GamePlayController.Instance.BaseHeroStatCF.GetBaseStatByNameID(heroData.NameId);
		Damage = (heroData.Atk + _heroProfileData.Natk) * baseStat.BaseAtk;
		maxHP = hp = (heroData.HP + _heroProfileData.Nhp) * baseStat.BaseHp;
		maxFuel = fuel = (heroData.Energy + _heroProfileData.Nenergy) * baseStat.BaseEnergy;
		cntFuelTime = 0;
		currentPlayer = (PlayerType)System.Enum.Parse(typeof(PlayerType), heroData.NameId);
		foreach (CharacterAnimationControl ship in shipList) {
			ship.gameObject.SetActive(ship.playerType == currentPlayer);
			if (ship.playerType == currentPlayer) {
				FireController.Instance.SetFirePos(ship.firePos, ship.fireFxAnim);
				MovementController.Instance.currentAnimation = ship;
				ship.ChangeAnimation(CharacterAnimState.idle);
			}
		}
		MovementController.Instance.speed = heroData.Speed;
		TopUIGameplayController.Instance.ChangeHpBar(hp, maxHP);
		TopUIGameplayController.Instance.ChangeFuelBar(fuel, maxFuel);
	}

	/// <summary>
	/// Ignored while immortal, out, or behind a shield: the boost's, the helper's, or the hero
	/// skill's, which counts the hit.
	/// </summary>
	public void OnDamage (int _damage, GameObject _source) {
		if (isImmortal || hp <= 0 || fuel <= 0 || SpecialController.Instance.isStartShield || ItemSkillSpecialController.Instance.isShieldStart) {
			return;
		}
		if (SkillController.Instance.currentSkillType == SKILLTYPE.SHIELD && SkillController.Instance.CheckSkill()) {
			return;
		}
		LostHp(_damage);
		if (hp <= 0) {
			Out();
		}
	}

	public void LostHp (int _hp) {
		hp -= _hp;
		if (hp < 0) {
			hp = 0;
		}
		TopUIGameplayController.Instance.ChangeHpBar(hp, maxHP);
		SkillController.Instance.CheckHRKDisableSkillBT();
	}

	void Out () {
		// The hero that is out takes no more pickups; the next hero's walk-in turns its collider on again.
		InActiveCollider();
		GamePlayController.Instance.OnDie();
		// The prototype scene (Moeye) starts no run: no chosen heroes to follow, no hire or result screen.
		if (GamePlayController.Instance.Player == null) {
			return;
		}
		if (GamePlayController.Instance.HeroIndex < GamePlayController.Instance.Player.SelectedHeroList.Count) {
			GamePlayController.Instance.SetNextCharacter();
		}
		else {
			GamePlayController.Instance.Lose();
		}
	}

	public void AddHP (int _hp) {
		hp += _hp;
		if (hp > maxHP) {
			hp = maxHP;
		}
		TopUIGameplayController.Instance.ChangeHpBar(hp, maxHP);
	}

	public void AddEnergy (int _fuel) {
		fuel += _fuel;
		if (fuel > maxFuel) {
			fuel = maxFuel;
		}
		TopUIGameplayController.Instance.ChangeFuelBar(fuel, maxFuel);
		TopUIGameplayController.Instance.FuelTween();
	}

	public void Immortal () {
		CancelInvoke("BackToNormal");
		isImmortal = true;
	}

	/// <summary>
	/// A short protection once a new hero has walked in.
	/// </summary>
	public void NextCharacterImmortal () {
		isImmortal = true;
		Invoke("BackToNormal", nextCharacterImmortalTime);
	}

	public void BackToNormal () {
		isImmortal = false;
	}

	public void ActiveCollider () {
		GetComponent<Collider>().enabled = true;
	}

	public void InActiveCollider () {
		GetComponent<Collider>().enabled = false;
	}

	public void Hide () {
		gameObject.SetActive(false);
	}

	public void ShowIconScoreXTwo () {
		scoreXTwoIcon.SetActive(true);
	}

	public void HideIconScoreXTwo () {
		scoreXTwoIcon.SetActive(false);
	}

	/// <summary>
	/// After a boss falls: the bonus stage, then the next stage.
	/// </summary>
	public void StartBonusStage () {
		GamePlayController.Instance.state = GamePlayState.BONUSSTAGE;
		BonusStageController.Instance.ActiveBonus(GamePlayController.Instance.NextStage);
	}
}
