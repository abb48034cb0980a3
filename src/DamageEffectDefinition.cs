/*
 * Config asset describing a damage effect as one shared damage value and a list of timed line
 * sources.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DamageEffectDefinition", menuName = "ScriptableObjects/Configs/DamageEffectDefinition", order = 1)]
public class DamageEffectDefinition : ScriptableObject
{
    public List<LineDamageSourceDefinition> damageSources;
    public int damage;
}

/// <summary>
/// Per-line settings: delay in seconds, origin cell, direction as a grid offset and maximum length.
/// </summary>
[System.Serializable]
public class LineDamageSourceDefinition
{
    public float delayInSec;
    public GridPosition originPosition;
    public GridPosition direction;
    public int maxLength;
}
