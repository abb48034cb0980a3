/*
 * Carries a drop-cell request for one grid position through grid events and the state machine.
 */
using EventSystem;
using StateMachine;

public class DropCellEvent : IGridEvent, IStateMachineEvent, IMultipurposeEvent
{
    public GridPosition cellPosition;

    public DropCellEvent(GridPosition cellPosition)
    {
        this.cellPosition = cellPosition;
    }

    public GridPosition GridPosition => cellPosition;
}
