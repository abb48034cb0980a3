/*
 * Data-free grid event that always reports GridPosition.Zero.
 */
using StateMachine;
using static GridPosition;

public class ForceCheckMatchesEvent : IGridEvent, IStateMachineEvent, EventSystem.IMultipurposeEvent
{
	public GridPosition GridPosition => Zero;
}
