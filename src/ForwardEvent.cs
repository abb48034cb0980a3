/*
 * Operation asset that passes an incoming state-machine event to the owner's ForwardEvent when it
 * passes the EventTypeFilterArgs filter. DoesAcceptEvent accepts every event, so all filtering
 * happens in Execute.
 */
using System;
using System.Collections.Generic;
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "ForwardEvent", menuName = "ScriptableObjects/Operations/ForwardEvent", order = 1)]
public class ForwardEvent : Operation
{
    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return true;
    }

    public override void Execute(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideStateArgsProvider = null)
    {
        var owner = (IForwardedEventReceiver)stateSwitcher.Owner;

        if (owner == null)
        {
            throw new Exception($"State switcher owner {stateSwitcher.Owner} does not support forwarded messages");
        }

        // The filter comes from the default and override providers; GetRequiredArgTypes declares
        // EventTypeFilterArgs so a state using this operation must supply them.
        var filter = this.MaybeExtractArgsFromProviders<EventTypeFilterArgs>(defaultStateArgsProvider, overrideStateArgsProvider);

        if (filter.DoesEventTypeMatch(stateMachineEvent))
        {
            // The owner is passed as its own sender; for a GridElementAttachment owner this
            // reaches its parent piece.
            owner.ForwardEvent(stateMachineEvent, owner);
        }
    }

    public override HashSet<Type> GetRequiredArgTypes()
    {
        var hashSet = new HashSet<Type>();
        hashSet.Add(typeof(EventTypeFilterArgs));
        return hashSet;
    }
}
