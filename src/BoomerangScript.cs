/*
 * Flies a spinning boomerang in local space, damaging the player on contact and reporting through
 * a callback when its flight ends. Active picks one of two patterns at random. Type 0 flies left
 * to x 0, then right back to its start. Type 1 flies left to x 0, holds for 3 seconds, grows to
 * 1.5 scale over 1 second, flies left past 1.25 screen widths, resets its scale, then flies right
 * back to its start. Reaching the start x calls InActive.
 */
using UnityEngine;
using UnityEngine.Events;

public class BoomerangScript : MonoBehaviour
{
	private TweenRotation tweenRot;
	private bool isActive;
	public EnemyBulletScript.Direction direction;
	private Vector3 startPos;
	private float cntTime;
	private int state;
	private float speed = 15f;
	private int damage = 2;
	private UnityEvent resetCallback = new UnityEvent();

	private int activeType = 1;

	public void Active(int _dmg, Vector3 _startPos, UnityAction callback)
	{
		state = 0;
		// The integer Random.Range(0, 2) returns only 0 or 1.
		activeType = Random.Range(0, 2);
		Debug.Log("Active Boomerange type: " + activeType);
		// Speed is in local units per frame, not per second. For example, a Move of 10 gives 15
		// units each frame.
		speed = SpawnController.Instance.CurrentEnemyData.Move * 1.5f;
		this.damage = _dmg;
		resetCallback.RemoveAllListeners();
		resetCallback.AddListener(callback);
		startPos = _startPos;
		transform.localPosition = startPos;
		isActive = true;
		this.direction = EnemyBulletScript.Direction.LEFT;
		// The looping spin tween is created on the first activation only and reused for later
		// throws.
		if (tweenRot == null)
		{
			tweenRot = TweenRotation.Begin(gameObject, 1f, Quaternion.AngleAxis(359f, Vector3.forward));
			tweenRot.style = UITweener.Style.Loop;
		}
	}

	public void InActive()
	{
		if (resetCallback != null)
		{
			// The callback runs only during gameplay, but listeners are cleared either way, so an
			// old callback cannot fire on a later throw.
			if (GamePlayController.Instance.state == GamePlayState.GAMEPLAY)
			{
				resetCallback.Invoke();
			}
			resetCallback.RemoveAllListeners();
		}
		isActive = false;
		transform.localPosition = Vector3.up * 100000f;
	}

	private void Update()
	{
		if (this.isActive)
		{
			if (direction == EnemyBulletScript.Direction.RIGHT)
			{
				transform.localPosition += Vector3.right * speed;
				// Flight ends once the boomerang is back at or past its starting x.
				if (transform.localPosition.x >= startPos.x)
				{
					InActive();
				}
			}
			else if (direction == EnemyBulletScript.Direction.LEFT)
			{
				transform.localPosition += Vector3.left * speed;
				if (activeType == 0)
				{
					if (transform.localPosition.x <= 0)
					{
						direction = EnemyBulletScript.Direction.RIGHT;
					}
				}
				else
				{
					if (state == 0)
					{
						if (transform.localPosition.x <= 0f)
						{
							cntTime = 0f;
							direction = EnemyBulletScript.Direction.DOWN;
						}
					}
					else if (state == 2)
					{
						if (transform.localPosition.x < NGUITools.screenSize.x * -1.25f)
						{
							transform.localScale = Vector3.one;
							direction = EnemyBulletScript.Direction.RIGHT;
						}
					}
				}
			}
			else if (direction == EnemyBulletScript.Direction.DOWN)
			{
				cntTime += Time.deltaTime;
				if (state == 0)
				{
					if (cntTime >= 3f)
					{
						// Subtracting the threshold instead of zeroing keeps the leftover frame
						// time for the next phase.
						cntTime -= 3f;
						TweenScale.Begin(gameObject, 1f, Vector3.one * 1.5f);
						state++;
					}
				}
				else if (state == 1)
				{
					if (cntTime >= 1f)
					{
						direction = EnemyBulletScript.Direction.LEFT;
						cntTime--;
						state++;
					}
				}
			}
		}
	}

	protected virtual void OnTriggerEnter(Collider other)
	{
		if (!isActive)
		{
			return;
		}

		// Wall tags are ignored, so the boomerang passes through walls. A player hit does not end
		// the flight.
		if (other.tag == "Floor" || other.tag == "Top" || other.tag == "Left" || other.tag == "Right")
		{
		}
		else if (other.tag == "Player")
		{
			PlayerController.Instance.OnDamage(damage, this.gameObject);
		}
	}
}
