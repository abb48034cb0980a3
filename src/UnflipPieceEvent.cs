/*
 * Data-free state machine event that has no grid position.
 */
using StateMachine;

public class UnflipPieceEvent : IStateMachineEvent, EventSystem.IMultipurposeEvent
{
}
