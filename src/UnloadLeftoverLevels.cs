/*
 * On SceneLoadedEvent, unloads the scenes of every suspended state other than the active one, one
 * after another. It then unloads the loading scene if it is still loaded and sends
 * UnloadedAllSuspendedScenesEvent. Unlike UnloadAllSuspendedScenes, it leaves Level_ scenes that
 * no state owns alone. The stateSwitcher must be a HistoryStateSwither.
 */
using System.Linq;
using UnityEngine;
using StateMachine;
using System;

[CreateAssetMenu(fileName = "UnloadLeftoverLevels", menuName = "ScriptableObjects/SceneStateMachine/Operations/UnloadLeftoverLevels", order = 1)]
public class UnloadLeftoverLevels : Operation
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

        foreach (var state in suspendedStates)
        {
            var sceneStateArgs = (state as SceneState).GetArgsOfType<SceneStateArgs>();
            if (sceneStateArgs != null)
            {
                try
                {
                    // Each controller unload is awaited in turn. A missing controller makes the
                    // awaited value null, which throws and is only logged, so the loop goes on.
                    await await sceneStateArgs.SceneStateController?.OnUnloadingScene(state, sceneStateArgs.OverlayScene, sceneStateArgs.OverlaySceneName);
                }
                catch (Exception e)
                {
                    Debug.LogError($"Fail with {nameof(sceneStateArgs.SceneStateController.OnUnloadingScene)} / Scene name: {sceneStateArgs?.SceneName}: {e}");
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

        // Sent only after every awaited unload above has finished.
        historyStateSwither.ReceiveEvent(new UnloadedAllSuspendedScenesEvent());
    }
}
