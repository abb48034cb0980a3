/*
 * Grid event carrying the position of a cell whose state changed, fixed at construction.
 */
using EventSystem;
using StateMachine;

public class CellStateChangedEvent : IGridEvent
{
    GridPosition position;
    public CellStateChangedEvent(GridPosition position)
    {
        this.position = position;
    }

    public GridPosition GridPosition => position;
}
