/*
 * After a scene finishes loading, requests the player settings screen when the current user has no
 * name yet.
 */
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "TryFirstShowPlayerSettingsScreen", menuName = "ScriptableObjects/SceneStateMachine/Operations/TryFirstShowPlayerSettingsScreen", order = 1)]
public class TryFirstShowPlayerSettingsScreen : Operation
{
    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return stateMachineEvent is SceneLoadedEvent;
    }

    public override void Execute(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider,
        IStateArgsProvider overrideStateArgsProvider = null)
    {
        var historyStateSwither = stateSwitcher as HistoryStateSwither;

        var sceneStateArgs = historyStateSwither.ActiveState.GetArgsOfType<SceneStateArgs>();
        // Nothing is requested while the active state has no scene controller bound.
        if (sceneStateArgs.SceneStateController == null)
            return;

        var globalUserData = GlobalPlayerDataProvider.getInstance().UserDataConfig.CurrentUserData;
        
        // Missing user data is treated the same as a missing user name.
        if(globalUserData?.userName==null)
            historyStateSwither.ReceiveEvent(new RequestLoadSceneEvent(SceneName.PlayerSettingsScreen));
    }
}
