/*
 * Base class for end-of-level screens. When the Spine animation reports a completed track, it
 * loads the additive pop-up scene, restores the previous active scene and shows the statistics
 * canvas. Subclasses hook buttons to the actions built here. Those actions request scene changes
 * through the scene state machine and, on continue, advance saved progress by game type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Spine.Unity;
using Spine;
using EventSystem;

public abstract class GameEndScreenController : MonoBehaviour
{
    [SerializeField] protected SkeletonAnimation animObject;
    [SerializeField] protected Canvas statisticCanvas;

    private SceneStateMachine stateMachine;

    private UserData userData => GlobalPlayerDataProvider.getInstance().globalUserData;

    private void Awake()
    {
        stateMachine = SceneStateMachineObject.Instance.StateMachine;
    }

    public virtual void Start()
    {
        // The handler runs on every completion the animation state reports.
        animObject.AnimationState.Complete += State_Complete;
    }

    private async void State_Complete(TrackEntry trackEntry)
    {
        Scene activeScene = SceneManager.GetActiveScene();
        await SceneLoader.AdditiveSceneLoading(SceneName.AdditivePopUpScreen);
        // Restores the scene that was active before the load, in case the load changed it.
        SceneManager.SetActiveScene(activeScene);
        statisticCanvas.gameObject.SetActive(true);
    }

    protected void UnloadAdditiveScene()
    {
        SceneLoader.SceneUnloading(SceneName.AdditivePopUpScreen);
    }

    protected UnityEngine.Events.UnityAction ConfigureContinueAction()
    {
        // The game type is read when the action is built, while progress values are read when the
        // button is clicked.
        switch (userData.gameType)
        {
            case UserData.GameType.Adventure:
                return () => {
                    LoadScene(SceneName.Level);
                    // Unlocks the next level only when the player is on the latest unlocked level
                    // below 72. Example: level 5 with 5 unlocked gives 6 and 6, while replaying
                    // level 3 only moves levelIndex to 4.
                    if (userData.levelIndex == userData.lastUnlockedLevelIndex && userData.levelIndex < 72)
                    {
                        userData.lastUnlockedLevelIndex++;
                    }
                    userData.levelIndex++;
                    userData.Save();
                };
            case UserData.GameType.Puzzle:
                return () => {
                    LoadScene(SceneName.PuzzleFakeLevelSelection);
                    int puzzleLevelToLoad = userData.puzzleLevelIndex + 1;
                    // An index outside 1000 to 1032 leaves the puzzle index unchanged, but the
                    // data is still saved.
                    if (puzzleLevelToLoad >= 1000 && puzzleLevelToLoad <= 1032)
                    {
                        userData.UnlockPuzzleLevel(puzzleLevelToLoad);
                        userData.puzzleLevelIndex = puzzleLevelToLoad;
                    }
                    userData.Save();
                };
        }

        // Other game types get an action that does nothing.
        return () => { };
    }

    protected UnityEngine.Events.UnityAction ConfigureRestartAction()
    {
        return () => {
            stateMachine.ReceiveEvent(new RequestRestartGameplayEvent());
        };
    }

    protected UnityEngine.Events.UnityAction ConfigureReturnAction()
    {
        switch (userData.gameType)
        {
            case UserData.GameType.Adventure:
                return () => {
                    LoadScene(SceneName.LevelSelection);
                };
            case UserData.GameType.Puzzle:
                return () => {
                    LoadScene(SceneName.PuzzleFakeLevelSelection);
                };
            case UserData.GameType.InfinityMode:
                return () => {
                    LoadScene(SceneName.MainMenu);
                };
        }

        return () => { };
    }

    private void LoadScene(SceneName loadSceneName, SceneName overlaySceneName = SceneName.Undefined)
    {
        stateMachine.ReceiveEvent(new RequestLoadSceneEvent(loadSceneName, overlaySceneName));
    }
}
