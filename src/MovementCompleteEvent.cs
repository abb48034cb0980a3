/*
 * An event reporting that a route movement finished, tagged with its movement type.
 * CombineOperation sends it with Combine once the move to the bonus position completes.
 */
using EventSystem;
using StateMachine;
using UnityEngine.Playables;

public class MovementCompleteEvent : IStateMachineEvent, IMultipurposeEvent
{
    private RouteMovementDefintion.RouteMovementType movementType;

    public RouteMovementDefintion.RouteMovementType MovementType
    {
        get
        {
            return movementType;
        }
    }

    public MovementCompleteEvent(RouteMovementDefintion.RouteMovementType movementType)
    {
        this.movementType = movementType;
    }
}
