/*
 * Describes a route section as a Bezier curve through control points, from the first point to the
 * last.
 */
using System.Linq;
using UnityEngine;

public class RouteBezierSection : RouteSection
{
    public Vector3[] worldPositions;
	private Vector3 startWorldPoint;

	/// <summary>
	/// Needs at least one point, otherwise First() and Last() throw; it clears the start condition
	/// and both event callbacks.
	/// </summary>
	public RouteBezierSection(params Vector3[] worldPositions)
		: base(worldPositions.Last())
	{
		this.worldPositions = worldPositions;
        this.startWorldPoint = worldPositions.First();
		this.destinationWorldPoint = worldPositions.Last();

		canStartSection = null;
		OnSectionStarted = null;
		OnSectionEnded = null;
	}
	/// <summary>
	/// dt acts as the curve parameter t; movementLogicPos is not used.
	/// </summary>
	public override Vector3 CalculateMoveDirection(float dt, Vector3 movementLogicPos)
	{
        return BezierUtils.GetPointOnCurve(worldPositions, dt);
    }
}
