/*
 * Data-free grid event whose position is always GridPosition.Zero.
 */
using StateMachine;
using static GridPosition;

public class ForceDestructionMode : IGridEvent, IStateMachineEvent, EventSystem.IMultipurposeEvent
{
	public GridPosition GridPosition => Zero;
}
