/*
 * When a scene load is requested, hides the scene of the state that was active before, unless that
 * state is marked as a background state.
 */
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "HidePrevScene", menuName = "ScriptableObjects/SceneStateMachine/Operations/HidePrevScene", order = 1)]
public class HidePrevScene : Operation
{
    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return stateMachineEvent is RequestLoadSceneEvent;
    }

    public override async void Execute(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider,
        IStateArgsProvider overrideStateArgsProvider = null)
    {
        var historyStateSwither = stateSwitcher as HistoryStateSwither;
        // When there is no previous state, there is nothing to hide.
        if (historyStateSwither.PrevState == null)
        {
            return;
        }
        var sceneStateArgs = historyStateSwither.PrevState.GetArgsOfType<SceneStateArgs>();

        bool isBackgroundState = sceneStateArgs.IsBackgroundState;
        // Background states keep their scene visible.
        if (isBackgroundState)
        {
            return;
        }

        // The null-conditional skips a previous state that has no controller bound.
        sceneStateArgs.SceneStateController?.ChangeVisibilitySceneState(false);
    }
}
