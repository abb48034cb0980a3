/*
 * Accepts every event but acts only when the event's runtime type equals the event type configured
 * in the state args, which are read from the default and override providers. When the types match,
 * it sends a DisableEvent to the state switcher, which disable operations such as
 * DisablePieceOperation handle.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu
(
    fileName = "TriggerDisableEvent",
    menuName = "ScriptableObjects/Operations/TriggerDisableEvent",
    order = 1
)]
public class TriggerDisableEvent : StateMachine.Operation {
    public override bool DoesAcceptEvent (StateMachine.IStateMachineEvent stateMachineEvent) {
        return true;
    }

    public override void Execute (
                                  StateMachine.StateSwitcherImplementation        stateSwitcher,
                                  StateMachine.IStateMachineEvent                 stateMachineEvent,
                                  StateMachine.IStateArgsProvider                 defaultStateArgsProvider,
                                  StateMachine.IStateArgsProvider overrideStateArgsProvider
                                 ) {
        var eventTypeArgs = MaybeExtractArgsFromProviders<StateMachineEventTypeArgs>(defaultStateArgsProvider,
                                                                                     overrideStateArgsProvider);

        var playAnimationRequest =
            MaybeExtractArgsFromProviders<GameElementAnimationRequest>(defaultStateArgsProvider,
                                                                       overrideStateArgsProvider);
        
        // The match is exact GetType equality, so a subclass of the configured event type does not
        // trigger a disable.
        if (stateMachineEvent.GetType() == eventTypeArgs.eventType.Type) {
            stateSwitcher.ReceiveEvent(new DisableEvent());
        }
    }

    /// <summary>
    /// Only StateMachineEventTypeArgs is declared, the one argument the type check needs.
    /// </summary>
    public override HashSet<System.Type> GetRequiredArgTypes () {
        HashSet<System.Type> requiredTypes = new HashSet<System.Type>();
        requiredTypes.Add(typeof(StateMachineEventTypeArgs));
        return requiredTypes;
    }
}
