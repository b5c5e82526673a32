/*
 * Gives the points a bullet of one colour earns in a given stage, taken from three fixed tables of
 * red, yellow and blue values that are built on first use. SetShow sends the three values for a
 * stage to ShowBulletManager for display.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletScoreManager
{
    #region Score
    static int s1Red = 100;
    static int s1Yellow = 90;
    static int s1Blue = 80;

    static int s2Red = 150;
    static int s2Yellow = 100;
    static int s2Blue = 90;

    static int s3Red = 200;
    static int s3Yellow = 200;
    static int s3Blue = 200;
    #endregion

    /// <summary>
    /// One table per stage band: index 0 for stages 1 to 3, 1 for 4 to 6, 2 for stage 7 and up.
    /// </summary>
    static List<Dictionary<EnemyColor, int>> scoreBulletList = new List<Dictionary<EnemyColor, int>>();

    public static int GetScoreByStage(int _stage, EnemyColor _color)
    {
        SetupData();
        // Only red, yellow and blue have entries, so any other colour makes the dictionary lookup
        // throw.
        return scoreBulletList[GetIndex(_stage)][_color];
    }

    private static void SetupData()
    {
        // The tables are built once; every later call returns here.
        if (scoreBulletList.Count > 0)
            return;
        for (int i = 1; i <= 3; i++)
        {
            Dictionary<EnemyColor, int> s = new Dictionary<EnemyColor, int>();
            if (i == 1)
            {
                s.Add(EnemyColor.red, s1Red);
                s.Add(EnemyColor.yellow, s1Yellow);
                s.Add(EnemyColor.blue, s1Blue);
            }
            else if (i == 2)
            {
                s.Add(EnemyColor.red, s2Red);
                s.Add(EnemyColor.yellow, s2Yellow);
                s.Add(EnemyColor.blue, s2Blue);
            }
            else if (i == 3)
            {
                s.Add(EnemyColor.red, s3Red);
                s.Add(EnemyColor.yellow, s3Yellow);
                s.Add(EnemyColor.blue, s3Blue);
            }
            scoreBulletList.Add(s);
        }
    }

    /// <summary>
    /// Stage 5 gives 1 and stage 12 gives 2; zero or negative stages fall through to band 0.
    /// </summary>
    private static int GetIndex(int _stage)
    {
        if(1 <= _stage && _stage <= 3)
        {
            return 0;
        }
        else if(4 <= _stage && _stage <= 6)
        {
            return 1;
        }
        else if (7 <= _stage)
        {
            return 2;
        }
        return 0;
    }

    public static void SetShow(int _stage)
    {
        SetupData();
        int index = GetIndex(_stage);
        ShowBulletManager.Instance.ShowPoint(scoreBulletList[index][EnemyColor.red], scoreBulletList[index][EnemyColor.yellow], scoreBulletList[index][EnemyColor.blue]);
    }
}
