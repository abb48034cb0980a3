/*
 * A serializable save record for one profile, holding progress for each game type, puzzle unlocks,
 * settings, statistics, achievements and unlocked modes. CurrentLevelIndex sends level reads and
 * writes to the field of the active game type. Most changes save at once: the whole object becomes
 * JSON, is encrypted through Encrypter with the static key and iv, and is written to the path
 * UserDataConfig gives for this id.
 */
using System;
using System.IO;
using System.Linq;
using Crypto;
using UnityEngine;

[Serializable]
public class UserData
{
    /// <summary>
    /// The level id CurrentLevelIndex returns for InfinityMode; no field stores it.
    /// </summary>
    public const int InfinityModeLevelId = 10000;

    public enum GameType
    {
        /// <summary>
        /// JsonUtility stores enums by number, so changing these values would make saved profiles
        /// read as different modes.
        /// </summary>
        Undefined = 0,
        Adventure = 1,
        Puzzle = 2,
        InfinityMode = 3
    }

    public bool didShowInfiniteHint = false;
    

    public bool isFirstStartAdventureMode = true;
    public string userName = "Player";

    public LevelStatisticData currentLevelStatisticData;

    public int id;

    public GameType gameType = GameType.Undefined;

    public bool isLiteMode = false;

    public int levelIndex = 1;

    public int lastUnlockedLevelIndex = 1;

    /// <summary>
    /// Puzzle ids start at 1001, and the first puzzle is unlocked by default.
    /// </summary>
    public int puzzleLevelIndex = 1001;

    public int[] unlockedPuzzleLevelIndex = new int[] { 1001 };

    public GameSettingsData gameSettingsData = new GameSettingsData();

    public LevelsStatisticData levelsStatisticData = new LevelsStatisticData();

    public GameStatisticData gameStatisticData = new GameStatisticData();

    public UserAchievementsData userAchievementsData = new UserAchievementsData();

    public GameModesData gameModesData = new GameModesData(GameType.Adventure);

    public string SavePath { get => UserDataConfig.Instance.UserDataSavePathById(id); }


    /// <summary>
    /// With Puzzle selected, reads return puzzleLevelIndex and writes set it. For Undefined, reads
    /// log an error and return -1, and writes for InfinityMode are logged and dropped.
    /// </summary>
    public int CurrentLevelIndex
    {
        get
        {
            switch (gameType)
            {
                case GameType.Adventure:
                    return levelIndex;
                case GameType.Puzzle:
                    return puzzleLevelIndex;
                case GameType.InfinityMode:
                    return InfinityModeLevelId;
                default:
                    Debug.LogError("Get CurrentLevelIndex call for unknown game type");
                    return -1;
            }
        }

        set
        {
            switch (gameType)
            {
                case GameType.Adventure:
                    levelIndex = value;
                    break;
                case GameType.Puzzle:
                    puzzleLevelIndex = value;
                    break;
                case GameType.InfinityMode:
                    Debug.LogError("impossible set level Id for InfinityMode type");
                    break;
                default:
                    Debug.LogError("Set CurrentLevelIndex call for unknown game type");
                    break;
            }
        }
    }


    /// <summary>
    /// This is the highest unlocked id, not the latest one: {1001, 1004, 1002} gives 1004.
    /// </summary>
    public int LastUnlockedPuzzleLevelIndex => unlockedPuzzleLevelIndex.Max();

    public bool isPuzzleMode => gameType == GameType.Puzzle;

    public bool isLiteAdventureMode => gameType == GameType.Adventure && isLiteMode;

    public static readonly string key = "KEY_PLACEHOLDER_0000000000000000";
    public static readonly string iv = "IV_PLACEHOLDER_0";

    public void ChangeLiteModeState(bool value)
    {
        isLiteMode = value;
        Save();
    }

    /// <summary>
    /// An id already present returns without saving; a new id grows the array by one and saves.
    /// </summary>
    public void UnlockPuzzleLevel(int id)
    {
        if (Array.IndexOf(unlockedPuzzleLevelIndex, id) >= 0)
            return;

        Array.Resize(ref unlockedPuzzleLevelIndex, unlockedPuzzleLevelIndex.Length + 1);
        unlockedPuzzleLevelIndex[unlockedPuzzleLevelIndex.Length - 1] = id;

        Save();
    }

    public void Save()
    {
        // Takes the serializable fields of this object, including the nested data objects.
        var serializedText = UnityEngine.JsonUtility.ToJson(this);
        byte[] buffer = Encrypter.EncryptStringToBytes_Aes(serializedText, key, iv);
        // Replaces the whole file on every call.
        File.WriteAllBytes(SavePath, buffer);
    }

    public void Remove()
    {
        File.Delete(SavePath);
    }

    /// <summary>
    /// Records the score for the current game type's level and merges it into the table, which
    /// keeps the higher score. currentLevelStatisticData holds the new score even when it is lower
    /// than the stored best.
    /// </summary>
    public void SetLevelStatisticData(int scoreCount)
    {
        currentLevelStatisticData = new LevelStatisticData(CurrentLevelIndex, scoreCount);
        levelsStatisticData.AddLevelStatisticData(currentLevelStatisticData);
        Save();
    }

    public void UpdateGameStatisticData(GameStatisticData additionalData)
    {
        gameStatisticData.UpdateData(additionalData);
        Save();
    }

    public void UnlockMode(GameType mode)
    {
        gameModesData.AddMode(mode);
        Save();
    }
}
