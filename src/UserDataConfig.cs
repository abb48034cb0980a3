/*
 * Loads, creates and deletes locally saved user profiles and merges them with fake profiles loaded
 * from an Addressables asset. The singleton is built on first access: Init reads every file in the
 * save folder, decrypts each with AES using UserData's key and IV, parses the JSON and keeps the
 * results. It then restores the selected user from PlayerPrefs. PlayerPrefs also records each
 * created save path, which is how a failing file is recognized as a known, corrupted profile.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class UserDataConfig
{
    public const string LAST_SELECT_USER = "LastUser";

    //путь,указывающий на FakeUserDataConfig
    string fakeUserDataConfigPath = "Assets/Scenes/UI/FakeUserDataConfig.asset";

    /// <summary>
    /// On Windows persistentDataPath sits three folders below AppData (LocalLow, then company, then
    /// product), so climbing three parents and adding "Roaming" places saves under AppData\Roaming.
    /// The folder is created on each access if it is missing.
    /// </summary>
    public string UserDataSavePath
    {
        get
        {
            //выбираем системный путь 
            string path = Application.persistentDataPath;
            
            //пересоздаем путь в Roaming
            for (int i = 0; i < 3; i++)
            {
                path = Directory.GetParent(path).FullName;
            }

            path = Path.Combine(path, "Roaming", "DalvetraEntertainment", "Tellerex", "The_Snow_Fable_Mystery_of_the_Flame", "CE");
            if (Directory.Exists(path) == false)
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }
    }
    public string UserDataSavePathById(int id)
    {
        // For example, id 3 gives "UserData3" inside the save folder.
        return Path.Combine(Instance.UserDataSavePath, $"UserData{id}");
    }

    private static UserDataConfig instance;
    public static UserDataConfig Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UserDataConfig();
                instance.Init();
            }
            return instance;
        }
    }
    
    public int CurrentUserDataId;

    /// <summary>
    /// Returns null when no loaded user has CurrentUserDataId; when this instance holds no users,
    /// the lookup goes through the singleton instead.
    /// </summary>
    public UserData CurrentUserData
    {
        get
        {
            if (userDatas.Count == 0)
            {
                return Instance.FindById(CurrentUserDataId);
            }
            return FindById(CurrentUserDataId);
        }
    }

    public List<UserData> userDatas = new List<UserData>();

    /// <summary>
    /// Builds a new list on each call, real users first, then fake ones; changing the list leaves
    /// both sources unchanged.
    /// </summary>
    public List<UserData> AllUserDatas
    {
        get
        {
            List<UserData> allUserDatas = new List<UserData>();
            allUserDatas.AddRange(userDatas);
            allUserDatas.AddRange(FakeUserDatas);
            return allUserDatas;
        }
    }

    List<UserData> FakeUserDatas
    {
        get => FakeUserDataConfig.fakeUserDatas.fakeUsers;
    }

    private FakeUserDataConfig fakeUserDataConfig;

    FakeUserDataConfig FakeUserDataConfig
    {
        get
        {
            if (fakeUserDataConfig == null)
            { 
                // WaitForCompletion blocks until the asset loads; the result is cached, so later
                // reads do not load again.
                fakeUserDataConfig = UnityEngine.AddressableAssets.Addressables.LoadAssetAsync<FakeUserDataConfig>(fakeUserDataConfigPath).WaitForCompletion();
            }
            return fakeUserDataConfig;
        }
    }
    
    public List<string> corruptedUserDatas = new List<string>();

    public void Init()
    {
        foreach (string file in Directory.GetFiles(UserDataSavePath))
        {
            try
            {
                var data = JsonUtility.FromJson<UserData>(
                    Crypto.Encrypter.DecryptStringFromBytes_Aes(File.ReadAllBytes(file), UserData.key, UserData.iv));
                
                if (data != null)
                {
                    userDatas.Add(data);
                }
            } catch 
            {
                if (PlayerPrefs.HasKey(file))
                {
                    corruptedUserDatas.Add(file);
                    Debug.LogWarning("User data at " + file + " corrupted");
                }
            }
        }

        CurrentUserDataId = PlayerPrefs.GetInt(LAST_SELECT_USER, 0);
        // If the stored id matches no loaded user, fall back to the first loaded user.
        if (CurrentUserData == null && userDatas.Count != 0)
        {
            CurrentUserDataId = userDatas[0].id;
        }
    }

    public UserData FindById(int id)
    {
        return userDatas.FirstOrDefault(x => x.id == id);
    }

    private bool IsUserNameValid()
    {
        return true;
    }

    public enum CreateUserDataResult
    {
        Success, NameEmpty, NameExists
    }

    public CreateUserDataResult CreateNewUserData(string name)
    {
        // Zero-width spaces are stripped so that a name made only of them counts as empty. The
        // duplicate check below is exact and case-sensitive.
        name = name.Trim('\u200B');
        // we check for empty or null as well as for whitespace.
        if (string.IsNullOrEmpty(name) || string.IsNullOrWhiteSpace(name) || name == string.Empty) return CreateUserDataResult.NameEmpty;

        // we check if there is a userdata with this name already
        if (userDatas.Select(x => x.userName).Contains(name)) return CreateUserDataResult.NameExists;

        var data = new UserData();
        if (userDatas.Count != 0)
        {
            // New id is one above the highest, e.g. ids 0 and 2 give 3; with no users the default
            // id of UserData is kept.
            data.id = userDatas.Max(data => data.id) + 1;
        }

        // Bump the id until no file exists at its save path, so an existing file is never
        // overwritten.
        while (File.Exists(data.SavePath))
        {
            data.id++;
        }

        data.userName = name;
        userDatas.Add(data);
        data.Save();
        // Registers the save path in PlayerPrefs so Init can report this file as corrupted if it
        // later fails to load. The current user is not changed.
        PlayerPrefs.SetString(data.SavePath, data.userName);
        return CreateUserDataResult.Success;
    }

    /// <summary>
    /// Refuses to delete the last remaining user. The id must belong to a loaded user. If the
    /// current user is removed, selection moves to the first remaining user; the PlayerPrefs
    /// selection is not updated here.
    /// </summary>
    public bool RemoveByid(int id)
    {
        if (userDatas.Count == 1) return false;
        var userData = FindById(id);
        userDatas.Remove(userData);
        userData.Remove();
        if (id == CurrentUserDataId)
        {
            CurrentUserDataId = userDatas[0].id;
        }
        return true;
    }

    public void SaveCurrentUserData()
    {
        // Requires a current user; with none, CurrentUserData is null and this throws.
        CurrentUserData.Save();
    }
}
