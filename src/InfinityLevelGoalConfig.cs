/*
 * Asset holding the amounts InfinityLevelGoal adds to its destroy target and to its cart total on
 * each level-up.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "InfinityLevelGoalConfig", menuName = "ScriptableObjects/Configs/InfinityLevelGoalConfig", order = 1)]
public class InfinityLevelGoalConfig : ScriptableObject
{
    public int increaseRequiredDestroyCount = 15;
    public int increaseCartTotal = 6;
}
