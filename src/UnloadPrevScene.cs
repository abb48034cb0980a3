/*
 * On SceneLoadedEvent, unloads the previous state's scene and its overlay through that state's
 * controller, unless the state is flagged as a background state.
 */
using UnityEngine;
using StateMachine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(fileName = "UnloadPrevScene", menuName = "ScriptableObjects/SceneStateMachine/Operations/UnloadPrevScene", order = 1)]
public class UnloadPrevScene : Operation
{
    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return stateMachineEvent is SceneLoadedEvent;
    }

    public override async void Execute(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideStateArgsProvider = null)
    {
        var historyStateSwither = stateSwitcher as HistoryStateSwither;

        if (historyStateSwither.PrevState == null)
            return;// at first state

        // The previous state must carry SceneStateArgs with a controller; a missing one throws
        // inside this async void method.
        var prevSceneStateArgs = historyStateSwither.PrevState.GetArgsOfType<SceneStateArgs>();
        var sceneStateController = prevSceneStateArgs.SceneStateController;

        bool isBackgroundState = prevSceneStateArgs.IsBackgroundState;

        if (!isBackgroundState)
        {
            await await sceneStateController.OnUnloadingScene(historyStateSwither.PrevState, prevSceneStateArgs.OverlayScene, prevSceneStateArgs.OverlaySceneName);
        }
    }
}
