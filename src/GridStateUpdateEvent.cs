/*
 * Carries the cells grid and an available swap; FlasksLevelGoalController responds to it only by
 * checking its win condition.
 */
using StateMachine;

public class GridStateUpdateEvent : IGridEvent, IStateMachineEvent, EventSystem.IMultipurposeEvent
{
    public CellsGrid cellsGrid;
    public Swap availableMove;
    public GridPosition GridPosition { get; }

    public GridStateUpdateEvent(CellsGrid cellsGrid, Swap availableMove)
    {
        this.cellsGrid = cellsGrid;
        this.availableMove = availableMove;
    }
}
