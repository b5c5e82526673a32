/*
 * Picks boss target positions from inspector lists: RandomMovePath returns a random movement
 * point, and RandomPath picks one of two modes that GetNextPath then follows. Mode 1 returns the
 * same random step every time; mode 2 steps through the list from index 1 and wraps.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossPathManager : MonoBehaviour
{
    private static BossPathManager instance;
    public static BossPathManager Instance
    {
        get { return instance; }
    }

    public List<GameObject> posStepList = new List<GameObject>();
    public List<GameObject> movePosStepList = new List<GameObject>();
    private int path;
    private int currentIndex = -1;

    private void Awake()
    {
        instance = this;
    }

    public GameObject RandomMovePath()
    {
        return movePosStepList[Random.Range(0, movePosStepList.Count)];
    }

    public void RandomPath()
    {
        // The integer Random.Range leaves out its upper bound, so path is 1 or 2.
        path = Random.Range(1, 3);
        if(path == 1)
        {
            currentIndex = Random.Range(0, posStepList.Count);
        }
        else if(path == 2)
        {
            currentIndex = 1;
        }
    }

    public GameObject GetNextPath()
    {
        if(path == 1)
        {
            return posStepList[currentIndex];
        }
        else if(path == 2)
        {
            // With three steps, mode 2 returns steps 1, 2, 0, 1 and so on.
            if (currentIndex >= posStepList.Count)
                currentIndex = 0;
            return posStepList[currentIndex++];
        }
        // Reached before RandomPath is first called, when path is still 0.
        return posStepList[0];
    }
}
