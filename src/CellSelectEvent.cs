/*
 * Event carrying a grid position, usable through grid, state-machine and general event channels.
 */
using StateMachine;
using EventSystem;

public class CellSelectEvent : IGridEvent, IStateMachineEvent, IMultipurposeEvent
{
    public GridPosition GridPosition { get; }
}
