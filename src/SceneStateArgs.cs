/*
 * Data for one scene state: the scene and overlay it shows, the controller that manages it, and
 * flags that set its scene name and mark it as a background state.
 */
using StateMachine;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneStateArgs : IStateArgs
{
    [HideInInspector]
    public SceneName SceneDefaultName;
    
    [HideInInspector]
    public SceneName OverlaySceneName;

    /// <summary>
    /// A handle to the overlay scene. While that scene is still loaded, unloading uses it in place
    /// of OverlaySceneName.
    /// </summary>
    [HideInInspector]
    public Scene? OverlayScene;

    [HideInInspector]
    public SceneStateController SceneStateController;

    public bool IsConsideringLevel;
    public bool IsBackgroundState;

    private UserData userData => GlobalPlayerDataProvider.getInstance().globalUserData;

    public SceneStateArgs()
    {

    }

    public SceneStateArgs(
        SceneName sceneName,
        SceneStateController sceneStateController,
        SceneName overlaySceneName = global::SceneName.Undefined, 
        Scene? overlayScene = null,
        bool isConsideringLevel = false,
        bool isBackgroundState = false)
    {
        this.SceneDefaultName = sceneName;
        this.OverlaySceneName = overlaySceneName;
        this.OverlayScene = overlayScene;
        
        this.SceneStateController = sceneStateController;

        this.IsConsideringLevel = isConsideringLevel;
        this.IsBackgroundState = isBackgroundState;
    }

    public string SceneName
    {
        get
        {
                // With IsConsideringLevel, the current levelIndex from the shared user data is
                // added after the enum name, so level index 3 adds a trailing 3; otherwise the
                // name is the enum name alone.
                if (IsConsideringLevel)
                {
                    return $"{SceneDefaultName}{userData.levelIndex}";
                }
                else
                {
                    return $"{SceneDefaultName}";
                }           
        }
    }
}
