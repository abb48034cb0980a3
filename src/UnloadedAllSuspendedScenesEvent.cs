/*
 * Empty state machine event type with no data of its own.
 */
using EventSystem;
using StateMachine;
using UnityEngine;

public class UnloadedAllSuspendedScenesEvent : IStateMachineEvent
{

}
