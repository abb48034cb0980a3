/*
 * Accepts any event and forwards a GridElementStateUpdateRequest to the owning grid element's
 * listener. Three per-asset flags say which parts of the element's state the request asks to
 * update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu
(
    fileName = "RequestStateUpdate",
    menuName = "ScriptableObjects/Gameplay/GridElement/Operations/RequestStateUpdate",
    order = 1
)]
public class RequestStateUpdate : StateMachine.Operation
{
    /// <summary>
    /// These serialized flags are passed through unchanged, in the order definition, capabilities,
    /// status.
    /// </summary>
    public bool updateDefinition = false;
    public bool updateCapabilities = false;
    public bool updateStatus = false;

    public override bool DoesAcceptEvent (StateMachine.IStateMachineEvent stateMachineEvent) {
        return true;
    }

    public override void Execute (
                                  StateMachine.StateSwitcherImplementation         stateSwitcher,
                                  StateMachine.IStateMachineEvent                  stateMachineEvent,
                                  StateMachine.IStateArgsProvider                  defaultStateArgsProvider,
                                  StateMachine.IStateArgsProvider overrideStateArgsProvider = null
                                 ) {
        
        var gridElement = MaybeCastOwnerToType<IGridElement>(stateSwitcher.Owner);
        // An element without a listener is skipped silently.
        gridElement.GetEventListener()?.ReceiveEvent(new GridElementStateUpdateRequest(updateDefinition, updateCapabilities, updateStatus));   
    }

    /// <summary>
    /// Its settings come from the fields above, not from state args, so no args are required.
    /// </summary>
    public override HashSet<Type> GetRequiredArgTypes () {
        return new HashSet<Type>();
    }
}
