/*
 * Runs the Moeye stone attack. A door on the chosen side opens, a stone is sent from it to each
 * position object 0.8 seconds apart, and the last stone's callback swaps the open door for its
 * closing animation. Start builds one pooled stone per position under parentObj, and ResetStone
 * returns each stone to that parent and counts the returns. LateUpdate hides the closing door once
 * it finishes, and the S key triggers a left-side attack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class MoeyeStoneController : MonoBehaviour
{
    private static MoeyeStoneController instance;
    public static MoeyeStoneController Instance
    {
        get
        {
            return instance;
        }
    }

    public GameObject stonePF;
    public GameObject parentObj;
    public GameObject stonePanel;
    public List<GameObject> positionObjList = new List<GameObject>();
    public TweenRotation tweenRotation;
    public UISpriteAnimation leftOpenStone, leftCloseStone, rightOpenStone, rightCloseStone;
    private bool isShowCloseStone;
    private int cntStoneBack = 0;
    List<MoeyeStoneScript> moeyeStoneList = new List<MoeyeStoneScript>();

    void Awake()
    {
        instance = this;
    }
	// Use this for initialization
	void Start ()
    {
        leftOpenStone.gameObject.SetActive(false);
        leftCloseStone.gameObject.SetActive(false);

        rightOpenStone.gameObject.SetActive(false);
        rightCloseStone.gameObject.SetActive(false);

        // One stone per position object, so the two lists line up by index.
        for (int i = 0; i < positionObjList.Count; i++)
        {
            GameObject obj = NGUITools.AddChild(parentObj, stonePF);

            moeyeStoneList.Add (obj.GetComponent<MoeyeStoneScript> ());

            obj.SetActive(false);
        }
    }
	
	// Update is called once per frame
	void LateUpdate ()
    {
        if (Input.GetKeyUp(KeyCode.S))
        {
            CallStone(MoveDirection.LEFT);
        }
        if (isShowCloseStone)
        {
            if (leftCloseStone.gameObject.activeSelf)
            {
                if (!leftCloseStone.isPlaying)
                {
                    leftCloseStone.gameObject.SetActive(false);
                    isShowCloseStone = false;
                }
            }
            else if (rightCloseStone.gameObject.activeSelf)
            {
                if (!rightCloseStone.isPlaying)
                {
                    rightCloseStone.gameObject.SetActive(false);
                    isShowCloseStone = false;
                }
            }

        }

    }

    public void CallStone(MoveDirection dir)
    {
        StartCoroutine(AnimateStone(dir));
    }

    IEnumerator AnimateStone(MoveDirection dir)
    {
        // Reset for each attack, so ResetStone counts the returns of this run only.
        cntStoneBack = 0;
        UISpriteAnimation openAnim;
        UISpriteAnimation closeAnim;
        if (dir == MoveDirection.LEFT)
        {
            openAnim = leftOpenStone;
            closeAnim = leftCloseStone;
        }
        else
        {
            openAnim = rightOpenStone;
            closeAnim = rightCloseStone;
        }

        openAnim.gameObject.SetActive(true);
        openAnim.ResetToBeginning();
        // One frame passes before the isPlaying loop, which then waits until the open animation
        // has ended.
        yield return null;
        while (openAnim.isPlaying)
        {
            yield return null;
        }

        // The rotation tween is enabled on the first attack and left running.
        if (!tweenRotation.enabled)
        {
            tweenRotation.enabled = true;
        }
        for (int i = 0; i < moeyeStoneList.Count; i++)
        {
            if (i < moeyeStoneList.Count - 1)
            {
                moeyeStoneList[i].MoveTo(positionObjList[i], openAnim.gameObject, null);
            }
            else
            {
                moeyeStoneList[i].MoveTo(positionObjList[i], openAnim.gameObject, CloseStone);
            }
            // With five positions the last stone starts 3.2 seconds after the first.
            yield return new WaitForSeconds(0.8f);

        }
    }

    private void CloseStone()
    {
        // The side is read back from which open door is active; if both were active, the left one
        // would close.
        if (leftOpenStone.gameObject.activeSelf)
        {
            leftOpenStone.gameObject.SetActive(false);
            leftCloseStone.gameObject.SetActive(true);
            leftCloseStone.ResetToBeginning();
        }
        else
        {
            rightOpenStone.gameObject.SetActive(false);
            rightCloseStone.gameObject.SetActive(true);
            rightCloseStone.ResetToBeginning();
        }

        isShowCloseStone = true;
    }

    public void ResetStone(MoeyeStoneScript moeyeStone)
    {
        moeyeStone.gameObject.SetActive (false);
        moeyeStone.transform.parent = parentObj.transform;
        moeyeStone.transform.localPosition = Vector3.zero;
        cntStoneBack++;
        // When every stone has returned, the only action is a log message.
        if (cntStoneBack == moeyeStoneList.Count)
        {
            Debug.Log ("Finish");
        }
    }
}
