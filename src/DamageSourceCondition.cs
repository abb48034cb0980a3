/*
 * Condition asset that passes when a DamageEvent's source has exactly the runtime type picked in
 * DamageSourceTypeArgs; GetRequiredArgTypes declares that args type as required. Non-damage events
 * give false.
 */
using StateMachine;
using System;
using System.Collections.Generic;
using TypeReferences;
using UnityEngine;

[CreateAssetMenu(fileName = "DamageSourceCondition", menuName = "ScriptableObjects/Conditions/DamageSourceCondition", order = 1)]
public class DamageSourceCondition : Condition
{
    public override HashSet<Type> GetRequiredArgTypes()
    {
        HashSet<Type> requiredArgTypes = new HashSet<Type>();
        requiredArgTypes.Add(typeof(DamageSourceTypeArgs));
        return requiredArgTypes;
    }

    public override bool IsSatisfied(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideArgsProvider)
    {
        var damageEvent = stateMachineEvent as DamageEvent;
        if (damageEvent != null)
        {
            var damageSourceTypeArgs = MaybeExtractArgsFromProviders<DamageSourceTypeArgs>(defaultStateArgsProvider, overrideArgsProvider);
            // Exact type equality: a subclass of the picked type does not match.
            return damageSourceTypeArgs.damageSource.Type == damageEvent.DamageSource.GetType();                
        }

        return false;
    }
}

/// <summary>
/// Per-state args holding a type pick limited by the Inherits attribute to IDamageSource
/// implementations.
/// </summary>
public class DamageSourceTypeArgs : IStateArgs 
{
    [Inherits(typeof(IDamageSource))]
    public TypeReference damageSource;
}
