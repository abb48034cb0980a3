/*
 * Event naming a grid cell and whether its piece fades in (true) or out (false).
 */
using StateMachine;

public class FadePieceEvent : IGridEvent, IStateMachineEvent, EventSystem.IMultipurposeEvent
{
	public GridPosition GridPosition { get; private set; }

	public bool FadeIn { get; private set; }

	public FadePieceEvent(GridPosition gridPosition, bool fadeIn)
	{
		GridPosition = gridPosition;
		FadeIn = fadeIn;
	}
}
