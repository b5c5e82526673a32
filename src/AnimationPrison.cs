/*
 * Plays a prison animation by trigger and starts a looping help sound. CallBackFunction then runs
 * the stored caller callback and stops that sound.
 */
using UnityEngine;
using System;

public class AnimationPrison : MonoBehaviour {

	static AnimationPrison instance;

	System.Action callback;


	public static AnimationPrison Instance{
		get{
			return instance;
		}
	}

	void Start(){
		instance = this;
	}
	public  void Play (Action _callback) {
		callback = _callback;
		GetComponent<Animator>().SetTrigger("Play");
        SoundController.Instance.PlaySFXHelpMeLoop();
	}

	public void CallBackFunction(){
		callback();

        SoundController.Instance.StopSFXHelpMeLoop();
	}
}
