/*
 * Condition asset that compares the incoming event's exact runtime type with the type picked in
 * StateMachineEventTypeArgs, which GetRequiredArgTypes declares as the required args.
 */
using StateMachine;
using System;
using System.Collections.Generic;
using TypeReferences;
using UnityEngine;

[CreateAssetMenu(fileName = "EventMatchesCondition", menuName = "ScriptableObjects/Conditions/EventTypeMatches", order = 1)]
public class EventTypeMatches : Condition
{
    public override HashSet<Type> GetRequiredArgTypes()
    {
        HashSet<Type> requiredArgTypes = new HashSet<Type>();
        requiredArgTypes.Add(typeof(StateMachineEventTypeArgs));
        return requiredArgTypes;
    }


    public override bool IsSatisfied(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideArgsProvider)
    {
        var eventArgs = MaybeExtractArgsFromProviders<StateMachineEventTypeArgs>(defaultStateArgsProvider, overrideArgsProvider);
        // Works for any event type, unlike the damage checks; a subclass of the picked type does
        // not match.
        return eventArgs.eventType.Type == stateMachineEvent.GetType();
    }
}

/// <summary>
/// Args holding a type picker limited to IStateMachineEvent implementations.
/// </summary>
public class StateMachineEventTypeArgs : IStateArgs
{
    [Inherits(typeof(StateMachine.IStateMachineEvent))] public TypeReference eventType;
}
