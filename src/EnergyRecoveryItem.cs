/*
 * A pickup that fades in when activated and restores 30 percent of the player's maximum fuel when
 * the player touches it. It then fades out and has the spawn controller reset it one second later.
 * Left untouched, it resets after ten seconds.
 */
using UnityEngine;

public class EnergyRecoveryItem : MonoBehaviour {

	private int percentRecovery = 30;

	public void Active(){
		SetResetDrop ();
	}

	private void SetResetDrop(){
		TweenAlpha.Begin (gameObject, 0.1f, 1f);
		TweenScale.Begin (gameObject, 0.1f,Vector3.one * 1f);

		Invoke ("ResetItemDrop",10f);
	}

	private void ResetItemDrop(){
		EnemyAssistSpawnItemController.Instance.ResetEnergyRecovery ();
	}

	void OnTriggerEnter(Collider other){
		if (other.tag == "Player") {
			ParticleController.Instance.ShowParticle(ParticleType.PickUpOrMiniDie, gameObject);
			// With maxFuel 250, this adds 250 * 30 / 100 = 75.
			PlayerController.Instance.AddEnergy(PlayerController.Instance.maxFuel * percentRecovery / 100);
            SoundController.Instance.PlaySFX(PlayerController.Instance.currentPlayer, CharacterSoundType.getSpecialItem);
			TweenAlpha.Begin(gameObject, 1f, 0f);
			TweenScale.Begin(gameObject, 1f,Vector3.one * 1.5f);
			// Dropping the ten-second reset keeps the pickup from being reset twice.
			if(IsInvoking("ResetItemDrop"))
				CancelInvoke("ResetItemDrop");
			Invoke("ResetItemDrop", 1f);
		}
	}
}
