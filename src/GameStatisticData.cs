/*
 * Serializable running totals of play time, removed pieces and removed bonuses.
 */
using System;

[Serializable]
public class GameStatisticData
{
    public float totalGameTime;
    public int totalRemovedPieces;
    public int totalRemovedBonuses;

    public GameStatisticData() { }
    public GameStatisticData(float time, int removedPieces, int removedBonuses)
    {
        totalGameTime = time;
        totalRemovedPieces = removedPieces;
        totalRemovedBonuses = removedBonuses;
    }

    /// <summary>
    /// Adds another record's values to these totals, so 100s/50/3 plus 20s/7/1 gives 120s/57/4.
    /// </summary>
    public void UpdateData(GameStatisticData additionalData)
    {
        totalGameTime += additionalData.totalGameTime;
        totalRemovedPieces += additionalData.totalRemovedPieces;
        totalRemovedBonuses += additionalData.totalRemovedBonuses;
    }
}
