/*
 * Starts adventure mode from the first story screen and plays its opening dialogue. It clears the
 * first-start flag, saves, swaps the visible canvases and sets the level fields.
 */
using UnityEngine;

public class FirstStoryScreenController : MonoBehaviour
{
    [SerializeField] private Canvas firstStoryScreenCanvas;
    [SerializeField] private Canvas dialogueBackgroundCanvas;
    [SerializeField] private DialogueSceneController firstStoryScreenDialogue;

    public void OnClick()
    {
        var userData = GlobalPlayerDataProvider.getInstance().globalUserData;
        userData.isFirstStartAdventureMode = false;
        // Runs before UpdateLevelIndex, so the level fields set there are not part of this save.
        userData.Save();

        firstStoryScreenCanvas.enabled = false;
        dialogueBackgroundCanvas.enabled = true;
        UpdateLevelIndex();
        firstStoryScreenDialogue.StartDialogueScene(false);
    }

    /// <summary>
    /// Sets adventure mode at level 1 and resets the last unlocked level to 1, in memory only.
    /// </summary>
    public void UpdateLevelIndex()
    {
        var userData = GlobalPlayerDataProvider.getInstance().globalUserData;
        userData.gameType = UserData.GameType.Adventure;
        userData.levelIndex = 1;
        userData.lastUnlockedLevelIndex = 1;
    }
}
