/*
 * Runs the two-phase end-of-game result screen and then hands off to the lobby. ShowResult starts
 * the first coroutine, which reads totals from ScoreController and counts the score label up one
 * item at a time. GoToMainMenu is the single button handler and steps through the screen by state.
 * If a phase is still animating, it stops the shared coroutine and jumps to that phase's final
 * state. Otherwise `step` decides whether to start the hero-experience and material phase or to
 * save the profile and load the lobby. Each finished or skipped phase raises `step` by one, so
 * three presses after the first phase starts lead to the lobby.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NorriLix;

public class ResultController : MonoBehaviour 
{
	/// <summary>
	/// Singleton reference assigned in Awake; Instance stays null until that runs, and a later
	/// Awake replaces it.
	/// </summary>
	private static ResultController instance;
	public static ResultController Instance
	{
		get
		{
			return instance;
		}
	}

	/// <summary>
	/// Prefab cloned under matGrid once per material id; it needs a UISprite, and GoToMainMenu also
	/// expects a TweenScale on it.
	/// </summary>
	public GameObject matPF;

	public GameObject resultObj;
	public GameObject result1Group;
	public GameObject result2Group;

	public UILabel highScoreLB;

	/// <summary>
	/// One row per score source; HideObject indexes them as red, yellow, blue, fuel, powerup,
	/// shield.
	/// </summary>
	public ResultBullet blueBullet;
	public ResultBullet redBullet;
	public ResultBullet yellowBullet;
	public ResultBullet fuel;
	public ResultBullet shield;
	public ResultBullet powerup;

	public UILabel scoreLB;
	public GameObject scoreWhiteGlowObj;

	public UIGrid charGrid;
	public UISprite char1Spr;
	public UIProgressBar char1PB;
	public UILabel char1LB;
	public UISprite char2Spr;
	public UIProgressBar char2PB;
	public UILabel char2LB;
	public UISprite char3Spr;
	public UIProgressBar char3PB;
	public UILabel char3LB;

	public UIGrid matGrid;
	/// <summary>
	/// Material icons spawned so far in phase two; its count tells the skip path which ids still
	/// need an icon.
	/// </summary>
	private List<UISprite> matSprList = new List<UISprite>();

	/// <summary>
	/// True while the matching phase coroutine is running; GoToMainMenu uses these flags to choose
	/// between skipping and advancing.
	/// </summary>
	private bool isAnimating1;
	private bool isAnimation2;
	/// <summary>
	/// Counts completed or skipped phases: 0 during phase one, 1 once it ends, and 2 or more once
	/// phase two ends.
	/// </summary>
	private int step;

	/// <summary>
	/// Holds whichever phase coroutine was started last, so StopCoroutine can end it from
	/// GoToMainMenu.
	/// </summary>
	private IEnumerator animateResultFC;

	/// <summary>
	/// Looked up through GamePlayController on every access rather than cached.
	/// </summary>
	private PlayerProfile player
	{
		get{ return GamePlayController.Instance.Player; }
	}

	private HeroConfig heroCF
	{
		get{ return GamePlayController.Instance.HeroCF; }
	}

	void Awake()
	{
		instance = this;
	}

	public void ShowResult()
	{
		SoundController.Instance.PlayResult();
		// The enumerator is stored before it starts so a skip during phase one can stop exactly
		// this instance.
		animateResultFC = AnimateResult1();
		StartCoroutine(animateResultFC);
	}

	IEnumerator AnimateResult1()
	{
		Debug.Log("AnimateResult1");
		isAnimating1 = true;
		result1Group.SetActive(true);
		result2Group.SetActive(false);

		// Must run before the counts and per-source scores below are read, since they come from
		// ScoreController fields.
		ScoreController.Instance.SetupData();

		highScoreLB.alpha = 0;

		resultObj.SetActive(true);

		int _score = ScoreController.Instance.score;
		scoreLB.text = string.Empty + _score;

		blueBullet.countLB.text = "x" + ScoreController.Instance.cntBlueBullet;
		blueBullet.scoreLB.text = string.Empty + ScoreController.Instance.blueBulletScore;
		redBullet.countLB.text = "x" + ScoreController.Instance.cntRedBullet;
		redBullet.scoreLB.text = string.Empty + ScoreController.Instance.redBulletScore;
		yellowBullet.countLB.text = "x" + ScoreController.Instance.cntYellowBullet;
		yellowBullet.scoreLB.text = string.Empty + ScoreController.Instance.yellowBulletScore;
		fuel.scoreLB.text = string.Empty + ScoreController.Instance.fuelScore;
		powerup.scoreLB.text = string.Empty + ScoreController.Instance.powerupScore;
		shield.scoreLB.text = string.Empty + ScoreController.Instance.shieldScore;
		
		// Built in the same order as HideObject's cases, so index i both hides row i and adds that
		// row's score.
		List<int> _scoreList = new List<int>();
		_scoreList.Add(ScoreController.Instance.redBulletScore);
		_scoreList.Add(ScoreController.Instance.yellowBulletScore);
		_scoreList.Add(ScoreController.Instance.blueBulletScore);
		_scoreList.Add(ScoreController.Instance.fuelScore);
		_scoreList.Add(ScoreController.Instance.powerupScore);
		_scoreList.Add(ScoreController.Instance.shieldScore);
		// The final total including the boost is taken now and only revealed after all six rows
		// have been counted in.
		int _newScore = ScoreController.Instance.UpdateBoostupScore();
		// Gives the player four seconds to read the breakdown before the rows start disappearing.
		yield return new WaitForSeconds(4);

		float _time = 0;
		int _pScore = 0;
		for(int i = 0; i < 6; ++i)
		{
			_time = 0;
			_pScore = _scoreList[i];

			HideObject(i);
			yield return new WaitForSeconds(0.5f);

			// Rows worth zero are still hidden but skip the count-up, the glow and the 0.2s pause.
			if(_pScore > 0)
			{
				scoreWhiteGlowObj.SetActive(true);
				// Linear count-up over about one second; for example, a base of 1000 with a row
				// worth 500 shows 1200 when _time is 0.4, and the exact 1500 is written after the
				// loop.
				while(_time < 1)
				{
					scoreLB.text = string.Empty + (_score + (int)(_pScore * _time));
					_time += Time.deltaTime;
					if(_time > 1)
					{
						_time = 1;
					}
					yield return null;
				}
				_score += _pScore;
				scoreLB.text = string.Empty + _score;

				yield return new WaitForSeconds(0.2f);
				scoreWhiteGlowObj.SetActive(false);
			}
		}

		// Same one-second ramp from the summed row scores to the boosted total; if _newScore is
		// lower, the label counts down.
		_time = 0;
		while(_time < 1)
		{
			scoreLB.text = string.Empty + (_score + (int)((_newScore - _score) * _time));
			_time += Time.deltaTime;
			if(_time > 1)
			{
				_time = 1;
			}
			yield return null;
		}
		_score = _newScore;
		scoreLB.text = string.Empty + _score;
		
		yield return new WaitForSeconds(2);
		// Reaching the end of phase one has the same effect on state as skipping it, so the next
		// press opens phase two.
		step++;
		isAnimating1 = false;
	}

	/// <summary>
	/// Plays the death sound and particle on the row's sprite, then hides the sprite; an index
	/// outside 0 to 5 does nothing.
	/// </summary>
	private void HideObject(int _index)
	{
		switch(_index)
		{
		case 0:
			SoundController.Instance.PlayEnemySfx(BossType.ROBOTSHEEP, EnemySoundType.die);
			ParticleController.Instance.ShowParticle(ParticleType.BossDie, redBullet.bulletSpr.gameObject);
			redBullet.bulletSpr.gameObject.SetActive(false);
			break;
		case 1:
			SoundController.Instance.PlayEnemySfx(BossType.ROBOTSHEEP, EnemySoundType.die);
			ParticleController.Instance.ShowParticle(ParticleType.BossDie, yellowBullet.bulletSpr.gameObject);
			yellowBullet.bulletSpr.gameObject.SetActive(false);
			break;
		case 2:
			SoundController.Instance.PlayEnemySfx(BossType.ROBOTSHEEP, EnemySoundType.die);
			ParticleController.Instance.ShowParticle(ParticleType.BossDie, blueBullet.bulletSpr.gameObject);
			blueBullet.bulletSpr.gameObject.SetActive(false);
			break;
		case 3:
			SoundController.Instance.PlayEnemySfx(BossType.ROBOTSHEEP, EnemySoundType.die);
			ParticleController.Instance.ShowParticle(ParticleType.BossDie, fuel.bulletSpr.gameObject);
			fuel.bulletSpr.gameObject.SetActive(false);
			break;
		case 4:
			SoundController.Instance.PlayEnemySfx(BossType.ROBOTSHEEP, EnemySoundType.die);
			ParticleController.Instance.ShowParticle(ParticleType.BossDie, powerup.bulletSpr.gameObject);
			powerup.bulletSpr.gameObject.SetActive(false);
			break;
		case 5:
			SoundController.Instance.PlayEnemySfx(BossType.ROBOTSHEEP, EnemySoundType.die);
			ParticleController.Instance.ShowParticle(ParticleType.BossDie, shield.bulletSpr.gameObject);
			shield.bulletSpr.gameObject.SetActive(false);
			break;
		}
	}

#region Animation2
	/// <summary>
	/// Shows each selected hero fading in, their experience bar filling (with a level-up effect if
	/// one occurred) and then the earned material icons. The Level and Exp values from before the
	/// update are kept so the bars can animate from old to new.
	/// </summary>
	private IEnumerator AnimateResult2()
	{
		Debug.Log("AnimateResult2");
		isAnimation2 = true;

		result1Group.SetActive(false);
		result2Group.SetActive(true);

		//CharacterResult
		int _lastC1Lv = ScoreController.Instance.SelectedHeroProfileList[0].Level;
		// -1 marks a hero slot with no selected hero; the checks further down rely on real levels
		// being above zero.
		int _lastC2Lv = -1;
		int _lastC3Lv = -1;
		
		int _lastC1Exp = ScoreController.Instance.SelectedHeroProfileList[0].Exp;
		int _lastC2Exp = -1;
		int _lastC3Exp = -1;
		
		if(player.SelectedHeroList.Count > 1)
		{
			_lastC2Lv = ScoreController.Instance.SelectedHeroProfileList[1].Level;
			_lastC2Exp = ScoreController.Instance.SelectedHeroProfileList[1].Exp;
		}
		if(player.SelectedHeroList.Count > 2)
		{
			_lastC3Lv = ScoreController.Instance.SelectedHeroProfileList[2].Level;
			_lastC3Exp = ScoreController.Instance.SelectedHeroProfileList[2].Exp;
		}
		// StartCoroutine runs this method synchronously up to its first yield, so UpdateExp and
		// AddMaterialItem have already run whenever isAnimation2 is true. The phase-2 skip can
		// therefore just display the final profile values.
		ScoreController.Instance.UpdateExp();
		//MaterialItem
		ScoreController.Instance.AddMaterialItem();

		char1Spr.alpha = 1;
		char1Spr.spriteName = player.SelectedHeroList[0];
		char1LB.text = ScoreController.Instance.SelectedHeroProfileList[0].Level + string.Empty;

		// A null result means the hero has no next level, so its bar is shown full instead of as a
		// ratio.
		HeroData _nextHeroData = heroCF.GetNextLevelByID(ScoreController.Instance.SelectedHeroProfileList[0].Id);
		
		//StartAnimate
		char1Spr.alpha = 0;
		char1Spr.spriteName = player.SelectedHeroList[0];
		char1Spr.MakePixelPerfect();
		char1Spr.transform.localScale = new Vector3(0.5f, 0.5f, 1);
		char1LB.text = _lastC1Lv + string.Empty;
		if(_nextHeroData != null)
		{
			// Bar value is current exp over the next level's requirement, so 30 of 100 shows 0.3.
			char1PB.value = _lastC1Exp * 1f / (_nextHeroData.Exp * 1f);
		}
		else
		{
			char1PB.value = 1;
		}

		// Unused hero slots are deactivated and the grid re-laid out so the remaining portraits
		// stay centred.
		if(player.SelectedHeroList.Count == 1)
		{
			char2Spr.gameObject.SetActive(false);
			charGrid.repositionNow = true;
		}
		else
		{
			HeroData _nextHeroData2 = heroCF.GetNextLevelByID(ScoreController.Instance.SelectedHeroProfileList[1].Id);
			
			//Set animate2
			char2Spr.alpha = 0;
			char2Spr.spriteName = player.SelectedHeroList[1];
			char2Spr.MakePixelPerfect();
			char2Spr.transform.localScale = new Vector3(0.5f, 0.5f, 1);
			char2LB.text = _lastC2Lv + string.Empty;
			if(_nextHeroData2 != null)
			{
				char2PB.value = _lastC2Exp * 1f / (_nextHeroData2.Exp * 1f);
			}
			else
			{
				char2PB.value = 1;
			}
		}
		if(player.SelectedHeroList.Count <= 2)
		{
			char3Spr.gameObject.SetActive(false);
			charGrid.repositionNow = true;
		}
		else
		{
			HeroData _nextHeroData3 = heroCF.GetNextLevelByID(ScoreController.Instance.SelectedHeroProfileList[2].Id);
			
			//Set animate2
			char3Spr.alpha = 0;
			char3Spr.spriteName = player.SelectedHeroList[2];
			char3Spr.MakePixelPerfect();
			char3Spr.transform.localScale = new Vector3(0.5f, 0.5f, 1);
			char3LB.text = _lastC3Lv + string.Empty;
			if(_nextHeroData3 != null)
			{
				char3PB.value = _lastC3Exp * 1f / (_nextHeroData3.Exp * 1f);
			}
			else
			{
				char3PB.value = 1;
			}
		}

		int _pExp = ScoreController.Instance.ExpCF.GetCurrentExp(player.Exp);
		int _nextPExp = ScoreController.Instance.ExpCF.GetNextExp(player.Exp);
		int _pLevel = ScoreController.Instance.ExpCF.GetDataByExp(player.Exp).Level;

		int _c1Exp = ScoreController.Instance.SelectedHeroProfileList[0].Exp;
		int _c1Lv = ScoreController.Instance.SelectedHeroProfileList[0].Level;

		int _c2Exp = -1;
		int _c2Lv = -1;

		int _c3Exp = -1;
		int _c3Lv = -1;

		// The after-update values are only read for slots that hold a hero, using the -1 sentinel
		// set above.
		if(_lastC2Lv > 0)
		{
			_c2Exp = ScoreController.Instance.SelectedHeroProfileList[1].Exp;
			_c2Lv = ScoreController.Instance.SelectedHeroProfileList[1].Level;
		}
		if(_lastC3Lv > 0)
		{
			_c3Exp = ScoreController.Instance.SelectedHeroProfileList[2].Exp;
			_c3Lv = ScoreController.Instance.SelectedHeroProfileList[2].Level;
		}

		// One-second fade-in of the first portrait before its bar animates.
		float _time = 0;

		while(_time < 1)
		{
			char1Spr.alpha = 1 * _time;
			
			_time += Time.deltaTime;
			if(_time > 1)
			{
				_time = 1;
			}
			yield return null;
		}
		char1Spr.alpha = 1;
		yield return null;

		// Queried again after the update, so after a level-up this is the requirement for the
		// hero's new level.
		_nextHeroData = heroCF.GetNextLevelByID(ScoreController.Instance.SelectedHeroProfileList[0].Id);
		// Level-up: the bar runs to full at double speed, then resets to 0, or stays at 1 if the
		// hero is now at max level, before the new level text and particle appear.
		if(_lastC1Lv < _c1Lv)
		{
			_time = char1PB.value;
			while(_time < 1)
			{
				char1PB.value = _time;
				_time += Time.deltaTime * 2;
				if(_time > 1)
				{
					_time = 1;
				}
				yield return null;
			}
			if(_nextHeroData != null)
			{
				char1PB.value = 0;
			}
			else
			{
				char1PB.value = 1;
			}
			yield return null;

			char1LB.text = string.Empty + _c1Lv;
			//LevelUp Particle
			ParticleController.Instance.ShowResultParticle(ResultParticleType.Char1, char1Spr.gameObject);
			yield return null;
		}
		
		if(_nextHeroData != null)
		{
			_time = char1PB.value;
			while(_time < 1)
			{
				// Interpolates the earned characterExp on top of the old exp, with all three
				// heroes using the same characterExp value.
				char1PB.value = (_lastC1Exp * 1f + ScoreController.Instance.characterExp * _time) / (_nextHeroData.Exp * 1f);
				_time += Time.deltaTime * 2;
				if(_time > 1)
				{
					_time = 1;
				}
				yield return null;
			}
			// Snaps to the stored exp so the bar ends exactly on the profile's value whatever the
			// frame timing.
			char1PB.value = _c1Exp * 1f / (_nextHeroData.Exp * 1f);
			yield return null;
		}

		// Hero two repeats hero one's fade, level-up and fill sequence with its own widgets and
		// particle type.
		if(player.SelectedHeroList.Count > 1)
		{
			_time = 0;
			
			while(_time < 1)
			{
				char2Spr.alpha = 1 * _time;
				
				_time += Time.deltaTime;
				if(_time > 1)
				{
					_time = 1;
				}
				yield return null;
			}
			char2Spr.alpha = 1;
			yield return null;
			
			Debug.Log("LastExp: " + _lastC2Exp + " CurrentExp: " + _c2Exp);
			_nextHeroData = heroCF.GetNextLevelByID(ScoreController.Instance.SelectedHeroProfileList[1].Id);
			if(_lastC2Lv < _c2Lv)
			{
				_time = char2PB.value;
				while(_time < 1)
				{
					char2PB.value = _time;
					_time += Time.deltaTime * 2;
					if(_time > 1)
					{
						_time = 1;
					}
					yield return null;
				}
				if(_nextHeroData != null)
				{
					char2PB.value = 0;
				}
				else
				{
					char2PB.value = 1;
				}
				yield return null;
				
				char2LB.text = string.Empty + _c2Lv;
				//LevelUp Particle
				ParticleController.Instance.ShowResultParticle(ResultParticleType.Char2, char2Spr.gameObject);
				yield return null;
			}

			if(_nextHeroData != null)
			{
				_time = char2PB.value;
				while(_time < 1)
				{
					char2PB.value = (_lastC2Exp * 1f + ScoreController.Instance.characterExp * _time) / (_nextHeroData.Exp * 1f);
					_time += Time.deltaTime * 2;
					if(_time > 1)
					{
						_time = 1;
					}
					yield return null;
				}
				char2PB.value = _c2Exp * 1f / (_nextHeroData.Exp * 1f);
				yield return null;
			}
		}
		
		// Hero three follows the same sequence and is reached only when three heroes are selected.
		if(player.SelectedHeroList.Count > 2)
		{
			_time = 0;
			while(_time < 1)
			{
				char3Spr.alpha = 1 * _time;
				
				_time += Time.deltaTime;
				if(_time > 1)
				{
					_time = 1;
				}
				yield return null;
			}
			char3Spr.alpha = 1;
			yield return null;
			
			Debug.Log("LastExp: " + _lastC3Exp + " CurrentExp: " + _c3Exp);
			_nextHeroData = heroCF.GetNextLevelByID(ScoreController.Instance.SelectedHeroProfileList[2].Id);
			if(_lastC3Lv < _c3Lv)
			{
				_time = char3PB.value;
				while(_time < 1)
				{
					char3PB.value = _time;
					_time += Time.deltaTime * 2;
					if(_time > 1)
					{
						_time = 1;
					}
					yield return null;
				}
				if(_nextHeroData != null)
				{
					char3PB.value = 0;
				}
				else
				{
					char3PB.value = 1;
				}
				yield return null;
				
				char3LB.text = string.Empty + _c3Lv;
				//LevelUp Particle
				ParticleController.Instance.ShowResultParticle(ResultParticleType.Char3, char3Spr.gameObject);
				yield return null;
			}
			if(_nextHeroData != null)
			{
				_time = char3PB.value;
				while(_time < 1)
				{
					char3PB.value = (_lastC3Exp * 1f + ScoreController.Instance.characterExp * _time) / (_nextHeroData.Exp * 1f);
					_time += Time.deltaTime * 2;
					if(_time > 1)
					{
						_time = 1;
					}
					yield return null;
				}
				char3PB.value = _c3Exp * 1f / (_nextHeroData.Exp * 1f);
				yield return null;
			}
		}

		Debug.Log("MatCount: " + ScoreController.Instance.materailIDList.Count);
		// Icons are added one every quarter second, and the grid is re-laid out after each
		// addition.
		if(ScoreController.Instance.materailIDList.Count > 0)
		{
			foreach(string id in ScoreController.Instance.materailIDList)
			{
				UISprite _matSpr = NGUITools.AddChild(matGrid.gameObject, matPF).GetComponent<UISprite>();
				_matSpr.spriteName = id;
				matSprList.Add(_matSpr);
				matGrid.repositionNow = true;
				yield return new WaitForSeconds(0.25f);
			}
		}
		
		step++;
		isAnimation2 = false;
	}
#endregion

	/// <summary>
	/// Single handler for the result button; what it does depends on isAnimating1, isAnimation2 and
	/// step, checked in that order.
	/// </summary>
	public void GoToMainMenu()
	{
		if(isAnimating1)
		{
			//Result1////////////////////////////////////////////////////////////
			StopCoroutine(animateResultFC);
			
			// Jump to phase one's final state: total score shown, glow off and all six row sprites
			// hidden, with no sounds or particles.
			resultObj.SetActive(true);
			scoreLB.text = ScoreController.Instance.score + string.Empty;
			scoreWhiteGlowObj.SetActive(false);
			
			redBullet.bulletSpr.gameObject.SetActive(false);
			yellowBullet.bulletSpr.gameObject.SetActive(false);
			blueBullet.bulletSpr.gameObject.SetActive(false);
			fuel.bulletSpr.gameObject.SetActive(false);
			powerup.bulletSpr.gameObject.SetActive(false);
			shield.bulletSpr.gameObject.SetActive(false);

			// Advancing step here matches the natural end of phase one, so the next press starts
			// phase two.
			step++;
			isAnimating1 = false;
			Debug.Log("stop animating1: " + isAnimating1 + " step: " + step);
		}
		else if(isAnimation2)
		{
			//Result2////////////////////////////////////////////////////////////
			StopCoroutine(animateResultFC);

			// Profiles and materials were already updated before the coroutine's first yield, so
			// only the display needs to be brought to its final state.
			step++;

			char1Spr.alpha = 1;
			char1Spr.spriteName = player.SelectedHeroList[0];
			char1LB.text = ScoreController.Instance.SelectedHeroProfileList[0].Level + string.Empty;
			HeroData _nextHeroData = heroCF.GetNextLevelByID(ScoreController.Instance.SelectedHeroProfileList[0].Id);
			if(_nextHeroData != null)
			{
				char1PB.value = ScoreController.Instance.SelectedHeroProfileList[0].Exp * 1f / (_nextHeroData.Exp * 1f);
			}
			else
			{
				char1PB.value = 1;
			}
			
			if(player.SelectedHeroList.Count > 1)
			{
				char2Spr.alpha = 1;
				char2Spr.spriteName = player.SelectedHeroList[1];
				char2Spr.MakePixelPerfect();
				char2Spr.transform.localScale = new Vector3(0.5f, 0.5f, 1);
				// The level label here comes from the player's profile lookup by name id, unlike
				// slots one and three, which read SelectedHeroProfileList.
				char2LB.text = player.GetHeroProfileDataByNameID(player.SelectedHeroList[1]).Level + string.Empty;
				_nextHeroData = heroCF.GetNextLevelByID(ScoreController.Instance.SelectedHeroProfileList[1].Id);
				if(_nextHeroData != null)
				{
					char2PB.value = ScoreController.Instance.SelectedHeroProfileList[1].Exp * 1f / (_nextHeroData.Exp * 1f);
				}
				else
				{
					char2PB.value = 1;
				}
			}
			else
			{
				char2Spr.gameObject.SetActive(false);
				charGrid.repositionNow = true;
			}
			
			if(player.SelectedHeroList.Count > 2)
			{
				char3Spr.alpha = 1;
				char3Spr.spriteName = player.SelectedHeroList[2];
				char3LB.text = ScoreController.Instance.SelectedHeroProfileList[2].Level + string.Empty;
				_nextHeroData = heroCF.GetNextLevelByID(ScoreController.Instance.SelectedHeroProfileList[2].Id);
				if(_nextHeroData != null)
				{
					char3PB.value = ScoreController.Instance.SelectedHeroProfileList[2].Exp * 1f / (_nextHeroData.Exp * 1f);
				}
				else
				{
					char3PB.value = 1;
				}
			}
			else
			{
				char3Spr.gameObject.SetActive(false);
				charGrid.repositionNow = true;
			}
			
			if(ScoreController.Instance.materailIDList.Count > 0)
			{
				// Only ids beyond the icons already spawned get a new icon, so none are duplicated
				// when skipping mid-list.
				if(matSprList.Count < ScoreController.Instance.materailIDList.Count)
				{
					for(int i = matSprList.Count; i < ScoreController.Instance.materailIDList.Count; i++)
					{
						UISprite _matSpr = NGUITools.AddChild(matGrid.gameObject, matPF).GetComponent<UISprite>();
						_matSpr.spriteName = ScoreController.Instance.materailIDList[i];
						matSprList.Add(_matSpr);
					}
					matGrid.repositionNow = true;
				}

				// Each icon's scale tween is turned off and its scale set straight to 0.75.
				foreach(UISprite spr in matSprList)
				{
					spr.gameObject.GetComponent<TweenScale>().enabled = false;
					spr.transform.localScale = Vector3.one * 0.75f;
				}
			}
			
			isAnimation2 = false;
			Debug.Log("stop animating1: " + isAnimation2 + " step: " + step);
		}
		else
		{
			Debug.Log("step: " + step);
			// step 1 means phase one is done and phase two has not started yet.
			if(step == 1)//play result2
			{
				animateResultFC = AnimateResult2();
				StartCoroutine(animateResultFC);
			}
			else//load to lobby
			{
				// The loading overlay stays up while the profile is saved, and the scene change
				// happens in the save callback.
				LoadingScript.Instance.Show();
				Cloud.SaveProfile(LoadLobby);
			}
		}
	}

	/// <summary>
	/// The save result is not checked; the lobby scene loads whether or not the save succeeded.
	/// </summary>
	void LoadLobby(bool succeed)
	{
		Application.LoadLevel("Lobby");
	}
}

/// <summary>
/// Serializable so each row's sprite and labels can be assigned in the Unity inspector; the fuel,
/// shield and powerup rows never use countLB here.
/// </summary>
[System.Serializable]
public class ResultBullet
{
	public UISprite bulletSpr;
	public UILabel countLB;
	public UILabel scoreLB;
}
