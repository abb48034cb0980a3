/*
 * When an event's exact runtime type equals the configured event type, sends a
 * PlayAnimationRequestedEvent for the configured animation, with its variation replaced by the
 * owner's remaining health. The request is built before the type check on every event. So the
 * owner needs a damageable component even for events that send nothing.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu
(
    fileName = "TriggerPlayAnimationEventBasedOnHealth",
    menuName = "ScriptableObjects/Operations/TriggerPlayAnimationEventBasedOnHealth",
    order = 1
)]
public class TriggerHealthBasedPlayAnimationEvent : StateMachine.Operation {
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

        var damageable = MaybeCastOwnerToType<IGridElement>(stateSwitcher.Owner).GetDamageableComponent();
        
        // Only the animation is taken from the configured request, and its variation is dropped.
        // For example, a configured Idle with health 2 gives Idle variation 2, which
        // PlayAnimationAction plays only while health is still 2.
        GameElementAnimationRequest healthBasedRequest = new GameElementAnimationRequest(playAnimationRequest.Animation, damageable.RemainingHealth());
        
        if (stateMachineEvent.GetType() == eventTypeArgs.eventType.Type) {
            // No response callback is attached, so nothing is fed back when the animation
            // finishes.
            stateSwitcher.ReceiveEvent(new PlayAnimationRequestedEvent(healthBasedRequest));
        }
    }

    /// <summary>
    /// Both the event-type args and an animation request must be provided.
    /// </summary>
    public override HashSet<System.Type> GetRequiredArgTypes () {
        HashSet<System.Type> requiredTypes = new HashSet<System.Type>();
        requiredTypes.Add(typeof(StateMachineEventTypeArgs));
        requiredTypes.Add(typeof(GameElementAnimationRequest));
        return requiredTypes;
    }
}
