/*
 * One puzzle island panel, moved in or out through animator triggers with a Back flag that selects
 * direction. A level click stores the chosen level and the puzzle game type in global data. With
 * no saved level it loads the scene at once, and otherwise it opens the saved-game screen.
 */
using UnityEngine;


public class PuzzleModeIsland : MonoBehaviour
{
    public int id;
    public Animator animator;
    public SceneLoadEventSender eventSender;
    /// <summary>
    /// Collected again on every access, and inactive children are included.
    /// </summary>
    public PuzzleModeButton[] PuzzleModeButtons => GetComponentsInChildren<PuzzleModeButton>(true);
    [SerializeField] private RectTransform loadSavedGameScreen;

    public void Show(bool back)
    {
        animator.SetBool("Back", back);
        
        // Clearing the opposite trigger stops a Hide still pending from firing after this Show
        // when calls follow each other quickly.
        animator.ResetTrigger("Hide");
        animator.SetTrigger("Show");
    }
    
    public void Hide(bool back)
    {
        animator.SetBool("Back", back);

        animator.ResetTrigger("Show");
        animator.SetTrigger("Hide");
    }

    private SavedLevelData SavedLevelData => SavedLevelDataProvider.Instance.SavedLevelData;

   
    public void OnButtonClicked(int levelId)
    {
        GlobalPlayerDataProvider.getInstance().globalUserData.puzzleLevelIndex = levelId;
        GlobalPlayerDataProvider.getInstance().globalUserData.gameType = UserData.GameType.Puzzle;
        if(SavedLevelData == null)
        {
            eventSender.LoadScene();
            return;
        }
        
        loadSavedGameScreen.gameObject.SetActive(true);
    }
}
