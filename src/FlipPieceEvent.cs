/*
 * State machine event carrying a callback and no grid position.
 */
using StateMachine;
using System;

public class FlipPieceEvent : IStateMachineEvent, EventSystem.IMultipurposeEvent
{
	public Action callback;

	public FlipPieceEvent(Action callback)
	{
		this.callback = callback;
	}
}
