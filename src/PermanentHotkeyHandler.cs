/*
 * Creates one persistent object after the first scene loads, and it polls the Escape key every
 * frame. An enabled escape override that is active in the hierarchy takes precedence. Otherwise
 * the active scene, together with whether the user has a level in progress, picks the scene to
 * load. Scenes with no mapping ignore the key.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PermanentHotkeyHandler : MonoBehaviour
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
    private static void OnRuntimeMethodLoad()
    {
        DontDestroyOnLoad((new GameObject("PermanentHotkeyHandler")).AddComponent<PermanentHotkeyHandler>());
    }

    private SceneLoadEventSender eventSender;


    private void Awake()
    {
        eventSender = gameObject.AddComponent<SceneLoadEventSender>();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            EscButtonAction();
        }
    }

    private bool TryInvokeEscapeButtonOverrideHandler()
    {
        // FindObjectOfType returns a single instance, so when the scene holds several overrides
        // only that one is checked.
        var activeEscHandler = FindObjectOfType<EscapeButtonOverrideHandler>();
        if (activeEscHandler != null && activeEscHandler.enabled && activeEscHandler.gameObject.activeInHierarchy)
        {
            activeEscHandler.onPressEscape.Invoke();
            // Returning true skips the default scene navigation for this key press.
            return true;
        }
        return false;
    }

    private void EscButtonAction()
    {
        if (TryInvokeEscapeButtonOverrideHandler())
        {
            return;
        }
        
        var scene = SceneManager.GetActiveScene().GetDefaultSceneName();
        var userData = GlobalPlayerDataProvider.getInstance().globalUserData;

        // Without global user data the active-level check can't be made, so Escape does nothing.
        if (userData == null)
        {
            return;
        }

        
        // A game type other than Undefined means a level is in progress, and settings or help
        // screens return to it.
        var hasActiveLevel = userData.gameType != UserData.GameType.Undefined;
        // Stays null for scenes that have no case below, such as ExitScreen, so nothing is loaded
        // for them.
        SceneName? sceneNameToLoad = null;
        switch (scene)
        {
            case SceneName.MainMenu:
                sceneNameToLoad = SceneName.ExitScreen;
                break;
            case SceneName.GameplayScene:
                sceneNameToLoad = SceneName.PopupGameplayMenu;
                break;
            case SceneName.LevelSelection:
            case SceneName.PuzzleFakeLevelSelection:
                sceneNameToLoad = SceneName.MainMenu;
                break;
            case SceneName.PlayerSettingsScreen:
            case SceneName.GameSettingsScreen:
            case SceneName.AuthorsNamesScreen:
            case SceneName.PlayerStatisticScreen:
            case SceneName.DownloadableContentScreen:
                
                // Settings-style screens go back to the running level if there is one, else to the
                // main menu.
                if (hasActiveLevel)
                {
                    sceneNameToLoad = SceneName.GameplayScene;
                }
                else
                {
                    sceneNameToLoad = SceneName.MainMenu;
                }

                break;
            case SceneName.PopupGameplayMenu:
            case SceneName.HelpGameplayScreen:
                // From the popup menu or the help screen with no level in progress, Escape does
                // nothing.
                if (hasActiveLevel)
                {
                    sceneNameToLoad = SceneName.GameplayScene;
                }
                break;
        }
        
        if (sceneNameToLoad.HasValue)
            eventSender.LoadScene(sceneNameToLoad.Value);
    }
}
