using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows particle effects (blank art). One-shot effects come from a pool, placed where asked; a
/// burn or an inferno's flame stays on its object until it is reset.
/// </summary>
public class ParticleController : MonoBehaviour {

	private static ParticleController instance;

	public GameObject particlePF;
	public int poolSize = 20;

	private List<ParticleSystem> particleList = new List<ParticleSystem>();
	private List<GameObject> jokParticleList = new List<GameObject>();

	public static ParticleController Instance {
		get {
			return instance;
		}
	}

	void Awake () {
		instance = this;
	}

	void Start () {
		for (int i = 0; i < poolSize; i++) {
			particleList.Add(NGUITools.AddChild(gameObject, particlePF).GetComponent<ParticleSystem>());
		}
	}

	public void ShowParticle (ParticleType _type, GameObject _target) {
		if (_type == ParticleType.JokSkill) {
			jokParticleList.Add(Attach(_target));
		}
		else {
			Place(_target);
		}
	}

	/// <summary>
	/// The burn is handed back to the boss, which resets it when the burn ends.
	/// </summary>
	public void ShowParticle (ParticleType _type, BossEnemyController _boss) {
		_boss.SetBurnParticle(Attach(_boss.gameObject));
	}

	public void ShowParticle (ParticleType _type, EnemyController _enemy) {
		_enemy.SetBurnParticle(Attach(_enemy.gameObject));
	}

	public void ResetBurnParticle (GameObject _particle) {
		if (_particle != null) {
			Destroy(_particle);
		}
	}

	public void ResetJokParticle () {
		foreach (GameObject particle in jokParticleList) {
			Destroy(particle);
		}
		jokParticleList.Clear();
	}

	public void ShowRightBulletColor (EnemyColor _color, GameObject _head) {
		Place(_head);
	}

	public void ShowBarrier (BossType _bossType, GameObject _boss) {
		Place(_boss);
	}

	public void ShowResultParticle (ResultParticleType _type, GameObject _target) {
		Place(_target);
	}

	/// <summary>
	/// The oldest effect of the pool plays again at the target.
	/// </summary>
	void Place (GameObject _target) {
		ParticleSystem particle = particleList[0];
		particleList.RemoveAt(0);
		particleList.Add(particle);
		particle.transform.position = _target.transform.position;
		particle.Play();
	}

	GameObject Attach (GameObject _target) {
		GameObject particle = NGUITools.AddChild(_target, particlePF);
		particle.GetComponent<ParticleSystem>().Play();
		return particle;
	}
}
