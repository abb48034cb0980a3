/*
 * Empty state machine event type with no data of its own.
 */
using StateMachine;
using UnityEngine;

public class RequestLoadBookScreenEvent : IStateMachineEvent
{
}
