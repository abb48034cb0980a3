/*
 * Boots the scene state machine: it shows the splash screens, sends a reset event when they
 * finish, and unloads this object's own scene once another scene becomes active.
 */
using StateMachine;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartStatesController : MonoBehaviour
{
    public SplashScreensDisplay splashScreensDisplay;

    void Awake()
    {
        SceneStateMachine stateMachine = SceneStateMachineObject.Instance.StateMachine;

        SceneManager.activeSceneChanged += FirstSetState;

        splashScreensDisplay.ShowSplashScreens(() => { stateMachine.ReceiveEvent(new ResetEvent()); });

        Application.targetFrameRate = 60;
        QualitySettings.vSyncCount = 1;
    }

    void FirstSetState(Scene prevScene, Scene activeScene)
    {
        // Scene switches that don't leave this object's scene are ignored, and the handler stays
        // subscribed until its scene unloads without an exception.
        if (prevScene != this.gameObject.scene)
            return;

        try {
            SceneManager.UnloadSceneAsync(prevScene);
            SceneManager.activeSceneChanged -= FirstSetState;
        }
        catch (System.Exception e) 
        { 
            Debug.LogError($"Fail with unload prev scene {prevScene.name}: {e}"); 
        }
    }
}
