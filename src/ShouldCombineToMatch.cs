/*
 * Condition asset that passes when the event is a MatchEvent with a bonus position set.
 */
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "ShouldCombineToMatch", menuName = "ScriptableObjects/Conditions/ShouldCombineToMatch", order = 1)]
public class ShouldCombineToMatch : Condition
{
    public override bool IsSatisfied(StateSwitcherImplementation stateSwitcher, IStateMachineEvent stateMachineEvent, IStateArgsProvider defaultStateArgsProvider, IStateArgsProvider overrideArgsProvider)
    {
        // Any other event type makes matchEvent null, so only MatchEvents may reach this
        // condition.
        var matchEvent = stateMachineEvent as MatchEvent;

        return matchEvent.BonusPosition != null;
    }
}
