/*
 * An asset that maps integer ids to puzzle prefabs; FindPrefabById returns the prefab of the first
 * entry whose id matches.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[CreateAssetMenu(fileName = "AnimatedPuzzleLevelGoalConfig", menuName = "ScriptableObjects/Configs/AnimatedPuzzleLevelGoalConfig", order = 1)]
public class AnimatedPuzzleLevelGoalConfig : ScriptableObject
{
    public List<AnimatedPuzzleLevelGoalData> animatedPuzzleLevelGoalEntries;

    public AnimatedPuzzle FindPrefabById(int id)
    {
        // For an unknown id FirstOrDefault returns null, so reading prefab throws.
        return animatedPuzzleLevelGoalEntries.FirstOrDefault(x => x.id == id).prefab;
    }
}

[System.Serializable]
public class AnimatedPuzzleLevelGoalData
{
    public int id;
    public AnimatedPuzzle prefab;
}
