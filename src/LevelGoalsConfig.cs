/*
 * An asset of level goal definitions. GetLevelGoalsElementDefinition returns the first one whose
 * id matches and throws when none does.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "LevelGoalsConfig", menuName = "ScriptableObjects/Configs/LevelGoals", order = 1)]
public class LevelGoalsConfig : ScriptableObject
{
    public LevelGoalsElementDefinition[] definitions;
    
    public LevelGoalsElementDefinition GetLevelGoalsElementDefinition(int id)
    {
        foreach (var def in definitions)
        {
            if (def.defintionId == id)
                return def;
        }

        throw new Exception("Level goal with id " + id + " not found");
    }
}
