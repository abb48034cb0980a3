/*
 * A serializable per-level score table stored as an array; TotalHighScore is the sum of every
 * entry's score.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class LevelsStatisticData
{
    public LevelStatisticData[] userLevelData;
    public int TotalHighScore { get => userLevelData.Sum(x => x.scoreCount); }

    public LevelsStatisticData()
    {
        userLevelData = new LevelStatisticData[0];
    }

    public LevelStatisticData FindStatisticById(int id)
    {
        return userLevelData.FirstOrDefault(x => x.levelIndex == id);
    }

    /// <summary>
    /// Adds a new level, and for a level already present keeps the higher score: stored 40 and new
    /// 55 gives 55, while new 30 leaves 40. The hash set compares entries by reference, and the
    /// rebuilt array may not keep its old order.
    /// </summary>
    public void AddLevelStatisticData(LevelStatisticData levelStatisticData)
    {
        var userLevelDataHashSet = new HashSet<LevelStatisticData>();

        LevelStatisticData levelStatisticDataById = FindStatisticById(levelStatisticData.levelIndex);

        if (levelStatisticDataById == null)
        {
            userLevelDataHashSet.Add(levelStatisticData);
        }
        else if (levelStatisticDataById.scoreCount < levelStatisticData.scoreCount)
        {
            levelStatisticDataById.scoreCount = levelStatisticData.scoreCount;
        }

        userLevelDataHashSet.UnionWith(userLevelData);

        userLevelData = userLevelDataHashSet.ToArray();
    }
}
