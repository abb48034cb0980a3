/*
 * Matches only EditorFakeLoadStateEvent and does nothing when executed. The public static
 * isFirstLoad flag starts true and is shared by every instance.
 */
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "EditorFakeLoadState", menuName = "ScriptableObjects/SceneStateMachine/Operations/EditorFakeLoadState", order = 1)]
public class EditorFakeLoadState : Operation
{
    public static bool isFirstLoad = true;

    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return stateMachineEvent is EditorFakeLoadStateEvent;
    }

    public override void Execute(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideStateArgsProvider = null)
    {
    }
}
