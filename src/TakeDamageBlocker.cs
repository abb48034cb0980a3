/*
 * Applies a DamageEvent to the owner's damageable component only when the damage comes from a
 * RemoveBlockerDamageSource. It then requests the Damage animation for the remaining health and
 * triggers the element's damage effect if the element defines one. Unlike TakeDamageOperation, it
 * neither announces destruction nor reports received damage.
 */
using UnityEngine;

[CreateAssetMenu
(
    fileName = "TakeDamageBlocker",
    menuName = "ScriptableObjects/Operations/TakeDamageBlocker",
    order = 1
)]
public class TakeDamageBlocker : StateMachine.Operation  {
    public override bool DoesAcceptEvent (StateMachine.IStateMachineEvent stateMachineEvent) {
        return stateMachineEvent is DamageEvent;
    }

    public override void Execute (
                                  StateMachine.StateSwitcherImplementation         stateSwitcher,
                                  StateMachine.IStateMachineEvent                  stateMachineEvent,
                                  StateMachine.IStateArgsProvider                  defaultStateArgsProvider,
                                  StateMachine.IStateArgsProvider overrideStateArgsProvider = null
                                 ) {
        var damageEvent = MaybeCastEventToType<DamageEvent>(stateMachineEvent);
        var gridElement = MaybeCastOwnerToType<IGridElement>(stateSwitcher.Owner);
        var blocker     = gridElement.GetDamageableComponent();
        // Any other damage source gives null here, which makes the whole event a no-op for this
        // blocker.
        var removeElementDamage = (damageEvent.DamageSource as RemoveBlockerDamageSource);
        
        // All three must hold: the element is damageable, its component can take damage now, and
        // the source is a remove-blocker source.
        if (gridElement.IsDamageable() && gridElement.GetDamageableComponent().CanTakeDamage() && removeElementDamage != null) {

            blocker.TakeDamage(damageEvent.DamageSource);
            
            // The animation's variation is the health after damage, and the response returns to
            // the switcher as an AnimationCompleteEvent.
            stateSwitcher.ReceiveEvent(
                new PlayAnimationRequestedEvent(new GameElementAnimationRequest(GameElementAnimation.Damage,
                                                                                blocker.RemainingHealth()),
                                                delegate(GameElementAnimationResponse response)
                                                {
                                                    stateSwitcher
                                                       .ReceiveEvent(new AnimationCompleteEvent(response));
                                                }));

            DamageEffectDefinition effectDef = gridElement.GetDamageEffectDefinition();
            if (effectDef != null) {
                int? visualEffectIndex = gridElement.GetDamageVisualEffectIndex();
                
                // A negative index is turned into null, so the effect event carries no index; -1
                // becomes null, while 0 and above pass through.
                if (visualEffectIndex.Value < 0)
                {
                    visualEffectIndex = null;
                }
                
                gridElement.GetEventListener().ReceiveEvent(new TriggerDamageEffectEvent(effectDef, visualEffectIndex));
            }
        }
    }
}
