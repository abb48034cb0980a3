/*
 * Handles a gameplay restart request by moving the state machine to the gameplay state that
 * matches the player's current game type, Adventure or Puzzle. Both target states come from
 * RestartGameplaySceneArgs, and the incoming event is passed on with the move.
 */
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "RestartGameplayScene", menuName = "ScriptableObjects/SceneStateMachine/Operations/RestartGameplayScene", order = 1)]
public class RestartGameplayScene : Operation
{
    /// <summary>
    /// Read fresh on each access, so the current global user data is used.
    /// </summary>
    private UserData userData => GlobalPlayerDataProvider.getInstance().globalUserData;

    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return stateMachineEvent is RequestRestartGameplayEvent;
    }

    public override void Execute(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider,
        IStateArgsProvider overrideStateArgsProvider = null)
    {
        var restartArgs = defaultStateArgsProvider.GetArgsOfType<RestartGameplaySceneArgs>();
        // A game type other than Adventure or Puzzle matches no case, so no transition happens.
        switch (userData.gameType)
        {
            case UserData.GameType.Adventure:
                stateSwitcher.MoveToState(restartArgs.adventureGameplayState, stateMachineEvent);
                break;
            case UserData.GameType.Puzzle:
                stateSwitcher.MoveToState(restartArgs.puzzleGameplayState, stateMachineEvent);
                break;
        }

        var grid = (stateSwitcher as HistoryStateSwither).ActiveState.GetArgsOfType<SceneStateArgs>().SceneStateController.GetComponentInChildren<CellsGrid>();
    }
    public override System.Collections.Generic.HashSet<System.Type> GetRequiredArgTypes()
    {
        return new System.Collections.Generic.HashSet<System.Type>()
        {
            typeof(RestartGameplaySceneArgs)
        };
    }
}
/// <summary>
/// Holds the restart target state for each game type.
/// </summary>
public class RestartGameplaySceneArgs : IStateArgs
{
    public SceneState adventureGameplayState;
    public SceneState puzzleGameplayState;
}
