/*
 * A pooled drop that shows one of five child items (bullet, score, energy, HP or skill) and plays
 * a bounce trigger. It returns itself to SpawnController after 10 seconds unless the player picks
 * it up first. A pickup applies the matching effect through FireController, ScoreController or
 * PlayerController, or picks a random skill, and then returns the drop at once.
 */
using UnityEngine;

public class ItemDropScript : MonoBehaviour
{
	public GameObject mainGroup;
	public Animator animator;
	public ItemType itemType = ItemType.BULLET;
	public ItemBulletScript itemBullet;
	public ItemScoreScript itemScore;
	public ItemScoreScript itemEnergy;
	public ItemScoreScript itemHp;
	public ItemScoreScript itemSkill;
	public int amount;

	public ItemDropScript ()
	{

	}

	/// <summary>
	/// bounce is an Animator trigger name; each Active method sets itemType before the pickup code
	/// reads it.
	/// </summary>
	public void ActiveBullet (EnemyColor _color, string bounce)
	{
		itemType = ItemType.BULLET;
		itemBullet.Active(_color);
		itemScore.Hide();
		itemEnergy.Hide();
		itemHp.Hide();
		itemSkill.Hide();
		mainGroup.SetActive(true);
		animator.SetTrigger(bounce);
		SetResetDrop();
	}

	public void ActiveScore (string bounce, int _score)
	{
		amount = _score;
		itemType = ItemType.SCORE;
		itemBullet.Hide();
		itemEnergy.Hide();
		itemHp.Hide();
		itemSkill.Hide();
		itemScore.Active();
		mainGroup.SetActive(true);
		animator.SetTrigger(bounce);
		SetResetDrop();
	}

	public void ActiveEnergy (string bounce, int _amount)
	{
		amount = _amount;
		itemType = ItemType.ENERGY;
		itemBullet.Hide();
		itemScore.Hide();
		itemHp.Hide();
		itemSkill.Hide();
		itemEnergy.Active();
		mainGroup.SetActive(true);
		animator.SetTrigger(bounce);
		SetResetDrop();
	}

	public void ActiveHP (string bounce, int _amount)
	{
		amount = _amount;
		itemType = ItemType.HP;
		itemBullet.Hide();
		itemScore.Hide();
		itemHp.Active();
		itemEnergy.Hide();
		itemSkill.Hide();
		mainGroup.SetActive(true);
		animator.SetTrigger(bounce);
		SetResetDrop();
	}

	public void ActiveSkill (string bounce, int _amount)
	{
		amount = _amount;
		itemType = ItemType.SKILL;
		itemBullet.Hide();
		itemScore.Hide();
		itemHp.Hide();
		itemEnergy.Hide();
		itemSkill.Active();
		mainGroup.SetActive(true);
		animator.SetTrigger(bounce);
		SetResetDrop();
	}

	/// <summary>
	/// Schedules the automatic return by method name, so the string must match ResetItemDrop
	/// exactly.
	/// </summary>
	void SetResetDrop ()
	{
		Invoke("ResetItemDrop", 10f);
	}

	void ResetItemDrop ()
	{
		SpawnController.Instance.ResetItemDrop(this);
	}

	void Start ()
	{
	
	}

	void Update ()
	{
	
	}

	void OnTriggerEnter (Collider other)
	{
		Debug.Log("OnTriggerEnter: " + other.tag);
		if(other.tag == "Player")
		{
			// A bullet drop ignores the player while FireController.changeColorDelayTime is above
			// zero and stays in place to be touched again.
			if(itemType == ItemType.BULLET && FireController.Instance.changeColorDelayTime > 0f) return;
			ParticleController.Instance.ShowParticle(ParticleType.PickUpOrMiniDie, gameObject);
			SoundController.Instance.PlaySFX(PlayerController.Instance.currentPlayer, CharacterSoundType.item);
			if(itemType == ItemType.BULLET)
			{
				// A bullet pickup changes the bullet color, adds a fixed 100 points and also
				// resets the drop in StartBulletController.
				FireController.Instance.ChangeBulletColor(itemBullet.currentColor);
				ScoreController.Instance.AddScore(100, transform.position);
				StartBulletController.Instance.ResetBullet(this);
				SoundController.Instance.PlaySFX(PlayerController.Instance.currentPlayer, CharacterSoundType.getBullet);
			}
			else if(itemType == ItemType.SCORE)
			{
				// The score drop starts score doubling and does not add its amount.
				ScoreController.Instance.StartScoreXTwo();
			}
			else if(itemType == ItemType.HP)
			{
				PlayerController.Instance.AddHP(amount);
				SoundController.Instance.PlaySFX(PlayerController.Instance.currentPlayer, CharacterSoundType.getSpecialItem);
			}
			else if(itemType == ItemType.ENERGY)
			{
				PlayerController.Instance.AddEnergy(amount);
				SoundController.Instance.PlaySFX(PlayerController.Instance.currentPlayer, CharacterSoundType.getSpecialItem);
			}
			else if(itemType == ItemType.SKILL)
			{
				ItemSkillSpecialController.Instance.RandomSkill();
				SoundController.Instance.PlaySFX(PlayerController.Instance.currentPlayer, CharacterSoundType.getSpecialItem);
			}
			if(itemType != ItemType.BULLET)
				ItemDropFXController.Instance.ActiveItem(transform.position, itemType);
			// Cancelling stops the 10-second timer from returning the drop a second time after
			// this pickup.
			CancelInvoke("ResetItemDrop");
			SpawnController.Instance.ResetItemDrop(this);
		}
	}

	/// <summary>
	/// Hides the item group; the particle plays only when the argument is a different drop.
	/// </summary>
	public void InActiveItem (ItemDropScript _itemDrop)
	{
		if(_itemDrop != this)
			ParticleController.Instance.ShowParticle(ParticleType.MiniDie, gameObject);
		mainGroup.SetActive(false);
	}
}
