/*
 * Pairs a grid cell with a damage event, so the damage can be routed by position.
 */
using StateMachine;

public class DamageCellEvent : IGridEvent, IStateMachineEvent, EventSystem.IMultipurposeEvent
{
	public GridPosition GridPosition { get; private set; }

	public DamageEvent DamageEvent { get; private set; }

	public DamageCellEvent(GridPosition gridPosition, DamageEvent damageEvent)
	{
		GridPosition = gridPosition;
		DamageEvent = damageEvent;
	}
}
