/*
 * Carries a request to spawn a piece of a given type id at one grid position through grid events
 * and the state machine.
 */
using EventSystem;
using StateMachine;


public class SpawnPieceEvent : IGridEvent, IStateMachineEvent, IMultipurposeEvent
{
    public GridPosition cellPosition;
    public int pieceTypeId;

    public SpawnPieceEvent(GridPosition cellPosition, int pieceTypeId)
    {
        this.cellPosition = cellPosition;
        this.pieceTypeId = pieceTypeId;
    }

    public GridPosition GridPosition => cellPosition;
}
