/*
 * Holds a list of goal data entries and looks them up by id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "FlasksLevelGoalConfig", menuName = "ScriptableObjects/Configs/FlasksLevelGoalConfig", order = 1)]
public class FlasksLevelGoalConfig : ScriptableObject
{
    [SerializeField] private List<FlasksLevelGoalData> flasksLevelGoalDatas;

    /// <summary>
    /// Returns the first entry whose id matches, or null if none does; with duplicate ids the
    /// earliest one wins.
    /// </summary>
    public FlasksLevelGoalData FindDataById(int id) => flasksLevelGoalDatas.FirstOrDefault(x => x.id == id);
}
