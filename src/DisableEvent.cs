/*
 * Event with no data; only its type matters, e.g. to EventTypeMatches.
 */
using EventSystem;
using StateMachine;
using UnityEngine;

public class DisableEvent : IStateMachineEvent, IMultipurposeEvent
{
    public DisableEvent() { }
}
