/*
 * Moves a pooled bullet a fixed distance each frame in one of four directions and hands it back
 * through a callback. ResetFire disables the bullet and then calls the callback given to Active.
 * It is reached when the bullet leaves the screen bounds, touches the wall tag paired with its
 * direction, or hits the player. The short Active overload always flies left; the longer one takes
 * a direction and can rotate the sprite for vertical flight.
 */
using UnityEngine;

public class EnemyBulletScript : MonoBehaviour
{
	public delegate void SuccessCallback(EnemyBulletScript _ebCo);
	/// <summary>
	/// Replaced on each Active call. ResetFire calls it directly, so a bullet must be activated
	/// with a callback before it can finish.
	/// </summary>
	private SuccessCallback resetFireCallback;

	public enum Direction
	{
		LEFT = 0,
		RIGHT = 1,
		UP = 2,
		DOWN = 3
	}

	public Direction direction;
	public int damage;
	public UISprite bulletSpr;

	private bool isMove;
	public UISprite normalSpr;
	public float speed = 10f;

	private void Start()
	{
	}

	private void LateUpdate()
	{
		// Movement runs in LateUpdate at speed units per frame, 10 by default.
		if (isMove)
		{
			if (this.direction == Direction.RIGHT)
			{
				transform.localPosition += Vector3.right * this.speed;
				// The bounds are screenSize in local units on each side. For example, with a width
				// of 1280 a bullet resets past x 1280 going right or below -1280 going left.
				if (transform.localPosition.x > NGUITools.screenSize.x)
				{
					ResetFire();
				}
			}
			else if (this.direction == Direction.LEFT)
			{
				transform.localPosition += Vector3.left * this.speed;
				if (transform.localPosition.x < NGUITools.screenSize.x * -1f)
				{
					ResetFire();
				}
			}
			else if (this.direction == Direction.DOWN)
			{
				transform.localPosition += Vector3.down * this.speed;
				if (transform.localPosition.y < NGUITools.screenSize.y * -1f)
				{
					ResetFire();
				}
			}
			else if (this.direction == Direction.UP)
			{
				transform.localPosition += Vector3.up * this.speed;
				if (transform.localPosition.y > NGUITools.screenSize.y)
				{
					ResetFire();
				}
			}
		}
	}

	private void ResetFire()
	{
		Disable();
		resetFireCallback(this);
	}

	protected virtual void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Floor" || other.tag == "Top" || other.tag == "Left" || other.tag == "Right")
		{
			CheckResetFire(other.tag);
		}
		else if (other.tag == "Player")
		{
			PlayerController.Instance.OnDamage(this.damage, gameObject);
			ResetFire();
		}
	}

	private void CheckResetFire(string tag)
	{
		// Each direction resets on exactly one wall tag: UP on Floor, DOWN on Top, LEFT on Right,
		// RIGHT on Left. Contact with any other wall is ignored.
		if (this.direction == Direction.UP && tag == "Floor")
		{
			ResetFire();
		}
		else if (this.direction == Direction.DOWN && tag == "Top")
		{
			ResetFire();
		}
		else if (this.direction == Direction.LEFT && tag == "Right")
		{
			ResetFire();
		}
		else if (this.direction == Direction.RIGHT && tag == "Left")
		{
			ResetFire();
		}
	}

	public void Active(string _spriteName, int _dmg, SuccessCallback callback)
	{
		// The collider is turned back on because Disable switched it off.
		GetComponent<Collider>().enabled = true;
		resetFireCallback = callback;
		if (!string.IsNullOrEmpty(_spriteName))
		{
			normalSpr.spriteName = _spriteName;
		}
		// This overload always flies left and clears any sprite rotation left over from a vertical
		// shot.
		this.direction = Direction.LEFT;
		normalSpr.transform.localEulerAngles = Vector3.zero;
		this.damage = _dmg;
		isMove = true;
	}

	public void Active(string _spriteName, int _dmg, Direction _dir, SuccessCallback callback, bool _isNeedRotation = true)
	{
		direction = _dir;
		GetComponent<Collider>().enabled = true;
		resetFireCallback = callback;
		if (!string.IsNullOrEmpty(_spriteName))
		{
			normalSpr.spriteName = _spriteName;
		}
		if (_isNeedRotation)
		{
			// Vertical directions turn the sprite 90 degrees; horizontal directions, or
			// _isNeedRotation false, leave it unrotated.
			if (direction == Direction.UP || direction == Direction.DOWN)
			{
				normalSpr.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
			}
			else
			{
				normalSpr.transform.localEulerAngles = Vector3.zero;
			}
		}
		else
		{
			normalSpr.transform.localEulerAngles = Vector3.zero;
		}


		damage = _dmg;
		isMove = true;
	}

	public void Disable()
	{
		GetComponent<Collider>().enabled = false;
		// Parks the bullet far above the play area, stops movement, and turns the collider off so
		// the parked bullet triggers nothing.
		transform.localPosition = Vector3.up * 100000f;
		isMove = false;
	}

}
