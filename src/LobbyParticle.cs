/*
 * Plays a reward particle effect at a UI object's spot: Start caches the effect's particle
 * systems, and ShowRewardParticle maps the target from the UI camera to the main camera.
 */
using UnityEngine;
using System.Collections.Generic;
using NorriLix;
public class LobbyParticle : MonoBehaviour
{
	private static LobbyParticle instance;

	public Camera uiCamera;

	public GameObject rewardParticle;
	
	private List<ParticleSystem> rewardParticleList;

	public static LobbyParticle Instance
	{
		get
		{
			return instance;
		}
	}

	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
		rewardParticleList = new List<ParticleSystem>(rewardParticle.GetComponentsInChildren<ParticleSystem>());
	}

	public void ShowRewardParticle(GameObject _tg)
	{
		Vector3 pos = uiCamera.WorldToScreenPoint(_tg.transform.position);
		// ScreenToWorldPoint uses z as the distance from the main camera, so the effect is placed
		// 10 units in front of it.
		pos.z = 10f;
		rewardParticle.transform.position = Camera.main.ScreenToWorldPoint(pos);
		foreach (ParticleSystem ps in rewardParticleList)
		{
			// Stopping first restarts effects that are still playing.
			ps.Stop();
			ps.Play();
		}
	}
}
