/*
 * Central achievement store: a lazily created singleton that survives scene loads. It takes
 * achievement requests, adds their count to the player's saved record, shows a popup when a stage
 * target is reached and runs fixed unlock actions for some ids. The config and the popup prefab
 * are loaded from Addressables synchronously on first use and then cached. Handlers and senders
 * call ReceiveEvent directly.
 */
using System.Linq;
using EventSystem;
using UnityEngine;
using UnityEngine.AddressableAssets;

public class AchievementsReceiver : MonoBehaviour, IEventListener
{
    private const string achievementsConfigPath = "Assets/Achievements/AchievementsConfig.asset";
    private string achievementPopupObjectPrefabPath = "Assets/Achievements/AchievementPopupObjectPrefab.prefab";
    
    private static AchievementsReceiver instance;
    
    private AchievementsConfig achievementsConfig;
    private AchievementPopupController _achievementPopupObjectPrefab;
    
    public static AchievementsReceiver Instance
    {
        get
        {
            if (instance == null)
            {
                // The first access from anywhere creates the host GameObject with this component;
                // DontDestroyOnLoad keeps it across scene loads, so later accesses reuse it.
                instance = new GameObject("AchievementsReceiver", typeof(AchievementsReceiver)).GetComponent<AchievementsReceiver>();
                DontDestroyOnLoad(instance);
            }
            
            return instance;
        }
    }

    public AchievementsConfig AchievementsConfig
    {
        get
        {
            if(achievementsConfig == null)
                achievementsConfig = Addressables.LoadAssetAsync<AchievementsConfig>(achievementsConfigPath).WaitForCompletion();
            
            return achievementsConfig;
        }
    } 

    private UserData userData => GlobalPlayerDataProvider.getInstance().globalUserData;
    private AchievementPopupController achievementPopupObjectPrefab
    {
        get
        {
            if(_achievementPopupObjectPrefab == null)
                _achievementPopupObjectPrefab = Addressables.LoadAssetAsync<GameObject>(achievementPopupObjectPrefabPath).WaitForCompletion()
                    .GetComponent<AchievementPopupController>();
            
            return _achievementPopupObjectPrefab;
        }
    }
    
    public void ReceiveEvent(IMultipurposeEvent multipurposeEvent)
    {
        var receiveAchievementEvent = multipurposeEvent as RequestReceiveAchievementEvent;
        var id = receiveAchievementEvent.id;
        var count = receiveAchievementEvent.count;
        
        var userAchievementDatas = userData.userAchievementsData.userAchievementDatas;
        // A player with no record for this id gets one built from the config targets and added to
        // the saved list before counting.
        UserAchievementData userAchievementData = userAchievementDatas.FirstOrDefault(x => x.id == id);
        if (userAchievementData == null)
        {
            var fullAchievementData = AchievementsConfig.GetFullDataById(id);
            userAchievementData = new(fullAchievementData.Id, fullAchievementData.TargetCounts);
            userAchievementDatas.Add(userAchievementData);
        }

        if (!userAchievementData.IsReceived)
        {
            // The stage is read before adding, so the check below compares the new count with the
            // target that was pending; e.g. targets [10, 50] and count 8 plus 5 gives 13 against
            // 10 and shows a popup. Passing both targets in one call (8 plus 50) still shows one
            // popup.
            var previousStage = userAchievementData.CurrentStage;
            userAchievementData.currentCount += count;
            // Saved on every counted request, whether or not a stage was reached.
            userData.Save();
            
            if (userAchievementData.currentCount >= userAchievementData.targetCounts[previousStage])
            {
                Debug.Log($"Received achievement {id}!");
                Instantiate(achievementPopupObjectPrefab).Init(userAchievementData, AchievementsConfig.GetFullDataById(id));
            }
        }

        // Runs even for received achievements, so the unlocks below are applied again each time
        // such an id is requested.
        SpecialReceiveAction(id);
    }

    private void SpecialReceiveAction(int achievementId)
    {
        switch (achievementId)
        {
            case (int) AchievementType.CompleteAdventureLevel5:
                userData.UnlockMode(UserData.GameType.Puzzle);
                break;
            case (int) AchievementType.CompletePuzzleLevel3:
                userData.UnlockPuzzleLevel(1009);
                break;
            case (int) AchievementType.CompletePuzzleLevel11:
                userData.UnlockPuzzleLevel(1017);
                break;
            case (int) AchievementType.CompletePuzzleLevel19:
                userData.UnlockPuzzleLevel(1025);
                break;
            case (int) AchievementType.CompleteAdventureLevel10:
                userData.UnlockMode(UserData.GameType.InfinityMode);
                break;
        }
    }
}
