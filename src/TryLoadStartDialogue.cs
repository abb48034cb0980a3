/*
 * On each SceneLoadedEvent, moves the state machine to the configured start dialogue state. The
 * move is unconditional here.
 */
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "TryLoadStartDialogue", menuName = "ScriptableObjects/SceneStateMachine/Operations/TryLoadStartDialogue", order = 1)]
public class TryLoadStartDialogue : Operation
{
    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return stateMachineEvent is SceneLoadedEvent;
    }

    public override void Execute(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider,
        IStateArgsProvider overrideStateArgsProvider = null)
    {
        var historyStateSwither = stateSwitcher as HistoryStateSwither;
        TryLoadStartDialogueArgs args = defaultStateArgsProvider.GetArgsOfType<TryLoadStartDialogueArgs>();
        
        // A new RequestLoadSceneEvent for DemoDialogue is passed with the move instead of the
        // incoming SceneLoadedEvent, so the target state receives a load request.
        historyStateSwither.MoveToState(args.StartDialogueState, 
            new RequestLoadSceneEvent(SceneName.DemoDialogue));
    }

    public override System.Collections.Generic.HashSet<System.Type> GetRequiredArgTypes()
    {
        return new System.Collections.Generic.HashSet<System.Type>()
        {
            typeof(TryLoadStartDialogueArgs),
        };
    }
}
/// <summary>
/// Names the state to enter for the start dialogue.
/// </summary>
public class TryLoadStartDialogueArgs:IStateArgs
{
    public SceneState StartDialogueState;
}
