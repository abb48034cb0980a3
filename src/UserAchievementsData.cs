/*
 * Saved achievement progress: one record per id with its running count and its stage targets.
 */
using System;
using System.Linq;
using System.Collections.Generic;

[System.Serializable]
public class UserAchievementsData
{
    public List<UserAchievementData> userAchievementDatas = new ();
}

[System.Serializable]
public class UserAchievementData
{
    public int id;
    public int currentCount;
    public int[] targetCounts;

    public UserAchievementData(int id, int[] targetCounts)
    {
        this.id = id;
        currentCount = 0;
        this.targetCounts = targetCounts;
    }

    public bool IsReceived => currentCount >= targetCounts.Last();

    public bool WithStages => targetCounts.Length != 1;

    public int CurrentStage
    {
        get
        {
            // The stage is the index of the first target above the count, or targetCounts.Length
            // once none is; with targets [10, 50, 100], count 9 gives 0, 60 gives 2 and 100 gives
            // 3.
            var currentTargetCount = targetCounts.FirstOrDefault(x => x > currentCount);
            if(currentTargetCount != 0)
                return Array.IndexOf(targetCounts, currentTargetCount);
            return targetCounts.Length;
        }
    }
}
