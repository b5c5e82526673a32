/*
 * Plays one hand attack. CallHand stores a wave count, delay and optional callback, then Call
 * shows the object and restarts its sprite animation. While active, LateUpdate resizes the box
 * collider to match each animation frame and replays the animation until the waves are done. It
 * then invokes the callback and hides itself. Touching the player deals MoeyeHandController's
 * damage.
 */
using UnityEngine;
using System.Collections.Generic;
public class MoeyeHandAnimScript : MonoBehaviour
{
    public delegate void HandStopCallback();

    private HandStopCallback handCallback;

    public UISpriteAnimation handAnim;
	public BoxCollider handCollider;
    public float delay;
    public int wave, cnt;

    private bool isCall;

    public List<Vector3> colliderSizeList, colliderPositionList;
	// Use this for initialization
	void Awake ()
    {
        SetHand();
    }
	
    void SetHand()
    {
        if (handAnim == null)
        {
            handAnim = gameObject.GetComponent<UISpriteAnimation>();
			handCollider = gameObject.GetComponent<BoxCollider> ();
        }
    }
	void Start ()
    {
	}
	
	// Update is called once per frame
	void LateUpdate ()
    {
        if (isCall)
        {
			// The current frame index picks the collider size and center, so both lists need an
			// entry for every animation frame.
			handCollider.size = colliderSizeList [handAnim.Index];
			handCollider.center = colliderPositionList [handAnim.Index];
            if (!handAnim.isPlaying)
            {
                // cnt counts replays, so the animation plays wave + 1 times in all; with wave 2 it
                // plays three times.
                if (cnt == wave)
                {
                    cnt = 0;
                    isCall = false;
                    if (handCallback != null)
                    {
                        handCallback.Invoke();
                    }
                    gameObject.SetActive(false);
                }
                else 
                {
                    handAnim.ResetToBeginning();
                    handAnim.Play();
                    cnt++;
                }
            }
        }
    }
    public void CallHand(int _wave, float _delay, HandStopCallback callback = null)
    {
        // When the components are not yet cached, they are fetched with the object briefly active,
        // and it is hidden again.
        if (handAnim == null)
        {
            gameObject.SetActive(true);
            handAnim = gameObject.GetComponent<UISpriteAnimation>();
			handCollider = gameObject.GetComponent<BoxCollider> ();
            gameObject.SetActive(false);
        }
        cnt = 0;
        wave = _wave;
        delay = _delay;
        handCallback = callback;

        if (delay == 0)
        {
            Call();
        }
        else 
        {
            // Invoke by name relies on the method staying named "Call".
            Invoke("Call", _delay);
        }
    }

    private void Call()
    {
        gameObject.SetActive(true);
        handAnim.enabled = true;
        handAnim.ResetToBeginning();
        isCall = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            PlayerController.Instance.OnDamage(MoeyeHandController.Instance.damage, gameObject);
        }
    }
}
