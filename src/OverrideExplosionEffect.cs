/*
 * Operation asset that replaces any damage effect trigger with one built from its configured
 * definition and effect id, and forwards the new event through the owner. It requires no state
 * arguments.
 */
using System;
using System.Collections.Generic;
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "OverrideExplosionEffect", menuName = "ScriptableObjects/Operations/OverrideExplosionEffect", order = 1)]
public class OverrideExplosionEffect : Operation
{
    public DamageEffectDefinition overrideDefinition;
    public int effectDefinitionId;
    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return stateMachineEvent is TriggerDamageEffectEvent;
    }

    public override void Execute(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideStateArgsProvider = null)
    {
        var explosionEvent = MaybeCastEventToType<TriggerDamageEffectEvent>(stateMachineEvent);

        var owner = (IForwardedEventReceiver)stateSwitcher.Owner;
        if (owner == null)
        {
            throw new Exception($"State switcher owner {stateSwitcher.Owner} does not support forwarded messages");
        }

        // Nothing from the incoming event is carried over; the configured definition and id
        // replace it entirely.
        var newEvent = new TriggerDamageEffectEvent(overrideDefinition, effectDefinitionId);

        owner.ForwardEvent(newEvent, owner);
    }

    public override HashSet<Type> GetRequiredArgTypes()
    {
        return new HashSet<Type> { };
    }
}
