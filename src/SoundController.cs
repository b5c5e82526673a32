/*
 * Plays music and sound effects, loading each clip from Resources/Sound by name on every call.
 * Each looping sound has its own AudioSource, so starting one changes only that source. One-shots
 * share sfxSource and can overlap. Callers build clip names from enum names joined by underscores.
 */
using UnityEngine;

/// <summary>
/// Music and sound effects. Each sound is the clip in Resources/Sound named after what plays
/// it (e.g. "noon_fire", "ROBOTCHICK_hit"). Nothing plays while AudioListener.volume is 0.
/// </summary>
public class SoundController : MonoBehaviour {

	private static SoundController instance;

	public AudioSource bgmSource;
	public AudioSource sfxSource;
	public AudioSource helpMeSource;
	public AudioSource hrkSkillSource;
	public AudioSource runOutGasSource;

	public static SoundController Instance {
		get {
			return instance;
		}
	}

	void Awake () {
		instance = this;
	}

	/// <summary>
	/// The path is relative to a Resources folder; PlayBossDie loads "Sound/boss_die".
	/// </summary>
	AudioClip Clip (string _name) {
		return Resources.Load<AudioClip>("Sound/" + _name);
	}

	/// <summary>
	/// Setting the clip and calling Play restarts the source, replacing any loop it was already
	/// playing.
	/// </summary>
	void PlayLoop (AudioSource _source, string _name) {
		// This check comes before the clip is set, so while muted the source keeps its old clip.
		if (AudioListener.volume <= 0) {
			return;
		}
		_source.clip = Clip(_name);
		_source.loop = true;
		_source.Play();
	}

	void PlayOneShot (string _name) {
		if (AudioListener.volume > 0) {
			sfxSource.PlayOneShot(Clip(_name));
		}
	}

	public void PlayLobbyBGM () {
		PlayLoop(bgmSource, "lobby_bgm");
	}

	public void PlayGamePlayBGM () {
		PlayLoop(bgmSource, "gameplay_bgm");
	}

	public void PlayResult () {
		PlayLoop(bgmSource, "result_bgm");
	}

	/// <summary>
	/// The run-out-of-gas warning loops until StopRunOutGas; the rest play once.
	/// </summary>
	public void PlaySFX (PlayerType _player, CharacterSoundType _type) {
		// The clip name comes from the enum member names: noon with runoutgas gives
		// "noon_runoutgas".
		if (_type == CharacterSoundType.runoutgas) {
			PlayLoop(runOutGasSource, _player + "_" + _type);
		}
		else {
			PlayOneShot(_player + "_" + _type);
		}
	}

	public void StopRunOutGas () {
		runOutGasSource.Stop();
	}

	public void PlayBossSfx (BossType _boss, BossSoundType _type) {
		PlayOneShot(_boss + "_" + _type);
	}

	public void PlayBossDie () {
		PlayOneShot("boss_die");
	}

	public void PlayEnemySfx (BossType _boss, EnemySoundType _type) {
		// The "_enemy_" part keeps a boss's minion sounds apart from the boss's own PlayBossSfx
		// clips.
		PlayOneShot(_boss + "_enemy_" + _type);
	}

	public void PlayEnemyAssistSfx (EnemyAssistType _assist, EnemySoundType _type) {
		PlayOneShot(_assist + "_" + _type);
	}

	public void PlayUISFX (UIType _type) {
		PlayOneShot(_type.ToString());
	}

	public void PlayFireColor () {
		PlayOneShot("fire_color");
	}

	public void PlayFirePoop () {
		PlayOneShot("fire_poop");
	}

	public void PlaySFXHelpMeLoop () {
		PlayLoop(helpMeSource, "help_me");
	}

	public void StopSFXHelpMeLoop () {
		helpMeSource.Stop();
	}

	public void PlayHRKSkillLoop () {
		PlayLoop(hrkSkillSource, "heartrocker_skill");
	}

	public void StopHRKSkillLoop () {
		hrkSkillSource.Stop();
	}
}
