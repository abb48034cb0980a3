/*
 * Converts a NearbyElementDestroyerEvent into a DamageEvent with a
 * NearbyElementDestroyedDamageSource on the same state switcher. The relative position and damage
 * source of the incoming event are not passed on, so every nearby destruction counts as the same
 * kind of damage.
 */
using System;
using System.Collections.Generic;
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "DamageByNearbyDestruction", menuName = "ScriptableObjects/Gameplay/GridElement/Operations/DamageByNearbyDestruction", order = 1)]
public class DamageByNearbyDestruction : Operation
{

    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return stateMachineEvent is NearbyElementDestroyerEvent;
    }

    public override void Execute(
        StateSwitcherImplementation stateSwitcher,
        IStateMachineEvent stateMachineEvent,
        IStateArgsProvider defaultStateArgsProvider,
        IStateArgsProvider overrideStateArgsProvider = null
    )
    {
        stateSwitcher.ReceiveEvent(new DamageEvent(new NearbyElementDestroyedDamageSource()));
    }

    public override HashSet<Type> GetRequiredArgTypes()
    {
        return new HashSet<Type>();
    }
}
