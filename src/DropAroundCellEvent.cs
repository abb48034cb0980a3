/*
 * Carries a drop-around-cell request for one grid position through grid events and the state
 * machine.
 */
using EventSystem;
using StateMachine;


public class DropAroundCellEvent : IGridEvent, IStateMachineEvent, IMultipurposeEvent
{
    public GridPosition cellPosition;

    public DropAroundCellEvent(GridPosition cellPosition)
    {
        this.cellPosition = cellPosition;
    }

    public GridPosition GridPosition => cellPosition;
}
