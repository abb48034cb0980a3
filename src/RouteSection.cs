/*
 * One leg of a Route: a destination point, an optional gate that must return true before the leg
 * may start, and start and end callbacks fired by RouteMovementLogic.
 */
using System;
using UnityEngine;

public class RouteSection
{
    public bool CanStartSection
    {
        get
        {
            // A null gate counts as open.
            return ((canStartSection == null) || canStartSection());
        }
    }

    public Vector3 DestinationWorldPoint
    {
        get
        {
            return destinationWorldPoint;
        }
    }

    protected Vector3 destinationWorldPoint;      

    public Func<bool> canStartSection;
    public Action OnSectionStarted;
    public Action OnSectionEnded;

    public RouteSection(Vector3 worldPosition)
    {
        this.destinationWorldPoint = new Vector3(worldPosition.x, worldPosition.y, worldPosition.z);
        this.canStartSection = null;
        this.OnSectionStarted = null;
        this.OnSectionEnded = null;
    }

    public virtual float CalculateMoveDistance(float dt, float acceleration, float currentSpeedUnitSec)
    {
        // Distance under constant acceleration, a·dt²/2 + v·dt; e.g. a 2, v 3, dt 0.5 gives 0.25 +
        // 1.5 = 1.75.
        return acceleration * dt * (dt / 2) + currentSpeedUnitSec * dt ;
    }

    public virtual Vector3 CalculateMoveDirection(float dt, Vector3 movementLogicPos)
    {
        // Full remaining offset to the destination; dt is not used here.
        return DestinationWorldPoint - movementLogicPos;
    }
}
