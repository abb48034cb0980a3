using StateMachine;
using EventSystem;
using UnityEngine;
using UnityEngine.UIElements;

/**
    An event that is send from the controlling object to a single piece or many pieces
    to mark them as visible and interactable
*/
public class ShowEvent : IStateMachineEvent, IMultipurposeEvent
{
    /// <summary>
    /// Carries no data; only the event type matters.
    /// </summary>
    public ShowEvent() : base()
    {
    }
}
