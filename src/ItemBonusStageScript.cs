/*
 * A bonus-stage pickup that gives its score amount and jumps far above the stage when the player
 * touches it or Collect is called. It remembers its first position so that ResetToNormal can put
 * it back.
 */
using UnityEngine;

public class ItemBonusStageScript : MonoBehaviour
{
	public ItemType itemType;
	public int amount = 50;
	private bool isSetNormalPos;
	private Vector3 normalPos;
	private bool isCollect;

	public ItemBonusStageScript()
	{
	}

	public void ResetToNormal ()
	{
		if(isSetNormalPos)
			transform.localPosition = normalPos;
		isCollect = false;
	}

	public void Collect ()
	{
		// isCollect stops a second Collect from scoring again until ResetToNormal clears it.
		if(!isCollect)
		{
			if(itemType == ItemType.SCORE)
			{
				ScoreController.Instance.AddScore(amount, transform.position);
			}
			// The position is captured only on the first collection, so every reset returns the
			// item to its original spot.
			if(!isSetNormalPos)
			{
				normalPos = transform.localPosition;
				isSetNormalPos = true;
			}
			isCollect = true;
			transform.localPosition = Vector3.up * 100000f;
		}
	}

	void OnTriggerEnter (Collider other)
	{
		// A touch by the player also plays the pickup particle and the item sound.
		if(other.transform.tag == "Player")
		{
			if(itemType == ItemType.SCORE)
			{
				ScoreController.Instance.AddScore(amount, transform.position);
			}
			ParticleController.Instance.ShowParticle(ParticleType.PickUpOrMiniDie, gameObject);
			SoundController.Instance.PlaySFX(PlayerController.Instance.currentPlayer, CharacterSoundType.item);
			if(!isSetNormalPos)
			{
				normalPos = transform.localPosition;
				isSetNormalPos = true;
			}
			isCollect = true;
			transform.localPosition = Vector3.up * 100000f;
		}

	}
}
