/*
 * A state machine event that is also a multipurpose event and carries a grid position.
 */
using EventSystem;
using StateMachine;

public interface IGridEvent : IStateMachineEvent, IMultipurposeEvent
{
    GridPosition GridPosition { get; }
}
