/*
 * A serializable score record for one level index.
 */
using System;

[Serializable]
public class LevelStatisticData
{
    public int levelIndex;
    public int scoreCount;

    public LevelStatisticData()
    { }
    public LevelStatisticData(int levelIndex, int scoreCount)
    {
        this.levelIndex = levelIndex;
        this.scoreCount = scoreCount;
    }
}
