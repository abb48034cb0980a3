/*
 * Starts infinity mode by setting the global user data's game type. It then loads the mode
 * straight away when there is no saved level, and otherwise opens the load-saved-game screen.
 */
using TMPro;
using UnityEngine;

public class InfinityModeButton : MonoBehaviour
{

    [SerializeField]
    private SceneLoadEventSender playEventSender;

    [SerializeField]
    private RectTransform loadSavedGameScreen;

    private SavedLevelData SavedLevelData { get => SavedLevelDataProvider.Instance.SavedLevelData; }

    public void OnButtonClicked()
    {
        GlobalPlayerDataProvider.getInstance().globalUserData.gameType = UserData.GameType.InfinityMode;


        if (SavedLevelData == null)
        {
            playEventSender.LoadInfinityMode();
        }
        else
        {
            loadSavedGameScreen.gameObject.SetActive(true);
        }
    }
}
