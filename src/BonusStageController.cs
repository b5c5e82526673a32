/*
 * Runs two kinds of bonus sequences that spawn pooled group objects on a panel one after another:
 * a full bonus stage started by ActiveBonus, and shorter in-game bonus runs that start on a timer.
 * Start fills two pools with parked copies of the prefabs. CreateBonusStage takes a random group
 * from the pool for the current mode, places it at the spawn point and activates it, and Update
 * spawns the next one once the last has moved far enough left. InActiveBonusGroup returns groups
 * to their pool and ends the sequence when enough were spawned and none is still active. Both
 * modes share cntGStage and lastBonusGActive.
 */
using UnityEngine;
using System.Collections.Generic;

public class BonusStageController : MonoBehaviour
{
    public delegate void SuccessedHandler();
	
	public enum BonusStageType
    {
        INGAME,
        BONUSSTAGE
    }
    public BonusStageType currentType;

    /// <summary>
    /// Stored by ActiveBonus and called from InActiveBonusGroup when the full bonus stage ends.
    /// </summary>
    private SuccessedHandler finishBonusStageCallback;

    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened controller.
    /// </summary>
    private static BonusStageController instance;
    public static BonusStageController Instance
    {
        get { return instance; }
    }
    public GameObject bonusStagePanelObj;
    public GameObject bonusSpawnObj;
	public List<GameObject> bonusStagePFList = new List<GameObject>();
    public List<GameObject> inGameBonusStagePFList = new List<GameObject>();

    /// <summary>
    /// Number of groups a full bonus stage spawns before it is allowed to finish.
    /// </summary>
    public int maxGroupPerStage = 5;
    /// <summary>
    /// Groups spawned in the current sequence; both start methods reset it to zero and
    /// CreateBonusStage adds one per spawn.
    /// </summary>
    public int cntGStage;
    private bool isBonusStage;

    /// <summary>
    /// Parked groups wait here; while on screen a group sits in activeBonusGroupList, and
    /// InActiveBonusGroup moves it back.
    /// </summary>
    private List<BonusGroupManager> bonusGroupList = new List<BonusGroupManager>();
    private List<BonusGroupManager> activeBonusGroupList = new List<BonusGroupManager>();
    /// <summary>
    /// Update reads its x position to space out spawns, so it must be set before either mode flag
    /// is checked there; both start methods call CreateBonusStage at once for that reason.
    /// </summary>
    private BonusGroupManager lastBonusGActive;

    private List<BonusGroupManager> inGameBonusGroupList = new List<BonusGroupManager>();
    private List<BonusGroupManager> activeInGameBonusGroupList = new List<BonusGroupManager>();
    private bool isInGameBonusStage;
    public float bonusGroupSpeed = 30;
    /// <summary>
    /// Delay in seconds before an in-game run starts, used both by StartDelayBonusInGame and after
    /// each run ends.
    /// </summary>
    public float ingameRandomDelay = 15;
    /// <summary>
    /// Bounds for ingameRandomCnt, both inclusive because the integer Random.Range in
    /// ActiveBonusInGame gets the maximum plus one.
    /// </summary>
    public int ingameMinRandomCnt = 3;
    public int ingameMaxRandomCnt = 4;
    private int ingameRandomCnt;

