/*
 * Holds the list of player ranks with their sprites and score thresholds, loaded as a single
 * shared asset through Addressables. Callers find a rank either by id or by the highest threshold
 * a score reaches. Rank names come from a localization string table whose entry keys are the rank
 * ids as text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.AddressableAssets;
using UnityEngine.Localization.Settings;
using System.Threading.Tasks;

[CreateAssetMenu(fileName = "PlayerRankConfig", menuName = "ScriptableObjects/Configs/PlayerRankConfig", order = 1)]
public class PlayerRankConfig : ScriptableObject
{
    /// <summary>
    /// Addressables key used by Instance to load the asset.
    /// </summary>
    private static string configAddressableAssetPath = "Assets/Configs/PlayerRankConfig.asset";
    private string databaseName = "PlayerRankDatabase";
    private const string rankImagePath = "Assets/Sprites/Ranks/rank_{0}.png";
    [SerializeField]
    private List<PlayerRankData> playerRankDatas;

    private static PlayerRankConfig instance;

    public static PlayerRankConfig Instance
    {
        get
        {
            // The first access blocks on a synchronous Addressables load of the config asset, which
            // later accesses reuse.
            if (instance == null)
                instance = Addressables.LoadAssetAsync<PlayerRankConfig>(configAddressableAssetPath).WaitForCompletion();
            return instance;
        }
    }

    /// <summary>
    /// Preloads the whole rank name table before asking for the single entry, so the table is ready
    /// when the lookup runs.
    /// </summary>
    public async Task<string> GetPlayerRankDataNameById(int id)
    {
        await LocalizationSettings.StringDatabase.PreloadTables(databaseName).Task;
        // The key is the id as text, for example id 3 looks up "3".
        var rankName = await LocalizationSettings.StringDatabase.GetLocalizedStringAsync(databaseName, $"{id}").Task;
        return rankName;
    }

    public PlayerRankData GetPlayerRankDataByScores(int scores)
    {
        // Picks the highest threshold not above the score: with thresholds 0, 100 and 250 and a
        // score of 180, the rank needing 100 is returned; with no threshold reached the result is
        // null.
        return playerRankDatas.Where(x => x.requiredScores <= scores).OrderByDescending(x => x.requiredScores).FirstOrDefault();
    }
    public PlayerRankData GetPlayerRankDataById(int id)
    {
        // Returns null when no rank has this id.
        return playerRankDatas.FirstOrDefault(x => x.id == id);
    }
}

[Serializable]
public class PlayerRankData
{
    public Sprite rankSprite;
    public int id;
    public int requiredScores;

    public PlayerRankData(Sprite rankSprite, int id, int requiredScores)
    {
        this.rankSprite = rankSprite;
        this.id = id;
        this.requiredScores = requiredScores;
    }
}
