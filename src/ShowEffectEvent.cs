/*
 * Request to play an effect at a grid cell, carrying the same values EffectManager.ProcessEffect
 * takes: there a null id plays nothing, and a time override replaces the configured display time
 * for that single play.
 */
using StateMachine;
using System;

public class ShowEffectEvent : IGridEvent, IStateMachineEvent, EventSystem.IMultipurposeEvent
{
	public GridPosition position;

	public Nullable<int> effectObjectID;

	public Nullable<float> overrideEffectAnimDelaySec;

	public GridPosition GridPosition => position;

	public ShowEffectEvent(GridPosition position, Nullable<int> effectObjectID, Nullable<float> overrideEffectAnimDelaySec = null)
	{
		this.position = position;
		this.effectObjectID = effectObjectID;
		this.overrideEffectAnimDelaySec = overrideEffectAnimDelaySec;
	}
}
