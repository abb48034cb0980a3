/*
 * Runs on SceneLoadedEvent to unload every suspended scene state except the active one, then sends
 * UnloadedAllSuspendedScenesEvent. It awaits each suspended state's controller unload in turn,
 * then unloads the loading scene if it is loaded. Last, it sweeps loaded Level_ scenes that no
 * suspended or active state owns, keeping the current level's scene. The stateSwitcher must be a
 * HistoryStateSwither.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using StateMachine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "UnloadAllSuspendedScenes", menuName = "ScriptableObjects/SceneStateMachine/Operations/UnloadAllSuspendedScenes", order = 1)]
public class UnloadAllSuspendedScenes : Operation
{
    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return stateMachineEvent is SceneLoadedEvent;
    }

    public override async void Execute(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideStateArgsProvider = null)
    {
        var historyStateSwither = stateSwitcher as HistoryStateSwither;
        var suspendedStates = historyStateSwither.SuspendedStates
            .Where(state => state != historyStateSwither.ActiveState)
            .ToList();
        var loadedLevels = new List<Scene>();
        int sceneCount = SceneManager.sceneCount;
        for (int i = 0; i < sceneCount; i++)
        {
            Scene s = SceneManager.GetSceneAt(i);
            // Gathers every loaded scene whose name starts with Level_; scenes owned by a state
            // are removed below, so only leftovers remain.
            if (s.name.StartsWith("Level_"))
            {
                loadedLevels.Add(s);
            }
        }

        try
        {
            // If the active state has no args or no controller, this throws and the error is
            // ignored, so that scene stays in the list.
            var scene = historyStateSwither.ActiveState
                        .GetArgsOfType<SceneStateArgs>().SceneStateController.gameObject.scene;

            loadedLevels.Remove(scene);
        }
        catch { }

        foreach (var state in suspendedStates)
        {
            var sceneStateArgs = (state as SceneState).GetArgsOfType<SceneStateArgs>();         
            if (sceneStateArgs != null)
            {
                try {
                    Scene? s = sceneStateArgs.SceneStateController?.gameObject.scene;
                    if (s.HasValue) 
                        loadedLevels.Remove(s.Value);

                    // Each unload is awaited before the next one starts. A null controller makes
                    // the awaited value null, which throws and is logged by the catch below.
                    await await sceneStateArgs.SceneStateController?.OnUnloadingScene(state, sceneStateArgs.OverlayScene, sceneStateArgs.OverlaySceneName);
                }
                catch(System.Exception e) 
                {
                    Debug.LogError(
                        $"Fail with {nameof(sceneStateArgs.SceneStateController.OnUnloadingScene)} / Scene name: {sceneStateArgs?.SceneName}: {e}");
                }
            }
            else
            {
                Debug.LogError("sceneStateArgs == null");
            }
        }

        if (SceneLoader.isLoadedScene($"{SceneName.LoadingScene}"))
        {
            await SceneLoader.SceneUnloading(SceneName.LoadingScene); 
        }

        if (loadedLevels.Count > 0)
        {
            Debug.LogError("Has levelScenes");
            foreach (var level in loadedLevels)
            {
                // Keeps only the current level's scene, named "Level_" and its index.
                if (level.name != "Level_" + GlobalPlayerDataProvider.getInstance().globalUserData.CurrentLevelIndex)
                {
                    // These unloads are not awaited, so the completion event below can be sent
                    // before they finish.
                    SceneManager.UnloadSceneAsync(level);
                }
            }
        }

        historyStateSwither.ReceiveEvent(new UnloadedAllSuspendedScenesEvent());
    }
}
