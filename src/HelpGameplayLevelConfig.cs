/*
 * Asset holding per-level help settings. GetLevelData returns the entry whose levelId matches, or
 * the first entry when none does.
 */
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "HelpGameplayLevelConfig", menuName = "ScriptableObjects/Configs/HelpGameplayLevelConfig", order = 1)]
public class HelpGameplayLevelConfig : ScriptableObject
{
    public HelpGameplayLevelData[] datas;

    public HelpGameplayLevelData GetLevelData(int id)
    {
        var data = datas.FirstOrDefault(x => x.levelId == id);
        if (data == null)
        {
            data = datas[0];
        }
        return data;
    }
}
