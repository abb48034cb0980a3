/*
 * An event asking an element to move along a route with a given movement type. Its completion
 * callback is null when none is passed.
 */
using System;
using EventSystem;
using StateMachine;
using UnityEngine;

public class MoveViaRouteEvent : IStateMachineEvent, IMultipurposeEvent
{
    public Route route;
    public RouteMovementDefintion.RouteMovementType type;
    public Action completeCallback;

    public MoveViaRouteEvent(Route route, RouteMovementDefintion.RouteMovementType type, Action completeCallback = null)
    {
        this.route = route;
        this.type = type;
        this.completeCallback = completeCallback;
    }
}
