/*
 * Owns the row of hands under a grid: it collects and hides them at start. CallHand then starts
 * every hand with a 0.5 second stagger from one edge. The hand with the longest delay gets the
 * callback that puts the Moeye boss into its up animation. It also holds the damage value the
 * hands deal.
 */
using UnityEngine;
using System.Collections.Generic;
public class MoeyeHandController : MonoBehaviour
{
    private static MoeyeHandController instance;
    public static MoeyeHandController Instance
    {
        get
        {
            return instance;
        }
    }

    public int damage = 20;

    private List<MoeyeHandAnimScript> handAnimList;
    public UIGrid grid;
    // Use this for initialization
    void Awake ()
    {
        instance = this;
    }
	
	void Start ()
    {
        handAnimList = new List<MoeyeHandAnimScript>(grid.gameObject.GetComponentsInChildren<MoeyeHandAnimScript>());

        foreach (MoeyeHandAnimScript hand in handAnimList)
        {
            hand.gameObject.SetActive(false);
        }
    }

    void Update ()
    {
    }

    public void CallHand(int wave, MoveDirection dir)
    {
        if (dir == MoveDirection.LEFT)
        {
            for (int i = 0; i < handAnimList.Count; i++)
            {
                if (i < handAnimList.Count - 1)
                {
                    // Delays grow from index 0: with four hands they are 0, 0.5, 1.0 and 1.5
                    // seconds, and index 3 carries the callback.
                    handAnimList[i].CallHand(wave, i * 0.5f);
                }
                else
                {
                    handAnimList[i].CallHand(wave, i * 0.5f, CallHandCallback);
                }
            }
        }
        else if (dir == MoveDirection.RIGHT)
        {
            for (int i = handAnimList.Count - 1; i >= 0; i--)
            {
                if (i > 0)
                {
                    // Mirrored order: with four hands index 3 starts at once and index 0 after 1.5
                    // seconds, so the callback again sits on the last hand to start.
                    handAnimList[i].CallHand(wave, (handAnimList.Count - 1 - i) * 0.5f);
                }
                else
                {
                    handAnimList[i].CallHand(wave, (handAnimList.Count - 1 - i) * 0.5f, CallHandCallback);
                }
            }
        }
    }

    private void CallHandCallback()
    {
		Debug.Log ("Finish");
        MoeyeController.Instance.ChangeAnimation(MoeyeController.State.UP);
    }
}
