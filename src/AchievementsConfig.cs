/*
 * Holds the list of achievements (id, stage targets, sprite) and joins each entry with its name
 * and description from two localization string tables, keyed by the id as text. Lookups block:
 * both tables are preloaded and each string is fetched with WaitForCompletion, so every call
 * returns finished data but stalls the calling frame. FullAchievementData wraps one default entry
 * and passes its id, targets and sprite through.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

[CreateAssetMenu(fileName = "AchievementsConfig" , menuName = "ScriptableObjects/Configs/AchievementsConfig", order = 1)]
public class AchievementsConfig : ScriptableObject 
{
    private const string nameDatabaseName = "AchievementNamesDatabase";
    private const string descriptionDatabaseName = "AchievementDescriptionsDatabase";

    [SerializeField] private List<DefaultAchievementData> achievementDatas;
    
    /// <summary>
    /// Builds a new list on each read and runs one full localized lookup per entry, so callers
    /// should keep the result rather than read it repeatedly.
    /// </summary>
    public List<FullAchievementData> FullAchievementDatas => 
        achievementDatas.Select(x => GetFullDataById(x.id)).ToList();
    
    /// <summary>
    /// The enum value is cast straight to the id, so AchievementType numbers must match the ids in
    /// achievementDatas.
    /// </summary>
    public FullAchievementData GetFullData(AchievementType achievementType) => GetFullDataById((int)achievementType);

    public FullAchievementData GetFullDataById(int id) {
        // With duplicate ids the first entry wins.
        DefaultAchievementData defaultAchievementData = achievementDatas.FirstOrDefault(x => x.id == id);
        if (defaultAchievementData == null)
        {
            Debug.LogError($"Fail with find achievementData with id: {id}");
            return null;
        }

        LocalizationSettings.StringDatabase.PreloadTables(nameDatabaseName).WaitForCompletion();
        LocalizationSettings.StringDatabase.PreloadTables(descriptionDatabaseName).WaitForCompletion();
        
        string achievementName = LocalizationSettings.StringDatabase.GetLocalizedStringAsync(nameDatabaseName, $"{id}").WaitForCompletion();
        string achievementDescription = LocalizationSettings.StringDatabase.GetLocalizedStringAsync(descriptionDatabaseName, $"{id}").WaitForCompletion();
        
        
        return new FullAchievementData(achievementName, achievementDescription, defaultAchievementData);
    }   
}

[System.Serializable]
public class DefaultAchievementData
{
    public int id;
    public int[] targetCounts;
    public Sprite sprite;
}

[System.Serializable]
public class FullAchievementData
{
    public string name;
    public string description;

    private DefaultAchievementData achievementData;

    public int Id => achievementData.id;
    public int[] TargetCounts => achievementData.targetCounts;
    public Sprite Sprite => achievementData.sprite;

    public FullAchievementData(string name, string description, DefaultAchievementData achievementData)
    {
        this.name = name;
        this.description = description;
        this.achievementData = achievementData;
    }
}
