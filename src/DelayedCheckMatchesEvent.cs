/*
 * Requests a match check after callDelaySec seconds; as a grid-wide event it reports
 * GridPosition.Zero.
 */
using StateMachine;
using static GridPosition;

public class DelayedCheckMatchesEvent : IGridEvent, IStateMachineEvent, EventSystem.IMultipurposeEvent
{
	public float callDelaySec;

	public GridPosition GridPosition => Zero;

	public DelayedCheckMatchesEvent(float callDelaySec)
	{
		this.callDelaySec = callDelaySec;
	}
}
