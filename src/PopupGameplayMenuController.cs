/*
 * In-game menu popup. Awake adapts the level-selection button to the game type and makes restart
 * clear the saved level. The restart, back and menu handlers each show one shared confirmation
 * popup and hide this canvas. Confirming runs that action's scene change, and the popup's closing
 * callback turns the canvas back on.
 */
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

public class PopupGameplayMenuController : MonoBehaviour
{
    [SerializeField] private Button restartButton;
    [SerializeField] private Button levelSelectionButton;
    [SerializeField] private Button mainMenuButton;
    public ConfirmationPopup confirmationPopupPrefab;
    private ConfirmationPopup confirmationPopup;
    public Canvas canvas;

    private UserData userData { get { return GlobalPlayerDataProvider.getInstance().globalUserData; } }

    private void Awake()
    {
        SpecActionForMods();
        // Restarting deletes the saved level file through the provider's null setter.
        restartButton.onClick.AddListener(() => SavedLevelDataProvider.Instance.SavedLevelData = null);
    }

    private void SpecActionForMods()
    {
        // The button needs a LocalizeStringEvent in its children. Infinity mode hides the button
        // instead of changing its text.
        var localizeText = levelSelectionButton.GetComponentInChildren<LocalizeStringEvent>();

        switch (userData.gameType)
        {
            case UserData.GameType.Adventure:
                localizeText.StringReference.SetReference("MainTextDatabase", "TO_BOOK");
                break;
            case UserData.GameType.Puzzle:
                localizeText.StringReference.SetReference("MainTextDatabase", "TO_LEVEL_SEL");
                break;
            case UserData.GameType.InfinityMode:
                levelSelectionButton.gameObject.SetActive(false);
                break;
        }
    }

    private void AddSaveActionToLoadSceneButton(Button button)
    {
        // Replacing the event drops every existing listener, leaving only load-with-save.
        button.onClick = new Button.ButtonClickedEvent();
        button.onClick.AddListener(() => button.GetComponent<SceneLoadEventSender>().LoadScene(LevelController.SaveLevelDataAction));
    }

    public void OnRestartPressed()
    {
        // One popup is created on first use and reused by the later handlers; each call runs Init
        // again with its own message and action.
        if (confirmationPopup == null)
        {
            confirmationPopup = GameObject.Instantiate(confirmationPopupPrefab);
            confirmationPopup.transform.SetParent(transform, true);
        }
        // The canvas stays hidden while the popup is up; the last callback passed to Init turns it
        // back on.
        confirmationPopup.Init("CONFIRM_RESTART", "", () => restartButton.GetComponent<SceneLoadEventSender>().SendEvent(), true, () => canvas.gameObject.SetActive(true));
        canvas.gameObject.SetActive(false);
    }

    public void OnBackPressed()
    {
        if (confirmationPopup == null)
        {
            confirmationPopup = GameObject.Instantiate(confirmationPopupPrefab);
            confirmationPopup.transform.SetParent(transform, true);
        }
        // The book screen event leads to the book or to the islands, as the game type says.
        confirmationPopup.Init("CONFIRM_QUIT", "", () =>
        {
            // Level data is saved before leaving for level selection, whereas restart deletes it.
            LevelController.SaveLevelDataAction();
            levelSelectionButton.GetComponent<SceneLoadEventSender>().SendEvent();
        }, true, () => canvas.gameObject.SetActive(true));
        canvas.gameObject.SetActive(false);
    }

    public void OnMenuPressed()
    {
        if (confirmationPopup == null)
        {
            confirmationPopup = GameObject.Instantiate(confirmationPopupPrefab);
        }
        // Here the save action is passed to LoadScene instead of being run first.
        confirmationPopup.Init("CONFIRM_QUIT", "", () => mainMenuButton.GetComponent<SceneLoadEventSender>().LoadScene(LevelController.SaveLevelDataAction), true, () => canvas.gameObject.SetActive(true));
        canvas.gameObject.SetActive(false);
    }
}
