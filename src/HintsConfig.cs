/*
 * Stores hint prefabs keyed by id and step, for lookup by HintsSpawner.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "HintsConfig", menuName = "ScriptableObjects/Configs/HintsConfig", order = 1)]
public class HintsConfig : ScriptableObject
{
    public List<HintData> hintDatas = new List<HintData>();

    public HintData GetDataById(int id, int step)
    {
        // A linear search: with duplicate id and step pairs, the first in the list wins. A miss
        // logs an error and returns null.
        var foundData = hintDatas.FirstOrDefault(x => x.id == id && x.step == step);

        if (foundData == null)
        {
            Debug.LogError($"Fail with find HintData with id: {id} and step: {step}");
        }

        return foundData;
    }
}

[System.Serializable]
public class HintData
{
    public int id;
    public int step;
    public HintController hintPrefab;
}
