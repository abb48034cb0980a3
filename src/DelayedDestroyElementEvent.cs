/*
 * Event holding only a grid cell, set at construction and exposed read-only through GridPosition.
 */
using StateMachine;
using static GridPosition;

public class DelayedDestroyElementEvent : IGridEvent, IStateMachineEvent, EventSystem.IMultipurposeEvent
{
	private GridPosition position;

	public GridPosition GridPosition => position;

	public DelayedDestroyElementEvent(GridPosition position)
	{
		this.position = position;
	}
}
