/*
 * Handles a RemoveBlockerEvent by dealing the owner's damageable component a
 * RemoveBlockerDamageSource built from its current remaining health. It then requests the Damage
 * animation for the health left. If the damage destroyed the element, it announces the start of
 * destruction to the element's listener. The animation response is fed back to the switcher as an
 * AnimationCompleteEvent.
 */
using UnityEngine;

[CreateAssetMenu
(
    fileName = "RemoveBlocker",
    menuName = "ScriptableObjects/Operations/RemoveBlocker",
    order = 1
)]
public class RemoveBlocker : StateMachine.Operation {
    public override bool DoesAcceptEvent (StateMachine.IStateMachineEvent stateMachineEvent) {
        return stateMachineEvent is RemoveBlockerEvent;
    }

    public override void Execute (
                                  StateMachine.StateSwitcherImplementation         stateSwitcher,
                                  StateMachine.IStateMachineEvent                  stateMachineEvent,
                                  StateMachine.IStateArgsProvider                  defaultStateArgsProvider,
                                  StateMachine.IStateArgsProvider overrideStateArgsProvider = null
                                 ) {
        var damageEvent = MaybeCastEventToType<RemoveBlockerEvent>(stateMachineEvent);

        var damageable     = MaybeCastOwnerToType<IGridElement>(stateSwitcher.Owner).GetDamageableComponent();
        // The source is built from 1 and the health read before the damage is applied; an element
        // with 3 health gets a source built from (1, 3).
        var damageToSource = new RemoveBlockerDamageSource(1, damageable.RemainingHealth());
        damageable.TakeDamage(damageToSource);

        // The animation is requested after TakeDamage, so its variation is the post-damage health.
        stateSwitcher.ReceiveEvent(
            new PlayAnimationRequestedEvent(new GameElementAnimationRequest(GameElementAnimation.Damage,
                                                                            damageable.RemainingHealth()),
                                            delegate(GameElementAnimationResponse response)
                                            {
                                                stateSwitcher
                                                   .ReceiveEvent(new AnimationCompleteEvent(response));
                                            }));

        // The destruction start event carries the same damage source that was applied above.
        if (damageable.IsDestroyed()) {
            MaybeCastOwnerToType<IGridElement>(stateSwitcher.Owner)
               .GetEventListener()
               .ReceiveEvent(new GridElementDestructionStartEvent((IGridElement) stateSwitcher.Owner,
                                                                  damageToSource));
        }
    }
}
