/*
 * Carries a request to clear the cell at one grid position through grid events and the state
 * machine.
 */
using EventSystem;
using StateMachine;

public class ClearCellEvent : IGridEvent, IStateMachineEvent, IMultipurposeEvent
{
    public GridPosition cellPosition;

    public ClearCellEvent(GridPosition cellPosition)
    {
        this.cellPosition = cellPosition;
    }

    public GridPosition GridPosition => cellPosition;
}
