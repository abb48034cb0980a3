/*
 * Serializable help entry: the id looked up by the goal config, with its sprite and description
 * key.
 */
using System;
using UnityEngine;

[Serializable]
public class HelpGameplayLevelGoalData
{
    public int id;
    public Sprite sprite;
    public string descriptionKey;
}
