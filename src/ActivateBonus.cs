/*
 * An operation that accepts only ActivateEvent and turns it into damage on the same state machine.
 * Execute casts the event and sends back into the state switcher a DamageEvent whose
 * ActivationDamageSource carries the event's activation type.
 */
using System;
using System.Collections.Generic;
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "ActivateBonus", menuName = "ScriptableObjects/Gameplay/GridElement/Operations/ActivateBonus", order = 1)]
public class ActivateBonus : Operation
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
        
        // Sending the damage back through the switcher leaves the outcome to whatever handles
        // DamageEvent in the owner's current state.
        stateSwitcher.ReceiveEvent(new DamageEvent(
            new ActivationDamageSource(activateEvent.ActivationType)
        ));
    }

    /// <summary>
    /// Returns an empty set because this operation reads nothing from either state argument
    /// provider.
    /// </summary>
    public override HashSet<Type> GetRequiredArgTypes()
    {
        return new HashSet<Type>();
    }
}
