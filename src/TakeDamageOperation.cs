/*
 * Applies a DamageEvent from any source to the owning grid element when it can take damage. The
 * damage is applied, a Damage animation is requested for the remaining health, and the damage
 * effect is triggered if the element defines one. Then the element's listener is told either that
 * destruction has started or that damage was received, along with the new health.
 */
using System;
using UnityEngine;

[CreateAssetMenu
(
    fileName = "TakeDamageOperation",
    menuName = "ScriptableObjects/Operations/TakeDamage",
    order = 1
)]
public class TakeDamageOperation : StateMachine.Operation {
    public override bool DoesAcceptEvent (StateMachine.IStateMachineEvent stateMachineEvent) {
        return stateMachineEvent is DamageEvent;
    }

    public override void Execute (
                                  StateMachine.StateSwitcherImplementation         stateSwitcher,
                                  StateMachine.IStateMachineEvent                  stateMachineEvent,
                                  StateMachine.IStateArgsProvider                  defaultStateArgsProvider,
                                  StateMachine.IStateArgsProvider overrideStateArgsProvider = null
                                 ) {
        var damageEvent = stateMachineEvent as DamageEvent;
        // A wrong event type throws, whereas an owner that is not a grid element is ignored
        // silently.
        if (damageEvent == null) throw new Exception("Invalid event type, expected DamageEvent");

        var piece = stateSwitcher.Owner as IGridElement;
        if (piece == null)
        {
            return;
        }
        
        // Elements that cannot take damage right now get no animation and no events at all.
        if (piece.IsDamageable() && piece.GetDamageableComponent().CanTakeDamage()) {

            var damageable = piece.GetDamageableComponent();
            damageable.TakeDamage(damageEvent.DamageSource);
            // Requested after TakeDamage, so the variation is the post-damage health; the response
            // returns to the switcher as an AnimationCompleteEvent.
            stateSwitcher
               .ReceiveEvent(
                            new PlayAnimationRequestedEvent(new GameElementAnimationRequest(GameElementAnimation.Damage,
                                                                                            damageable.RemainingHealth()),
                                                            delegate(GameElementAnimationResponse response)
                                                            {
                                                                stateSwitcher
                                                                   .ReceiveEvent(new AnimationCompleteEvent(response)
                                                                                 );
                                                            }));

            DamageEffectDefinition effectDef = piece.GetDamageEffectDefinition();
            if (effectDef != null) {
                int? visualEffectIndex = piece.GetDamageVisualEffectIndex();
                
                // Negative indices are sent as null; for example, -1 becomes null.
                if (visualEffectIndex.Value < 0)
                {
                    visualEffectIndex = null;
                }

                piece.GetEventListener().ReceiveEvent(new TriggerDamageEffectEvent(effectDef, visualEffectIndex));            
            }
            
            
            
            // Exactly one outcome event is sent. It is either destruction start with the applied
            // source, or received damage with the definition id and whatever RemainingHealth
            // returns after the hit.
            if (damageable.IsDestroyed()) {
                MaybeCastOwnerToType<IGridElement>(stateSwitcher.Owner)
                    .GetEventListener()
                    .ReceiveEvent(new GridElementDestructionStartEvent((IGridElement) stateSwitcher.Owner,
                                                                       damageEvent.DamageSource));
            }
            else {
                var pieceSelf = MaybeCastOwnerToType<IGridElement>(stateSwitcher.Owner);
                pieceSelf.GetEventListener().ReceiveEvent(new GridElementReceivedDamageEvent(pieceSelf.GetDefinitionData().DefintionId, damageable.RemainingHealth()));
            }



            
        }
    }
}
