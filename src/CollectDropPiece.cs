/*
 * Turns a ReachedBottomEvent into a DamageEvent with a ReachBottonDamageSource on the same state
 * switcher, so reaching bottom is resolved through the damage path. The incoming event carries no
 * data and is not read.
 */
using System;
using System.Collections.Generic;
using StateMachine;
using UnityEngine;
using UnityEngine.UIElements;

[CreateAssetMenu(fileName = "CollectDropPiece", menuName = "ScriptableObjects/Gameplay/GridElement/Operations/CollectDropPiece", order = 1)]
public class CollectDropPiece : Operation
{

    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return stateMachineEvent is ReachedBottomEvent;
    }

    public override void Execute(
        StateSwitcherImplementation stateSwitcher,
        IStateMachineEvent stateMachineEvent,
        IStateArgsProvider defaultStateArgsProvider,
        IStateArgsProvider overrideStateArgsProvider = null
    )
    {
        stateSwitcher.ReceiveEvent(new DamageEvent(new ReachBottonDamageSource()));
    }

    /// <summary>
    /// Returns an empty set because no state arguments are read.
    /// </summary>
    public override HashSet<Type> GetRequiredArgTypes()
    {
        return new HashSet<Type>();
    }
}
