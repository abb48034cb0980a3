/*
 * Creates one persistent handler after the first scene loads that reacts to application focus
 * changes. It pauses the music while the app is unfocused. If focus is lost during gameplay and
 * the level is not over, it opens the gameplay popup menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PermanentAppFocusHandler : MonoBehaviour
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
    private static void OnRuntimeMethodLoad()
    {
        // DontDestroyOnLoad keeps this object across scene changes, so focus handling works in
        // every later scene.
        DontDestroyOnLoad((new GameObject("PermanentAppFocusHandler")).AddComponent<PermanentAppFocusHandler>());
    }

    private SceneLoadEventSender eventSender;


    private void Awake()
    {
        eventSender = gameObject.AddComponent<SceneLoadEventSender>();
    }

    private void OnApplicationFocus(bool focus)
    {
        MusicPlayerController.Instance.SetPause(!focus);
        if (!focus)
        {
            var sceneName = SceneManager.GetActiveScene().GetDefaultSceneName();
            var levelController = FindObjectOfType<LevelController>();
            // A level that is over, or any scene other than gameplay, gets only the music pause.
            if (levelController != null && !levelController.IsGameOver && sceneName == SceneName.GameplayScene)
            {
                eventSender.LoadScene(SceneName.PopupGameplayMenu);
            }
        }
    }
}
