/*
 * A pooled minion that hides behind a bush: the bush absorbs damage until it breaks, then its
 * break animation plays, the main HP takes over and the bush is hidden once the animation ends.
 * WaitAndMove picks a color and facing from the side it stands on and starts walking after a
 * delay. Walking off the screen or dying hands it back to MoeyeSpawnController.
 */
using UnityEngine;
public class MiniMoeyeController : EnemyController
{
	public UISpriteAnimation bushAnim;
	public UISprite bushSpr;
	public UISprite moeyeSpr;

	private bool isMove;
	public int bushHp = 100, maxBushHp = 100;
	private bool isBushAnimate;

	/// <summary>
	/// Runs on every reuse from the pool, restoring a full bush and a stopped minion.
	/// </summary>
	void OnEnable()
	{
		bushHp = maxBushHp;
		activeMainHp = false;
		isMove = false;
		bushAnim.gameObject.SetActive (true);
		bushAnim.enabled = false;
		bushSpr.spriteName = "Mini_01";
		isBushAnimate = false;
	}
	void OnDisable()
	{
		isMove = false;
	}

	public void WaitAndMove(float _time)
	{
		// Random.Range with ints excludes 4, so each of the three colors has one chance in three.
		switch (UnityEngine.Random.Range (1, 4)) 
		{
		case 1:
			moeyeSpr.spriteName = "red";
			break;
		case 2:
			moeyeSpr.spriteName = "yellow";
			break;
		case 3:
			moeyeSpr.spriteName = "blue";
			break;
		}

		if (transform.localPosition.x > 0) 
		{
			currentDir = Direction.LEFT;
			moeyeSpr.flip = UIBasicSprite.Flip.Nothing;
			bushSpr.flip = UIBasicSprite.Flip.Nothing;
		}
		else 
		{
			currentDir = Direction.RIGHT;
			moeyeSpr.flip = UIBasicSprite.Flip.Horizontally;
			bushSpr.flip = UIBasicSprite.Flip.Horizontally;
		}
		Invoke ("ActiveEnemy", _time);
	}
	private void ActiveEnemy()
	{
		isMove = true;
	}

	void Awake()
	{
		onDamage += OnThisDamage;
	}
	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{
		if (isMove) 
		{
			if (currentDir == Direction.LEFT) 
			{
				transform.localPosition += Vector3.left * speed;
				// The bound is half the screen width plus the sprite width plus 10; with an
				// 800-wide screen and a 60-wide sprite it is -470 here and 470 on the right.
				if (transform.localPosition.x < Screen.width * -0.5f  - (moeyeSpr.width + 10))
				{
					MoeyeSpawnController.Instance.ResetEnemy (this);
				}
			}
			else 
			{
				transform.localPosition += Vector3.right * speed;
				if (transform.localPosition.x > Screen.width * 0.5f + (moeyeSpr.width + 10))
				{
					MoeyeSpawnController.Instance.ResetEnemy (this);
				}
			}
		}


		if (isBushAnimate) 
		{
			if (!bushAnim.isPlaying)
			{
				bushAnim.gameObject.SetActive (false);
				isBushAnimate = false;
			}
		}
	}
		
	private void OnThisDamage(int _damage)
	{
		if (!activeMainHp) 
		{
			// Damage beyond what the bush has left is dropped: 100 bush HP under 30-damage hits
			// goes 70, 40, 10, then clamps to 0 on the fourth.
			bushHp -= _damage;
			if (bushHp <= 0) 
			{
				bushHp = 0;
				activeMainHp = true;
				bushAnim.enabled = true;
				bushAnim.ResetToBeginning ();
				isBushAnimate = true;
			}
		}
		else 
		{
			// hp is only read here, not reduced.
			if (hp <= 0)
			{
				bushHp = maxBushHp;
				activeMainHp = false;
				isMove = false;
				MoeyeSpawnController.Instance.ResetEnemy (this);
			}

		}
	}
}
