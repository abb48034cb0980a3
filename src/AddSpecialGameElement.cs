/*
 * Carries one grid cell, an element id and an optional delay in seconds, as an event that can be
 * routed by position.
 */
using StateMachine;

public class AddSpecialGameElement : IGridEvent, IStateMachineEvent, EventSystem.IMultipurposeEvent
{
	public GridPosition position;

	public int elementId;

	public float delay;

	public GridPosition GridPosition => position;

	public AddSpecialGameElement(GridPosition position, int pieceId, float delay = 0f)
	{
		this.position = position;
		elementId = pieceId;
		this.delay = delay;
	}
}
