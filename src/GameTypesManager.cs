/*
 * Enables or disables each game-type button according to the modes the global user data has
 * unlocked, then shows the root that holds them. The refresh runs on Unsuspend, and the hide and
 * popup unsuspend variants route to that same method. Suspending does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameTypesManager : Suspendable
{
    [SerializeField] private Transform gameTypeInfosRoot;
    [SerializeField] private List<GameTypeInfo> gameTypeInfos;

    /// <summary>
    /// Read again on each access, so every refresh sees the current global user data.
    /// </summary>
    UserData userData => GlobalPlayerDataProvider.getInstance().globalUserData;

    public void UpdateGameModes()
    {
        // With no user data nothing is refreshed, and the root keeps whatever active state it had.
        if (userData != null)
        {
            var unlockedTypes = userData.gameModesData.unlockedModes;

            foreach (var gameTypeInfo in gameTypeInfos)
            {
                bool shouldBeActive = unlockedTypes.Contains(gameTypeInfo.gameType); 
                gameTypeInfo.SetActive(shouldBeActive);
            }

            gameTypeInfosRoot.gameObject.SetActive(true);
        }
    }
    
    
    
    public override void Suspend()
    {
        
    }

    public override void Unsuspend()
    {
        UpdateGameModes();
    }

    public override void HideSuspend()
    {
        Suspend();
    }

    public override void HideUnsuspend()
    {
        Unsuspend();
    }

    public override void PopUpSuspend()
    {
        Suspend();
    }

    public override void PopUpUnsuspend()
    {
        Unsuspend();
    }
}
