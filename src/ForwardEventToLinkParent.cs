/*
 * Operation asset like ForwardEvent, but a filtered event goes to the owner's
 * ForwardEventToLinkParent instead. For a GridElementAttachment owner, that puts the event
 * straight into the link parent's ReceiveEvent and state machine. Nothing happens when there is no
 * link or the link has no parent. Every event is accepted up front, and EventTypeFilterArgs does
 * the filtering.
 */
using StateMachine;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ForwardEventToLinkParent", menuName = "ScriptableObjects/Operations/ForwardEventToLinkParent", order = 1)]
public class ForwardEventToLinkParent : Operation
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

        var filter = this.MaybeExtractArgsFromProviders<EventTypeFilterArgs>(defaultStateArgsProvider, overrideStateArgsProvider);

        if (filter.DoesEventTypeMatch(stateMachineEvent))
        {
            owner.ForwardEventToLinkParent(stateMachineEvent, owner);
        }
    }

    public override HashSet<Type> GetRequiredArgTypes()
    {
        var hashSet = new HashSet<Type>();
        hashSet.Add(typeof(EventTypeFilterArgs));
        return hashSet;
    }
}
