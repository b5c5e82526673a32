/*
 * Shows one hero model in the lobby and hides the others, then loops it: idle, a random up or down
 * animation after 4 to 6 seconds, and back to idle 2 seconds later.
 */
using UnityEngine;

public class LobbyShowHeroScript : MonoBehaviour
{	
	public CharacterAnimationControl pajoy;
	public CharacterAnimationControl hrk;
	public CharacterAnimationControl nak;

	public CharacterAnimationControl noon;
	public CharacterAnimationControl bear;

	private CharacterAnimationControl currentHero;

	void Start ()
	{
	
	}
	
	void Update ()
	{	
	}

	public void ActiveHero(PlayerType _type)
	{
		// Cancels pending timers so repeated calls don't stack animation loops.
		if (IsInvoking("ChangeAnim"))
		{
			CancelInvoke("ChangeAnim");
		}
		if (IsInvoking("BackToIdle"))
		{
			CancelInvoke("BackToIdle");
		}

		if (_type != PlayerType.pajoy)
		{
			pajoy.gameObject.SetActive(false);
		}
		else
		{
			currentHero = pajoy;
			pajoy.gameObject.SetActive(true);
			pajoy.ChangeAnimation(CharacterAnimState.idle);
		}

		if (_type != PlayerType.noon)
		{
			noon.gameObject.SetActive(false);
		}
		else
		{
			currentHero = noon;
			noon.gameObject.SetActive(true);
			noon.ChangeAnimation(CharacterAnimState.idle);
		}

		if (_type != PlayerType.heartrocker)
		{
			hrk.gameObject.SetActive(false);
		}
		else
		{
			currentHero = hrk;
			hrk.gameObject.SetActive(true);
			hrk.ChangeAnimation(CharacterAnimState.idle);
		}

		if (_type != PlayerType.nak)
		{
			nak.gameObject.SetActive(false);
		}
		else
		{
			currentHero = nak;
			nak.gameObject.SetActive(true);
			nak.ChangeAnimation(CharacterAnimState.idle);
		}

		// The bear model is optional; when unassigned it is skipped.
		if (bear != null)
		{
			if (_type != PlayerType.bear)
			{
				bear.gameObject.SetActive(false);
			}
			else
			{
				currentHero = bear;
				bear.gameObject.SetActive(true);
				bear.ChangeAnimation(CharacterAnimState.idle);
			}
		}

		InvokeChangeAnim();
	}

	void InvokeChangeAnim()
	{
		Invoke("ChangeAnim",Random.Range(4f,6f));
	}

	void ChangeAnim()
	{
		// With no hero ever matched, no BackToIdle is scheduled and the loop stops.
		if (currentHero != null)
		{
			// The integer Range excludes 2, so ran is 0 or 1 and one of the two animations always
			// plays.
			int ran = Random.Range(0,2);
			if (ran == 0)
			{
				currentHero.ChangeAnimation(CharacterAnimState.up);
			}
			else if (ran == 1)
			{
				currentHero.ChangeAnimation(CharacterAnimState.down);
			}

			Invoke("BackToIdle",2.0f);
		}
	}

	void BackToIdle()
	{
		currentHero.ChangeAnimation(CharacterAnimState.idle);

		InvokeChangeAnim();
	}
}
