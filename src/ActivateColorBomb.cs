/*
 * Handles ActivateEvent for a color bomb. A DoubleTap or Combined activation first asks the owning
 * grid element's event listener to trigger the color-bomb effect, and every activation then
 * damages the element through its own state switcher. The owner must be an IGridElement, but only
 * on the effect branch.
 */
using System;
using System.Collections.Generic;
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "ActivateColorBomb", menuName = "ScriptableObjects/Gameplay/GridElement/Operations/ActivateColorBomb", order = 1)]
public class ActivateColorBomb : Operation
{

    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return stateMachineEvent is ActivateEvent;
    }

    public override void Execute(
        StateSwitcherImplementation stateSwitcher,
        IStateMachineEvent stateMachineEvent,
        IStateArgsProvider defaultStateArgsProvider,
        IStateArgsProvider overrideStateArgsProvider = null
    )
    {
        ActivateEvent activateEvent = MaybeCastEventToType<ActivateEvent>(stateMachineEvent);

        // Any other activation type skips the effect and only takes damage.
        if (activateEvent.ActivationType == ActivationType.DoubleTap || activateEvent.ActivationType == ActivationType.Combined) { 
            IGridElement self = MaybeCastOwnerToType<IGridElement>(stateSwitcher.Owner);
        
            self.GetEventListener().ReceiveEvent(new TriggerColorBombEffectEvent());
        }
        
        // The damage source is always tagged ColorBomb instead of the incoming activation type, so
        // the damage handling sees every activation of this element the same way.
        stateSwitcher.ReceiveEvent(new DamageEvent(
            new ActivationDamageSource(ActivationType.ColorBomb)
        ));
    }

    public override HashSet<Type> GetRequiredArgTypes()
    {
        return new HashSet<Type>();
    }
}
