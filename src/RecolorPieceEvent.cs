/*
 * Carries a request to recolor the piece at one grid position to an optional color, with separate
 * call and action delays and an optional effect object id.
 */
using EventSystem;
using StateMachine;
using UnityEngine;


public class RecolorPieceEvent : IGridEvent, IStateMachineEvent, IMultipurposeEvent
{
    public GridPosition position;
    public int? pieceColor;
    public float callDelaySec;
    public float actionDelaySec;
    public int? effectObjectID;

    /// <summary>
    /// Only callDelaySec is required; actionDelaySec defaults to zero and effectObjectID to null.
    /// </summary>
    public RecolorPieceEvent(GridPosition position, int? pieceColor, float callDelaySec, float actionDelaySec = 0, int? effectObjectID = null)
    {
        this.position = position;
        this.pieceColor = pieceColor;
        this.callDelaySec = callDelaySec;
        this.actionDelaySec = actionDelaySec;
        this.effectObjectID = effectObjectID;
    }

    public GridPosition GridPosition => position;
}
