/*
 * Lazily created singleton that stores one saved-level JSON file per user name and game type under
 * the streaming assets path. Reading parses the file each time or returns null if it is absent.
 * Setting null deletes the file, and any other value overwrites it.
 */
using System.IO;
using UnityEngine;

public class SavedLevelDataProvider
{
    private static SavedLevelDataProvider instance;
    public static SavedLevelDataProvider Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SavedLevelDataProvider();
            }
            return instance;
        }
    }

    private UserData userData { get { return GlobalPlayerDataProvider.getInstance().globalUserData; } }
    /// <summary>
    /// Rebuilt on each access from the current user name and game type, so changing either switches
    /// files.
    /// </summary>
    private string SavedLevelDataPath { get { return Application.streamingAssetsPath + string.Format("/SavedLevelData{0}{1}.json", userData.userName, userData.gameType); } }

    public SavedLevelData SavedLevelData
    {
        get
        {
            if (!File.Exists(SavedLevelDataPath))
            {
                return null;
            }
            return JsonUtility.FromJson<SavedLevelData>(File.ReadAllText(SavedLevelDataPath));
        }
        set
        {
            if (value == null)
            {
                if (File.Exists(SavedLevelDataPath))
                {
                    File.Delete(SavedLevelDataPath);
                }
                return;
            }

            // Written pretty-printed, replacing any earlier save.
            string json = JsonUtility.ToJson(value, true);
            File.WriteAllText(SavedLevelDataPath, json);
            return;
        }
    }
}
