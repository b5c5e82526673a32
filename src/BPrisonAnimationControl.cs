/*
 * Shows a prison's sprite animations so that only the one for the requested state is active,
 * restarting it from its first frame, and toggles a barrier sprite. Die stores a callback and
 * enters the DIE state. LateUpdate then adds up unpaused frame time and fires that callback once,
 * about one second later.
 */
using UnityEngine;

public class BPrisonAnimationControl : MonoBehaviour {

    public UISpriteAnimation up;
    public UISpriteAnimation down;
    public UISpriteAnimation hurt;
    public UISpriteAnimation die;

    public UISpriteAnimation def;

    public UISprite barrier;
    public BRPrisonState currentState;

    /// <summary>
    /// Set by the DIE case and cleared when the death timer fires, so each DIE change fires the
    /// stored callback at most once.
    /// </summary>
    private bool isDie = false;
    private float cntDieTime = 0f;
    private System.Action onDieCallback;

    public enum BRPrisonState { UP, DOWN, HURT, DIE }

    void Awake()
    {
        currentState = BRPrisonState.UP;
        up.gameObject.SetActive(true);
        down.gameObject.SetActive(false);
        hurt.gameObject.SetActive(false);
        die.gameObject.SetActive(false);
        def.gameObject.SetActive(false);
    }

    void LateUpdate()
    {
        // Paused frames add no time, so a pause stretches the one-second death delay.
        if (PauseController.Instance.isPause) return;
        if (currentState == BRPrisonState.DIE && isDie && cntDieTime < 1f)
        {
            cntDieTime += Time.deltaTime;
            // With 60 fps frames of about 0.0167 s, this is reached after roughly 60 unpaused
            // frames, and the counter returns to 0 for the next death.
            if (cntDieTime >= 1f)
            {
                isDie = false;
                cntDieTime = 0f;
                if (onDieCallback != null)
                    onDieCallback();
            }
        }
    }

    public void ChangeAnimation(BRPrisonState state)
    {
        // Every animation but the target is switched off. The def sprite is left alone here, and
        // only HideDef turns it off.
        if(state!= BRPrisonState.UP)
            this.up.gameObject.SetActive(false);
        if (state != BRPrisonState.DOWN)
            this.down.gameObject.SetActive(false);
        if (state != BRPrisonState.HURT)
            this.hurt.gameObject.SetActive(false);
        if (state != BRPrisonState.DIE)
            this.die.gameObject.SetActive(false);

        switch (state)
        {
            case BRPrisonState.UP:
                this.up.gameObject.SetActive(true);
                // Only UP has looping forced off. The other animations keep their own loop
                // setting.
                this.up.loop = false;
                this.up.ResetToBeginning();
                break;

            case BRPrisonState.DOWN:
                this.down.gameObject.SetActive(true);
                this.down.ResetToBeginning();
                break;

            case BRPrisonState.HURT:
                this.hurt.gameObject.SetActive(true);
                this.hurt.ResetToBeginning();
                break;

            case BRPrisonState.DIE:
                this.die.gameObject.SetActive(true);
                this.die.ResetToBeginning();
                // Calling ChangeAnimation(DIE) directly also starts the timer, firing whatever
                // callback Die last stored, if any.
                isDie = true;
                break;
        }
        currentState = state;
    }

    public void ShowBarrier()
    {
        this.barrier.gameObject.SetActive(true);
    }

    public void HideBarrier()
    {
        this.barrier.gameObject.SetActive(false);
    }

    public void Die(System.Action callback)
    {
        // A second Die call replaces a pending callback rather than adding another.
        onDieCallback = callback;
        ChangeAnimation(BRPrisonState.DIE);
    }

    public void HideDef()
    {
        def.gameObject.SetActive(false);
    }
}
