/*
 * Maps ordered pairs of bonus piece ids to a pair of result ids, kept as an editable asset and
 * searched linearly.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


[CreateAssetMenu(
    fileName = "CombineBonusesConfig",
    menuName = "ScriptableObjects/Configs/CombineBonusesConfig",
    order = 1)]
public class CombineBonusesConfig : ScriptableObject
{
    public List<BonusComboEntry> defintions;

    public Tuple<int, int> GetComboResult(int firstId, int secondId)
    {
        foreach(BonusComboEntry entry in defintions)
        {
            // Matches the ordered pair, so (a, b) and (b, a) need separate entries; the first
            // matching entry wins.
            if(entry.firstId == firstId && entry.secondId == secondId)
            {
                return new Tuple<int, int>(entry.resultId, entry.secondResultId);
            }
        }

        // GridElementSpawner.GetCombineBounsesResult turns this null into an exception.
        return null;
    }
}


[Serializable]
public class BonusComboEntry
{
    public int firstId;
    public int secondId;
    public int resultId;
    /// <summary>
    /// Used for entries that do not set a second result themselves.
    /// </summary>
    public int secondResultId = 1100;
}
