/*
 * Three state machine operations react to a GridElementStateUpdateRequest by refreshing one part
 * of the owning grid element's state: its definition, its capabilities or its status. Each checks
 * its own flag on the request, so one request can trigger any combination of them. Each writes the
 * new data into the owner's state and then notifies the owner's listener with a
 * GridElementStateUpdate. Definition data comes from the owner itself, while capabilities and
 * status are taken from the arg providers, and those two operations list their type as a required
 * arg.
 */
using System;
using System.Collections.Generic;
using StateMachine;
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(fileName = "UpdateDefinition", menuName = "ScriptableObjects/Gameplay/GridElement/Operations/UpdateDefinition", order = 1)]
public class UpdateGridElementDefinition : Operation
{
	public GridElementType elementType;

	public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
	{
		return stateMachineEvent is GridElementStateUpdateRequest;
	}

	public override void Execute(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideStateArgsProvider = null)
	{
		var updateRequest = MaybeCastEventToType<GridElementStateUpdateRequest>(stateMachineEvent);
		if (updateRequest.UpdateDefinition)
		{
			var owner = stateSwitcher.Owner as IGridElement;
			// Owners that are not grid elements are skipped without any change.
			if (owner == null)
				return;

			var definitionData = owner.GetDefinitionData();
			// The data comes from the owner itself, so no args are needed, which matches the empty
			// set returned below.
			owner.GetState().UpdateDefinition(definitionData);
			// The notice goes out after the state write, so listeners see the new data; the
			// null-conditional skips owners without a listener.
			owner.GetEventListener()?.ReceiveEvent(new GridElementStateUpdate());
		}
	}

	public override HashSet<Type> GetRequiredArgTypes()
	{
		return new HashSet<Type>();
	}
}

[CreateAssetMenu(fileName = "UpdateCapabilities", menuName = "ScriptableObjects/Gameplay/GridElement/Operations/UpdateCapabilities", order = 1)]
public class UpdateGridElementCapabilities : Operation
{
	public GridElementType elementType;

	public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
	{
		return stateMachineEvent is GridElementStateUpdateRequest;
	}

	public override void Execute(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideStateArgsProvider = null)
	{
		var updateRequest = MaybeCastEventToType<GridElementStateUpdateRequest>(stateMachineEvent);
		if (updateRequest.UpdateCapabilities)
		{
			var owner = stateSwitcher.Owner as IGridElement;
			if (owner == null)
				return;

			var capabilities = MaybeExtractArgsFromProviders<GridElementCapabilities>(defaultStateArgsProvider, overrideStateArgsProvider);
			owner.GetState().UpdateCapabilities(capabilities);
			owner.GetEventListener()?.ReceiveEvent(new GridElementStateUpdate());
		}
	}

	public override HashSet<Type> GetRequiredArgTypes()
	{
		return new HashSet<Type>
		{
			typeof(GridElementCapabilities)
		};
	}
}

[CreateAssetMenu(fileName = "UpdateStatus", menuName = "ScriptableObjects/Gameplay/GridElement/Operations/UpdateStatus", order = 1)]
public class UpdateGridElementStatus : Operation
{
	public GridElementType elementType;

	public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
	{
		return stateMachineEvent is GridElementStateUpdateRequest;
	}

	public override void Execute(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideStateArgsProvider = null)
	{
		var updateRequest = MaybeCastEventToType<GridElementStateUpdateRequest>(stateMachineEvent);
		if (updateRequest.UpdateStatus)
		{
			var owner = stateSwitcher.Owner as IGridElement;
			if (owner == null)
				return;

			var status = MaybeExtractArgsFromProviders<GridElementStatus>(defaultStateArgsProvider, overrideStateArgsProvider);
			owner.GetState().UpdateStatus(status);
			owner.GetEventListener()?.ReceiveEvent(new GridElementStateUpdate());
		}
	}

	public override HashSet<Type> GetRequiredArgTypes()
	{
		return new HashSet<Type>
		{
			typeof(GridElementStatus)
		};
	}
}
