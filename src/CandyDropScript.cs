/*
 * A dropped candy that, once activated, returns itself to EnemyAssistSpawnItemController after ten
 * seconds, or sooner when the player touches it, which awards 50 points with a particle and sound.
 */
using UnityEngine;

public class CandyDropScript : MonoBehaviour
{
    private int score = 50;

    public void Active()
    {
        SetResetDrop();
    }

    private void SetResetDrop()
    {
        Invoke("ResetItemDrop", 10);
    }

    private void ResetItemDrop()
    {
        EnemyAssistSpawnItemController.Instance.ResetCandy(this);
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            ParticleController.Instance.ShowParticle(ParticleType.PickUpOrMiniDie, gameObject);
            SoundController.Instance.PlaySFX(PlayerController.Instance.currentPlayer, CharacterSoundType.item);
            ScoreController.Instance.AddScore(score, transform.position);
            // The timed return is cancelled so the candy is not returned twice.
            CancelInvoke("ResetItemDrop");
            ResetItemDrop();
        }
    }
}
