/*
 * Serializable bug report content: the level id, the random seed, the recorded player actions in
 * the order they were added, and optional saved level data.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ReportData
{
    public int levelId;
    public int seed;
    public List<PlayerActionData> playerActionsData = new List<PlayerActionData>();
    public SavedLevelData savedLevelData;

    public void AddPlayerActionData(PlayerActionData playerActionData)
    {
        playerActionsData.Add(playerActionData);
    }
}
