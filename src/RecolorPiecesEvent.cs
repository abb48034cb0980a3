/*
 * Bundles a grid-wide recolor as a single event at GridPosition.Zero: an effect to show, one event
 * per piece to recolor, and a delayed match check.
 */
using StateMachine;
using static GridPosition;

public class RecolorPiecesEvent : IGridEvent, IStateMachineEvent, EventSystem.IMultipurposeEvent
{
	public ShowEffectEvent showEffectEvent;

	public RecolorPieceEvent[] recolorPieceEvents;

	public DelayedCheckMatchesEvent delayedCheckMatchesEvent;

	public GridPosition GridPosition => Zero;

	public RecolorPiecesEvent(ShowEffectEvent showEffectEvent, RecolorPieceEvent[] recolorPieceEvents, DelayedCheckMatchesEvent delayedCheckMatchesEvent)
	{
		this.showEffectEvent = showEffectEvent;
		this.recolorPieceEvents = recolorPieceEvents;
		this.delayedCheckMatchesEvent = delayedCheckMatchesEvent;
	}
}