    public bool IsBonusStage
    {
        get { return isBonusStage; }
    }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Four copies of each prefab are made and parked at y = 100000, off the panel; with three
        // prefabs a pool starts with twelve groups.
        foreach(GameObject obj in bonusStagePFList)
        {
            for(int i = 0; i < 4; i++)
            {
                BonusGroupManager group = NGUITools.AddChild(bonusStagePanelObj, obj).GetComponent<BonusGroupManager>();
                group.transform.localPosition = Vector3.up * 100000;
                bonusGroupList.Add(group);
            }
        }
        foreach(GameObject obj in inGameBonusStagePFList)
        {
            for(int i = 0; i < 4; i++)
            {
                BonusGroupManager group = NGUITools.AddChild(bonusStagePanelObj, obj).GetComponent<BonusGroupManager>();
                group.transform.localPosition = Vector3.up * 100000;
                inGameBonusGroupList.Add(group);
            }
        }
    }

    private void Update()
    {
        // While paused nothing spawns, so spacing is kept when play resumes.
        if (PauseController.Instance.isPause)
            return;
        if (isBonusStage)
        {
            if(cntGStage < maxGroupPerStage)
            {
                // The next group spawns once the last one is at least 400 local units left of the
                // spawn point; with the spawn at x = 600 that is when it reaches x = 200 or less.
                if(lastBonusGActive.transform.localPosition.x <= bonusSpawnObj.transform.localPosition.x - 400)
                {
                    CreateBonusStage();
                }
            }
        }
        else if (isInGameBonusStage)
        {
            // In-game runs stop spawning at the random count drawn in ActiveBonusInGame instead of
            // maxGroupPerStage.
            if(cntGStage < ingameRandomCnt)
            {
                if (lastBonusGActive.transform.localPosition.x <= bonusSpawnObj.transform.localPosition.x - 400)
                {
                    CreateBonusStage();
                }
            }
        }
    }

    public void ActiveBonus(SuccessedHandler callback)
    {
        ScreenRobotChickenController.Instance.StartBonusStage();
        Debug.Log("ActiveBonus");
        // A pending in-game start is cancelled so it cannot begin during the full stage.
        CancelInvokeBonusInGame();
        finishBonusStageCallback = callback;
        cntGStage = 0;
        currentType = BonusStageType.BONUSSTAGE;
        isBonusStage = true;
        // The first group spawns right away; the rest come from Update.
        CreateBonusStage();
    }

    private void CreateBonusStage()
    {
        if (isBonusStage)
        {
            // A random pooled group is used when one is left; otherwise a new copy of a random
            // prefab is added, so the pool grows instead of running out.
            if (bonusGroupList.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, bonusGroupList.Count);
                lastBonusGActive = bonusGroupList[index];
                bonusGroupList.Remove(lastBonusGActive);
            }
            else
            {
                lastBonusGActive = NGUITools.AddChild(bonusStagePanelObj, bonusStagePFList[UnityEngine.Random.Range(0, bonusStagePFList.Count)]).GetComponent<BonusGroupManager>();
            }
            activeBonusGroupList.Add(lastBonusGActive);
        }
        else if (isInGameBonusStage)
        {
            if (inGameBonusGroupList.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, inGameBonusGroupList.Count);
                lastBonusGActive = inGameBonusGroupList[index];
                inGameBonusGroupList.Remove(lastBonusGActive);
            }
            else
            {
                lastBonusGActive = NGUITools.AddChild(bonusStagePanelObj, inGameBonusStagePFList[UnityEngine.Random.Range(0, inGameBonusStagePFList.Count)]).GetComponent<BonusGroupManager>();
            }
            activeInGameBonusGroupList.Add(lastBonusGActive);
        }
        // The group starts at the spawn point, and its Active call is made after it is placed.
        lastBonusGActive.transform.localPosition = bonusSpawnObj.transform.localPosition;
        lastBonusGActive.Active();
        cntGStage++;
    }

    /// <summary>
    /// The mode is taken from the current flags, not from the group passed in, and the group is
    /// parked off the panel either way.
    /// </summary>
    public void InActiveBonusGroup(BonusGroupManager bonusG)
    {
        if (isBonusStage)
        {
            activeBonusGroupList.Remove(bonusG);
            bonusGroupList.Add(bonusG);
        }
        else if (isInGameBonusStage)
        {
            activeInGameBonusGroupList.Remove(bonusG);
            inGameBonusGroupList.Add(bonusG);
        }
        bonusG.transform.localPosition = Vector3.up * 100000;

        // The full stage ends only when the spawn count is reached and the active list is empty;
        // with maxGroupPerStage 5, the fifth group's return triggers the callback and then
        // StopBonusStage.
        if(isBonusStage && activeBonusGroupList.Count == 0 && cntGStage >= maxGroupPerStage)
        {
            Debug.Log("StopBonus");
            isBonusStage = false;
            if (finishBonusStageCallback != null)
            {
                finishBonusStageCallback();
            }
            ScreenRobotChickenController.Instance.StopBonusStage();
        }
        else if(isInGameBonusStage && activeInGameBonusGroupList.Count == 0 && cntGStage >= ingameRandomCnt)
        {
            // Ending an in-game run schedules the next one, so in-game runs keep repeating until
            // CancelInvokeBonusInGame or ActiveBonus stops them.
            isInGameBonusStage = false;
            Invoke("ActiveBonusInGame", ingameRandomDelay);
        }
    }

    public void StartDelayBonusInGame()
    {
        Invoke("ActiveBonusInGame", ingameRandomDelay);
    }

    public void CancelInvokeBonusInGame()
    {
        if (IsInvoking("ActiveBonusInGame"))
            CancelInvoke("ActiveBonusInGame");
    }

    private void ActiveBonusInGame()
    {
        currentType = BonusStageType.INGAME;
        // With the defaults 3 and 4 this yields 3 or 4 groups.
        ingameRandomCnt = UnityEngine.Random.Range(ingameMinRandomCnt, ingameMaxRandomCnt + 1);
        cntGStage = 0;
        isInGameBonusStage = true;
        CreateBonusStage();
    }

    public void InActiveBonusInGame()
    {
        CancelInvokeBonusInGame();
        if(activeInGameBonusGroupList.Count > 0)
        {
            // Runs from last to first, so indexes stay valid if a call removes its entry from the
            // list.
            for(int i=activeInGameBonusGroupList.Count-1; i>=0; i--)
            {
                activeInGameBonusGroupList[i].CollectAll();
            }
        }
        isInGameBonusStage = false;
    }
}
