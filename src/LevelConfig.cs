/*
 * An asset that holds the list of game levels, each an id paired with a JSON text asset.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LevelConfig", menuName = "ScriptableObjects/Configs/LevelConfig", order = 1)]
public class LevelConfig : ScriptableObject
{
    public List<GameLevel> levels;
}
