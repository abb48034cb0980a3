using StateMachine;
using EventSystem;
using UnityEngine;

/**
    An event that is send from the UI layer to a blocker object
    whenever a player tries to interacts with a blocked area
*/
public class RemoveBlockerEvent : IStateMachineEvent, IMultipurposeEvent
{
    /// <summary>
    /// Carries no data; the receiving blocker decides how to respond.
    /// </summary>
    public RemoveBlockerEvent() : base()
    {
    }
}
