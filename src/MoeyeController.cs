/*
 * Drives the Moeye boss's look and movement by switching between four child objects, one per
 * state, with ChangeAnimation turning off the others and turning on the one asked for. MoveTo
 * tweens the boss to a point over two seconds and turns it to face based on which side it ends on.
 * CallHand plays the down animation; LateUpdate waits for it to end, then asks MoeyeHandController
 * for hands on the side the boss stands. That controller's callback switches to the up animation,
 * which LateUpdate returns to idle. The M and H keys trigger a move and a hand call.
 */
using UnityEngine;
public class MoeyeController : EnemyController
{
    public enum Direction
    {
        LEFT, RIGHT, UP, DOWN, NONE
    }
    public class MoeyeDirection
    {
        public Direction horizontal = Direction.NONE;
        public Direction vertical = Direction.NONE;
    }
    public enum State
    {
        IDLE, MOVE, DOWN, UP
    }

    private static MoeyeController instance;
    private Vector3 moveSpeed = Vector3.zero;

    private State currentState;
    public MoeyeDirection dir = new MoeyeDirection();

    public GameObject group;

    public GameObject idle, move, down, up;
    public UISpriteAnimation downAnim, upAnim;

    private Vector3 tg;
    private bool isMoving;
    private TweenPosition tweenPos;

    private bool isCallHand;

    public static MoeyeController Instance
    {
        get
        {
            return instance;
        }
    }
    void Awake()
    {
        onDamage += OnThisDamage;
        // activeMainHp starts true, so the boss has no bush stage like the minions.
        activeMainHp = true;
        instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        move.SetActive(false);
        down.SetActive(false);
        up.SetActive(false);
        idle.SetActive(true);

    }
    void LateUpdate()
    {
        if (Input.GetKeyUp (KeyCode.M)) 
        {
            MoveTo (new Vector3 (-358, 189, 0));
        }
        if (Input.GetKeyUp (KeyCode.H))
        {
            CallHand ();
        }

        if (isCallHand) 
        {
            if (!downAnim.isPlaying) 
            {
                isCallHand = false;
                // Hands come from the right when the boss stands right of center (x > 0),
                // otherwise from the left.
                if (transform.localPosition.x > 0) 
                {
                    MoeyeHandController.Instance.CallHand (2, MoveDirection.RIGHT);
                }
                else 
                {
                    MoeyeHandController.Instance.CallHand (2, MoveDirection.LEFT);
                }
            }
        }
        if (currentState == State.UP) 
        {
            if (!upAnim.isPlaying) 
            {
                ChangeAnimation (State.IDLE);
            }
        }
    }

    private void OnThisDamage(int _damage)
    {

    }
    public void WaitAndMove(float _time)
    {
    }

    public void MoveTo(Vector3 _tg)
    {
        tg = _tg;
        ChangeAnimation (State.MOVE);
        move.SetActive(true);
        tweenPos = TweenPosition.Begin (gameObject, 2, tg);
        // The handler is added only while the tween's finish list is empty, so repeated moves
        // don't register OnMoveFinished more than once.
        if (tweenPos.onFinished.Count == 0) 
        {
            EventDelegate.Add (tweenPos.onFinished, OnMoveFinished);
        }
    }
    private void OnMoveFinished()
    {
        if (transform.localPosition.x > 0) 
        {
            // Vector3.down * 180 is a -180 degree turn around Y, which mirrors the group to face
            // the other way when the boss ends right of center.
            group.transform.localEulerAngles = Vector3.down * 180;
        }
        else 
        {
            group.transform.localEulerAngles = Vector3.zero;
        }
        ChangeAnimation (State.IDLE);
    }

    public void CallHand()
    {
        isCallHand = true;
        ChangeAnimation(State.DOWN);
    }

    public void ChangeAnimation(State state)
    {
        if (state != State.IDLE) 
        {
            idle.SetActive (false);
        }
        // Any state other than DOWN clears isCallHand, so leaving the down animation early cancels
        // the pending hand call.
        if (state != State.DOWN) 
        {
            isCallHand = false;
            down.SetActive (false);
        }
        if (state != State.MOVE) 
        {
            move.SetActive(false);
        }
        if (state != State.UP)
        {
            up.SetActive (false);
        }

        switch (state) 
        {
        case State.IDLE:
            idle.SetActive (true);
            break;

        case State.DOWN:
            down.SetActive (true);
            // Restarting the animation makes isPlaying true again, which the LateUpdate checks
            // rely on.
            downAnim.ResetToBeginning ();
            break;
        
        case State.MOVE:
            move.SetActive(true);
            break;

        case State.UP:
            up.SetActive (true);
            upAnim.ResetToBeginning ();
            break;
        }
        currentState = state;
    }

}
