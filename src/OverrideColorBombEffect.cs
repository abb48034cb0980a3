/*
 * Operation asset that intercepts colour bomb triggers and forwards a rewritten one through the
 * owner instead of the original. It accepts only TriggerColorBombEffectEvent and requires no state
 * arguments.
 */
using System;
using System.Collections.Generic;
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "OverrideColorBombEffect", menuName = "ScriptableObjects/Operations/OverrideColorBombEffect", order = 1)]
public class OverrideColorBombEffect : Operation
{
    public int[] overrideTypes;
    public int overrideColor;

    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return stateMachineEvent is TriggerColorBombEffectEvent;
    }

    public override void Execute(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideStateArgsProvider = null)
    {
        var triggerColorBombEffectEvent = MaybeCastEventToType<TriggerColorBombEffectEvent>(stateMachineEvent);

        var owner = (IForwardedEventReceiver)stateSwitcher.Owner;
        if (owner == null)
        {
            throw new Exception($"State switcher owner {stateSwitcher.Owner} does not support forwarded messages");
        }

        // Only a positive overrideColor replaces the event colour: with overrideColor 0 and an
        // event colour of 3, the new event uses 3.
        var color = this.overrideColor > 0 ? overrideColor : triggerColorBombEffectEvent.color;

        // A non-empty overrideTypes replaces the event's replace ids, and an empty array keeps
        // them.
        var newEvent = new TriggerColorBombEffectEvent(color, overrideTypes.Length > 0 ? overrideTypes : triggerColorBombEffectEvent.replaceIds);
        owner.ForwardEvent(newEvent, owner);
    }

    public override HashSet<Type> GetRequiredArgTypes()
    {
        return new HashSet<Type> { };
    }
}
