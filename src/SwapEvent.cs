/*
 * Holds the route, the other piece, the movement type and a hint flag for a swap. The route, the
 * other piece and the hint flag are fixed at construction, while the movement type can be
 * reassigned afterwards.
 */
using EventSystem;
using StateMachine;
using UnityEngine;

/**
    An event that is send from the UI layer to its pieces
    whenever a player swaps pieces
*/
public class SwapEvent : IStateMachineEvent, IMultipurposeEvent
{
    private Route route;
    private Piece otherPiece;
    private RouteMovementDefintion.RouteMovementType movementType;
    private bool isHint;

    public Route Route {
        get {
            return route;
        } 
    }

    public Piece OtherPiece {
        get {
            return otherPiece;
        } 
    }

    public RouteMovementDefintion.RouteMovementType MovementType
    {
        get { 
            return movementType;
        }
        // This is the only setter, so the same event can be passed on with a changed movement type
        // without building a new one.
        set { 
            movementType = value;
        }
    }

    public bool IsHint
    {
        get { 
            return isHint;
        }
    }

    public SwapEvent(
        Route route,
        Piece otherPiece,
        RouteMovementDefintion.RouteMovementType movementType,
        bool isHint
    )
    {
        this.route = route;
        this.otherPiece = otherPiece;
        this.movementType = movementType;
        this.isHint = isHint;
    }
}
