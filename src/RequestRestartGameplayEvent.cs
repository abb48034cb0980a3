/*
 * Empty state machine event type with no data of its own.
 */
using StateMachine;

public class RequestRestartGameplayEvent : IStateMachineEvent
{

}
