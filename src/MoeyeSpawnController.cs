/*
 * Pools enemies and dropped bullets for the Moeye stage. Start fills each pool with ten inactive
 * objects and schedules CheckEnemyPeriod every spawnPeriod seconds. Whenever fewer than maxEnemy
 * are alive, that check restarts a repeating CreateEnemy which spawns the shortfall, one every
 * spawnDelay seconds, at a random spot on the background. ResetEnemy and ResetBullet put objects
 * back in their pools, and the live count drops only through ResetEnemy.
 */
using UnityEngine;
using System.Collections.Generic;
public class MoeyeSpawnController : MonoBehaviour
{
    private static MoeyeSpawnController instance;
    public static MoeyeSpawnController Instance
    {
        get
        {
            return instance;
        }
    }

    public GameObject enemyPF, itemBulletPF;
    /// <summary>
    /// missingEnemy is how many spawns remain in the current round; enemy is how many are active.
    /// </summary>
    public int missingEnemy, enemy;
    private UITexture bgTexture;
    private BoxCollider floorBoxCollider;
    public GameObject itemPanel;

    public float gapFrame = 10;
    public float spawnPeriod = 5;
    public float spawnDelay = 3;
    public float waitAtSpawn = 1;
    public int maxEnemy = 5;

    List<EnemyController> enemyList = new List<EnemyController>();
    List<EnemyController> activeEnemyList = new List<EnemyController>();

    List<ItemDropScript> bulletList = new List<ItemDropScript>();
    List<ItemDropScript> activeBulletList = new List<ItemDropScript>();

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        // Objects named BGTexture and FloorTexture must exist when Start runs, since
        // GameObject.Find returns null otherwise.
        bgTexture = GameObject.Find("BGTexture").GetComponent<UITexture>();
        floorBoxCollider = GameObject.Find("FloorTexture").GetComponent<BoxCollider>();

        for (int i = 0; i < 10; i++)
        {
            EnemyController en = NGUITools.AddChild(gameObject, enemyPF).GetComponent<EnemyController>();
            enemyList.Add(en);
            en.gameObject.SetActive(false);
        }

        missingEnemy = maxEnemy;

        for (int i = 0; i < 10; i++)
        {
            ItemDropScript bullet = NGUITools.AddChild(itemPanel, itemBulletPF).GetComponent<ItemDropScript>();
            bulletList.Add(bullet);
            bullet.gameObject.SetActive(false);
        }
        InvokeRepeating ("CheckEnemyPeriod", 1, spawnPeriod);
    }

    // Update is called once per frame
    void Update ()
    {
	}

    void CheckEnemyPeriod ()
    {
        if (enemy < maxEnemy)
        {
            if (IsInvoking ("CreateEnemy"))
            {
                // Cancelling first keeps a single CreateEnemy schedule running.
                CancelInvoke ("CreateEnemy");
            }
            // With maxEnemy 5 and 3 alive, two more are spawned: the first after 1 second, the
            // next spawnDelay later.
            missingEnemy = maxEnemy - enemy;
            InvokeRepeating ("CreateEnemy", 1, spawnDelay);
        }
    }

    void CreateEnemy()
    {
        if (missingEnemy == 0)
        {
            if (IsInvoking("CreateEnemy"))
            {
                CancelInvoke("CreateEnemy");
            }
            return;
        }

        EnemyController en;
        // The pool is used first, and a new instance is made when it is empty, so the initial ten
        // do not cap the enemy count.
        if (enemyList.Count > 0)
        {
            en = enemyList[0];
            enemyList.RemoveAt(0);
        }
        else
        {
            en = NGUITools.AddChild(gameObject, enemyPF).GetComponent<EnemyController>();
        }

        enemy++;
        missingEnemy--;
        activeEnemyList.Add(en);
        // x spans the scaled background width inset by gapFrame, for example -490 to 490 for a
        // 1000-wide texture at scale 1 with gapFrame 10; the lower y bound is raised by half the
        // floor collider's height.
        en.transform.localPosition = new Vector3(Random.Range(bgTexture.width * bgTexture.transform.localScale.x / -2f + gapFrame, bgTexture.width * bgTexture.transform.localScale.x / 2f - gapFrame),
            Random.Range(bgTexture.height * bgTexture.transform.localScale.y / -2f + gapFrame + floorBoxCollider.size.y * 0.5f, bgTexture.height * bgTexture.transform.localScale.y / 2f - gapFrame), en.transform.localPosition.z);
        en.gameObject.SetActive(true);
    }

    public void ResetEnemy(EnemyController _enemy)
    {
        activeEnemyList.Remove(_enemy);
        enemyList.Add(_enemy);
        _enemy.gameObject.SetActive(false);
        // Every call lowers the count, which lets the next CheckEnemyPeriod schedule a
        // replacement.
        enemy--;
    }


    public void DropBullet(Vector3 pos, EnemyColor _color)
    {
        ItemDropScript bullet;
        if (bulletList.Count > 0)
        {
            bullet = bulletList[0];
            bulletList.RemoveAt(0);
        }
        else
        {
            bullet = NGUITools.AddChild(itemPanel, itemBulletPF).GetComponent<ItemDropScript>();
        }
        activeBulletList.Add(bullet);
        // Only x and y come from pos, a world position; the bullet keeps its own z.
        bullet.transform.position = new Vector3(pos.x, pos.y, bullet.transform.position.z);
        bullet.gameObject.SetActive(true);
    }
    public void ResetBullet(ItemDropScript _itemBullet)
    {
        activeBulletList.Remove(_itemBullet);
        bulletList.Add(_itemBullet);
        _itemBullet.gameObject.SetActive(false);
    }
}
