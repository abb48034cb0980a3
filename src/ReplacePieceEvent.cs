/*
 * Names a grid cell whose piece is replaced, with a nullable color and a flip flag that defaults
 * to false.
 */
using System;
using StateMachine;

public class ReplacePieceEvent : IGridEvent, IStateMachineEvent, EventSystem.IMultipurposeEvent
{
	public GridPosition position;

	public Nullable<int> pieceColor;

	public bool flip;

	public GridPosition GridPosition => position;

	public ReplacePieceEvent(GridPosition position, Nullable<int> pieceColor, bool flip = false)
	{
		this.position = position;
		this.pieceColor = pieceColor;
		this.flip = flip;
	}
}
