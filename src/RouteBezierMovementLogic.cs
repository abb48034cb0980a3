/*
 * Moves an object along Bezier route sections using a per-section time that runs from 0 to 1. Each
 * Tick adds dt and puts the object at the curve point for that time. At 1 it either finishes the
 * route, starts the next section or waits for it.
 */
using UnityEngine;

public class RouteBezierMovementLogic : RouteMovementLogic
{	
	private float sectionTime;

	
	public override void StartMoving(System.Action completeCallback, RouteMovementDefintion.RouteMovementType type)
	{
		base.StartMoving(completeCallback, type);
		// Resets the curve time so the new movement starts from the beginning of its section.
		sectionTime = 0;
	}
	protected override void StartNextSection()
	{
		base.StartNextSection();
		sectionTime = 0;
	}
	
	protected override void Tick(float dt)
	{
		if (!isMovementInProgress)
			return;
		
		if (isWaitingForNextRouteSection)
			return;
		
		sectionTime += dt;
		
		// Despite its name, this returns a point on the curve, which is assigned directly as the
		// position.
		Vector3 newMoveDir = route.ActiveSection.CalculateMoveDirection(sectionTime, transform.position);
		bool isSectionEnded = false;
		// Time can overshoot; 0.98 plus 0.05 passes 1.03 to the curve on the final frame.
		if (sectionTime >= 1f)
		{
			isSectionEnded = true;
		}
		
		transform.position = newMoveDir;
		
		if (isSectionEnded)
		{
			if (route.NextSection == null)
			{
				// On the last section, fires its end event, clears the movement flags and then
				// invokes the completion callback.
				route.ActiveSection.OnSectionEnded?.Invoke();

				isMovementInProgress = false;
				isWaitingForNextRouteSection = false;

                movementCompleteCallback?.Invoke();
			}
			else if (route.NextSection.CanStartSection)
			{
				StartNextSection();
			}
			else
			{
				// The next section is not ready yet, so a coroutine waits for it to be allowed to
				// start.
				StartCoroutine(WaitForRoutePointToStart(route.NextSection));
			}
		}
	}
}
