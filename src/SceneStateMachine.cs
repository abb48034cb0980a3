/*
 * Serializable wrapper around a HistoryStateSwither built from a permanent state set in the
 * inspector. It accepts any multipurpose event but passes on only state machine events.
 */
using System;
using EventSystem;
using StateMachine;
using UnityEngine;

[Serializable]
public class SceneStateMachine : IEventListener
{
	[SerializeField]
	protected UnityEngine.Object permanentState;

	private HistoryStateSwither _implementation;

	public HistoryStateSwither Implementation
	{
		get
		{
			// Reading Implementation before Init builds a switcher with no owner.
			if (_implementation == null)
			{
				Init(null);
			}
			return _implementation;
		}
	}

	public IStateMachineOwner Owner => _implementation?.Owner;

	public void Init(IStateMachineOwner owner)
	{
		// Replaces any existing switcher; the as cast yields null when permanentState is not an
		// IState.
		_implementation = new HistoryStateSwither(owner, permanentState as IState);
	}

	public void ReceiveEvent(IMultipurposeEvent multipurposeEvent)
	{
		if (multipurposeEvent is IStateMachineEvent evt)
		{
			Implementation.ReceiveEvent(evt);
		}
	}
}
