/*
 * Sends the configured animation request unchanged to the state switcher as a
 * PlayAnimationRequestedEvent whenever an incoming event's exact runtime type equals the
 * configured event type. Other events are ignored. Both values come from the state args, read from
 * the default and override providers.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu
(
    fileName = "TriggerPlayAnimationEvent",
    menuName = "ScriptableObjects/Operations/TriggerPlayAnimationEvent",
    order = 1
)]
public class TriggerPlayAnimationEvent : StateMachine.Operation {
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

        // The configured request is passed as is, including its variation, and no response
        // callback is attached, so completion is not reported back.
        var playAnimationRequest =
            MaybeExtractArgsFromProviders<GameElementAnimationRequest>(defaultStateArgsProvider,
                                                                       overrideStateArgsProvider);
        
        // Comparison is by exact type, so derived event types do not match.
        if (stateMachineEvent.GetType() == eventTypeArgs.eventType.Type) {
            stateSwitcher.ReceiveEvent(new PlayAnimationRequestedEvent(playAnimationRequest));
        }
    }

    /// <summary>
    /// Both args are required, matching the two values read in Execute.
    /// </summary>
    public override HashSet<System.Type> GetRequiredArgTypes () {
        HashSet<System.Type> requiredTypes = new HashSet<System.Type>();
        requiredTypes.Add(typeof(StateMachineEventTypeArgs));
        requiredTypes.Add(typeof(GameElementAnimationRequest));
        return requiredTypes;
    }
}
