/*
 * Serializable entry pairing an id with the goal-controller prefab that LevelController
 * instantiates.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelGoalsElementDefinition
{
    public int defintionId;
    public LevelGoalsController prefab;
}
