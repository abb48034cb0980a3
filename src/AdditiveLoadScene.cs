/*
 * Loads a state's scene additively over what is already open, with an optional loading screen and
 * an optional overlay scene. If the scene may exist only once and is already loaded, Execute
 * reuses it and raises SceneLoadedEvent at once. Otherwise it loads the loading screen, asks the
 * previous state's controller to suspend, loads the overlay, and then starts the main load. When
 * the main load completes, a callback binds the new controller to the active state, shows the
 * scene and removes the loading screen. Because Execute is async void, the caller is not told when
 * any of this finishes.
 */
using System.Linq;
using StateMachine;
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(fileName = "AdditiveLoadScene", menuName = "ScriptableObjects/SceneStateMachine/Operations/AdditiveLoadScene", order = 1)]
public class AdditiveLoadScene : Operation
{
    /// <summary>
    /// Accepts every event type.
    /// </summary>
    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return true;
    }

    public override async void Execute(
        StateSwitcherImplementation stateSwitcher, 
        IStateMachineEvent stateMachineEvent, 
        IStateArgsProvider defaultStateArgsProvider,
        IStateArgsProvider overrideStateArgsProvider = null)
    {
        var historyStateSwither = stateSwitcher as HistoryStateSwither;
        LoadSceneArgs loadSceneArgs = defaultStateArgsProvider.GetArgsOfType<LoadSceneArgs>();

        SceneStateArgs sceneStateArgs = overrideStateArgsProvider.GetArgsOfType<SceneStateArgs>();

        // When the state considers the level, the current level index is appended to the base
        // name; for example, base "Forest" with levelIndex 3 gives "Forest_3".
        var loadingSceneName = $"{loadSceneArgs.SceneName}";
        if (sceneStateArgs.IsConsideringLevel) {
            var userData = GlobalPlayerDataProvider.getInstance().globalUserData;
            loadingSceneName += $"_{userData.levelIndex}";
        }

        var hasLoadingScreen = loadSceneArgs.IsHasLoadingScreen;

        bool isBackgroundLoading = loadSceneArgs.IsBackgroundLoading;
        SceneName overlaySceneName = loadSceneArgs.OverlaySceneName;
        Scene? overlayScene = null;
        
        // Reuse path: the loaded scene is activated rather than loaded again, and the active
        // state's args are rebuilt around the existing overlay. The controller is unsuspended
        // unless this is a background load, and SceneLoadedEvent is raised straight away.
        if (loadSceneArgs.OnlyOneScene && SceneLoader.isLoadedScene(loadingSceneName)) {
            SceneLoader.ActivateScene(UnityEngine.SceneManagement.SceneManager.GetSceneByName(loadingSceneName));
            overlayScene = sceneStateArgs.OverlayScene;

            sceneStateArgs = SceneStateExtensions.SetCurrentSceneStateArgs(
                historyStateSwither.ActiveState,
                overlaySceneName,
                overlayScene);

            var sceneStateController = sceneStateArgs.SceneStateController;

            if(!isBackgroundLoading)
                sceneStateController.ReceiveEvent(new RequestChangeSuspendStateEvent(false, ISuspendable.SuspendType.Show));

            stateSwitcher.ReceiveEvent(new SceneLoadedEvent(loadSceneArgs.SceneName));
            return;
        }

        if (hasLoadingScreen)
        {
            // The loading screen is loaded only when it is not already open.
            if(!SceneLoader.isLoadedScene(SceneName.LoadingScene.ToString()))
                await SceneLoader.AdditiveSceneLoading(SceneName.LoadingScene, false, 0);
        }

        // Before the new scene arrives, the previous state's controller, if there is one, is asked
        // to suspend using the configured suspend type.
        if (historyStateSwither.PrevState != null)
        {
            SceneLoader.GetSceneStateController(historyStateSwither.PrevState)?.
                ReceiveEvent(new RequestChangeSuspendStateEvent(true, loadSceneArgs.PrevStateSuspendType));
        }

        if (overlaySceneName != SceneName.Undefined)
        {
            // A depth of 0 keeps the overlay at 0; any other depth puts the overlay 0.1 below the
            // main scene, for example 2 gives 1.9.
            float overlaySceneDepth = loadSceneArgs.OverrideSceneDepth == 0 ? 0 : loadSceneArgs.OverrideSceneDepth - 0.1f;
            overlayScene = await SceneLoader.AdditiveSceneLoading(overlaySceneName, false, overlaySceneDepth);
        }
            
        // The main load is not awaited, so the rest of the work happens in its completion
        // callback.
        SceneLoader.AdditiveSceneLoading(loadingSceneName, true, loadSceneArgs.OverrideSceneDepth).
            ConfigureAwait(true).GetAwaiter().OnCompleted(async () =>
        {
            // Task.Yield pushes the binding into a later continuation, after the load completion
            // itself has returned.
            await System.Threading.Tasks.Task.Yield();
            var newSceneStateController = SceneStateExtensions.SetCurrentSceneStateArgs(
                historyStateSwither.ActiveState,
                overlaySceneName,
                overlayScene)?.SceneStateController;

            // OnLoadedScene is told to show the scene only when this is not a background load.
            if(newSceneStateController?.gameObject?.scene != null)
                newSceneStateController.OnLoadedScene(!isBackgroundLoading);
            
            if(!isBackgroundLoading)
            {
                // The loading screen is unloaded only if the active state has no
                // UnloadAllSuspendedScenes interaction; otherwise it stays loaded here.
                if (SceneLoader.isLoadedScene(SceneName.LoadingScene.ToString()) &&
                    historyStateSwither.ActiveState.Interactions.FirstOrDefault(x => x.Action.GetType() ==
                            typeof(UnloadAllSuspendedScenes)) == null)
                    await SceneLoader.SceneUnloading(SceneName.LoadingScene);
            }
        });
    }
    
    /// <summary>
    /// Only LoadSceneArgs is listed, although Execute also reads SceneStateArgs from the override
    /// provider.
    /// </summary>
    public override System.Collections.Generic.HashSet<System.Type> GetRequiredArgTypes()
    {
        return new System.Collections.Generic.HashSet<System.Type>()
        {
            typeof(LoadSceneArgs),
        };
    }
}
