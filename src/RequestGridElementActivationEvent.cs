using StateMachine;
using EventSystem;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UIElements;

/**
    An event that is send from the UI layer to a piece
    whenever a player tries to interacts a piece
*/
public class RequestGridElementActivationEvent : IGridEvent, StateMachine.IStateMachineEvent, EventSystem.IMultipurposeEvent, IEventOriginatingFromPiece
{
    /// <summary>
    /// Position is public and unset by the constructor; it is filled in before dispatch like other
    /// grid events.
    /// </summary>
    public ActivationType activationType;
    public GridPosition position;

    public RequestGridElementActivationEvent(ActivationType activationType) : base()
    {
        this.activationType = activationType;
    }

    public GridPosition GridPosition
    {
        get
        {
            return position;
        }
        set
        {
            position = value;
        }
    }
}
