/*
 * Moves this transform along a Route each frame with accelerating speed. StartMoving applies a
 * speed profile from the config, then starts the first section at once or, if its gate is closed,
 * waits in a coroutine. Tick steps toward the active section's destination, snaps onto it when the
 * step would overshoot, then starts the next section or, with none left, ends the last one, clears
 * the flags and invokes the completion callback. SetRoute must be called before StartMoving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RouteMovementLogic : MonoBehaviour
{
    [SerializeField] protected float initialSpeedUnitSec;
    protected float currentSpeedUnitSec;
    [SerializeField] protected float acceleration;
    [SerializeField] protected float maxSpeedUnitSec;

    protected Route route;
    [SerializeField] protected RouteMovementConfig movementConfig;

    protected bool isWaitingForNextRouteSection;
    protected bool isMovementInProgress;
    protected Action movementCompleteCallback;

    private void Update()
    {
        Tick(Time.deltaTime);
    }

    protected float CalculateNewSpeed(float dt)
    {
        // Speed grows by acceleration times dt, clamped to plus or minus the cap; e.g. speed 4,
        // acceleration 10, dt 0.1, max 4.5 gives 4.5.
        return Mathf.Clamp(acceleration * dt + currentSpeedUnitSec, -maxSpeedUnitSec, maxSpeedUnitSec);
    }

    public void SetRoute(Route route)
    {
        this.route = route;
    }

    public virtual void StartMoving(Action completeCallback, RouteMovementDefintion.RouteMovementType type)
    {
        RouteMovementDefintion configData = movementConfig?.GetDefintion(type);
        if ( configData != null)
        {
            // fixedTime 0 takes the speed values straight from the config; otherwise acceleration
            // is solved so the trip lasts fixedTime.
            if (configData.fixedTime == 0)
            {
                initialSpeedUnitSec = configData.initialSpeed;
                acceleration = configData.acceleration;
                maxSpeedUnitSec = configData.maxSpeed;
            }
            else
            {
                initialSpeedUnitSec = configData.initialSpeed;
                maxSpeedUnitSec = configData.maxSpeed;

                // Distance is the route length plus the gap from the current position to the next
                // section's destination.
                var distance = route.Length + (route.NextSection.DestinationWorldPoint - this.transform.position).magnitude;

                // From d = v0·t + a·t²/2: e.g. distance 10, initial speed 2, fixedTime 2 gives a =
                // 2·(10 − 4)/4 = 3. maxSpeed still clamps, so the trip can take longer.
                acceleration = 2 * (distance - initialSpeedUnitSec * configData.fixedTime) / (configData.fixedTime * configData.fixedTime);
            }
        }

        if (route == null)
        {
            throw new Exception("Movement route is null");
        }
        if (route.NextSection == null)
        {
            throw new Exception("Movement route has no sections");
        }

        movementCompleteCallback = completeCallback;
        isMovementInProgress = true;
        // Each run starts from the initial speed, not the speed left from a previous move.
        currentSpeedUnitSec = initialSpeedUnitSec;

        if (route.NextSection.CanStartSection)
        {
            StartNextSection();
        }
        else
        {
            StartCoroutine(WaitForRoutePointToStart(route.NextSection));
        }
    }

    protected virtual void StartNextSection()
    {
        // Ends the current section, if any, before advancing, so callbacks fire
        // ended-then-started.
        route.ActiveSection?.OnSectionEnded?.Invoke();        
        route.MoveToNextSection();
        route.ActiveSection.OnSectionStarted?.Invoke();
        // Clears the wait flag so Tick resumes moving.
        isWaitingForNextRouteSection = false;
    }

    protected IEnumerator WaitForRoutePointToStart(RouteSection section)
    {
        isWaitingForNextRouteSection = true;

        // Only reached when CanStartSection was false, so the delegate is non-null here.
        while (!section.canStartSection())
        {
            yield return new WaitForEndOfFrame();
        }

        StartNextSection();

        yield return null;
    }

    protected virtual void Tick(float dt)
    {
        if (!isMovementInProgress)
        {
            return;
        }

        // No movement while a coroutine waits for the next section's gate.
        if (isWaitingForNextRouteSection)
        {
            return;
        }

        var movementDirection = route.ActiveSection.CalculateMoveDirection(dt, this.transform.position);
        float movement = route.ActiveSection.CalculateMoveDistance(dt, acceleration, currentSpeedUnitSec);

        // Snap to destination
        Vector3 targetPosition;
        bool routeEnded = false;
        // If this frame's step reaches or passes the destination, move exactly onto it and treat
        // the section as finished; e.g. 0.3 left with a 0.5 step moves 0.3.
        if (movement < movementDirection.magnitude)
        {
            targetPosition = movementDirection.normalized * movement;
        }
        else
        {
            targetPosition = movementDirection;
            routeEnded = true;
        }
        
        this.transform.Translate(targetPosition);

        // Speed updates after the move, so this frame used the previous speed.
        currentSpeedUnitSec = CalculateNewSpeed(dt);

        if (routeEnded)
        {
            if (route.NextSection == null)
            {
                // Last section: fire its end callback here, since StartNextSection will not run
                // again.
                route.ActiveSection.OnSectionEnded?.Invoke();
                isMovementInProgress = false;
                isWaitingForNextRouteSection = false;
                movementCompleteCallback?.Invoke();
            }
            else
            {
                if (route.NextSection.CanStartSection)
                {
                    StartNextSection();
                }
                else
                {
                    StartCoroutine(WaitForRoutePointToStart(route.NextSection));
                }
            }
        }
    }

    public void ResetSpeed()
    {
        // Restores initialSpeedUnitSec, which StartMoving may have replaced from the config.
        currentSpeedUnitSec = initialSpeedUnitSec;
    }

}
