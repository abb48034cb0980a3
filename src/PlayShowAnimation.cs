/*
 * Matches only SceneUnloadedEvent; its Execute body is empty, so running it has no effect.
 */
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "PlayShowAnimation", menuName = "ScriptableObjects/SceneStateMachine/Operations/PlayShowAnimation", order = 1)]
public class PlayShowAnimation : Operation
{
    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return stateMachineEvent is SceneUnloadedEvent;
    }

    /// <summary>
    /// With no awaits inside, this async method finishes synchronously.
    /// </summary>
    public override async void Execute(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider,
        IStateArgsProvider overrideStateArgsProvider = null)
    {

    }
}
