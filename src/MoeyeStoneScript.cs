using UnityEngine;
/// <summary>
/// A stone the Moeye boss throws: it comes out of the open portal and flies to its place, then
/// calls back.
/// </summary>
public class MoeyeStoneScript : MonoBehaviour
{
    public delegate void MoveCallback();

    public float moveTime = 1f;
    private MoveCallback moveCallback;

    public void MoveTo(GameObject target, GameObject openObj, MoveCallback callback)
    {
        moveCallback = callback;
        transform.position = openObj.transform.position;
        gameObject.SetActive(true);
        TweenPosition tween = TweenPosition.Begin(gameObject, moveTime, target.transform.position, true);
        // The tween is reused by every throw, so the finish handler is added once.
        if (tween.onFinished.Count == 0)
        {
            EventDelegate.Add(tween.onFinished, OnMoveFinished);
        }
    }

    private void OnMoveFinished()
    {
        if (moveCallback != null)
        {
            moveCallback();
        }
    }
}
