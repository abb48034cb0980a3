/*
 * Loads one state's scene additively at depth 0, with no overlay and an optional loading screen.
 * If the scene is already open, it is activated, rebound to the active state, unsuspended, and
 * SceneLoadedEvent is raised at once. Otherwise the load finishes in a callback that binds the new
 * controller, shows the scene and removes the loading screen.
 */
using System.Linq;
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "SingleLoadScene", menuName = "ScriptableObjects/SceneStateMachine/Operations/SingleLoadScene", order = 1)]
public class SingleLoadScene : Operation
{
    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return true;
    }

    public override async void Execute(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider,
        IStateArgsProvider overrideStateArgsProvider = null)
    {
        var historyStateSwither = stateSwitcher as HistoryStateSwither;
        LoadSceneArgs loadSceneArgs = defaultStateArgsProvider.GetArgsOfType<LoadSceneArgs>();

        var loadingSceneName = loadSceneArgs.SceneName;
        var hasLoadingScreen = loadSceneArgs.IsHasLoadingScreen;

        // Reuse path: the scene is not loaded a second time.
        if (SceneLoader.isLoadedScene(loadingSceneName.ToString()))
        {
            Debug.Log($"Scene {loadingSceneName} is loaded");
            SceneLoader.ActivateScene(UnityEngine.SceneManagement.SceneManager.GetSceneByName(loadingSceneName.ToString()));
            
            // Passing SceneName.Undefined and null binds the state with no overlay scene.
            var sceneStateController = SceneStateExtensions.SetCurrentSceneStateArgs(
                historyStateSwither.ActiveState,
                SceneName.Undefined,
                null)?.SceneStateController;
            
            // Resumes the reused scene's controller with the Show suspend type.
            sceneStateController.ReceiveEvent(new RequestChangeSuspendStateEvent(false, ISuspendable.SuspendType.Show));
            
            stateSwitcher.ReceiveEvent(new SceneLoadedEvent(loadSceneArgs.SceneName));
            return;
        }
        
        if (hasLoadingScreen)
        {
            // The loading screen is loaded here without first checking whether it is already open.
            await SceneLoader.AdditiveSceneLoading(SceneName.LoadingScene, false, 0);
        }

        // The load is not awaited, so the rest of the work runs in its completion callback after
        // Execute has returned.
        SceneLoader.AdditiveSceneLoading(loadingSceneName, true, 0).
            ConfigureAwait(true).GetAwaiter().OnCompleted(async () =>
        {
            await System.Threading.Tasks.Task.Yield();
            
            var sceneStateController = SceneStateExtensions.SetCurrentSceneStateArgs(
                historyStateSwither.ActiveState,
                SceneName.Undefined,
                null)?.SceneStateController;
            
            Debug.Log($"sceneController name: {sceneStateController?.name}");
            
            // A scene loaded this way is always shown.
            if(sceneStateController?.gameObject?.scene != null)
                sceneStateController.OnLoadedScene(true);

            // The loading screen is removed only when this call loaded it and the active state has
            // no UnloadAllSuspendedScenes interaction.
            if (hasLoadingScreen)
            {
                if (historyStateSwither.ActiveState.Interactions.FirstOrDefault(x => x.Action.GetType() ==
                            typeof(UnloadAllSuspendedScenes)) == null)
                    await SceneLoader.SceneUnloading(SceneName.LoadingScene);
            }
        });
        
    }

    public override System.Collections.Generic.HashSet<System.Type> GetRequiredArgTypes()
    {
        return new System.Collections.Generic.HashSet<System.Type>()
        {
            typeof(LoadSceneArgs),
        };
    }
}
