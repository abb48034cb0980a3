/*
 * Asks whether to resume a saved level. OK makes the saved level the current one and loads the
 * scene. Cancel discards the saved data and loads the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadSavedGameScreenController : MonoBehaviour
{
    [SerializeField]
    private Image blurredImage;
    [SerializeField] 
    private float blurRadius = 5;

    [Space(20)]
    [SerializeField]
    private SceneLoadEventSender sceneLoadEventSender;

    /// <summary>
    /// Re-read from the global provider on every access.
    /// </summary>
    private UserData userData => GlobalPlayerDataProvider.getInstance().globalUserData;

    private void Start()
    {
        // Pushes blurRadius into the image material's _Radius float once at start.
        blurredImage.material.SetFloat("_Radius", this.blurRadius);
    }

    public void OnOkPressed()
    {
        userData.CurrentLevelIndex = SavedLevelDataProvider.Instance.SavedLevelData.levelId;
        sceneLoadEventSender.LoadScene();
    }

    public void OnCancelPressed()
    {
        SavedLevelDataProvider.Instance.SavedLevelData = null;
        sceneLoadEventSender.LoadScene();
    }
}
