/*
 * On a MatchEvent, forwards the match's damage source to the state switcher as a DamageEvent, but
 * only when the match has no bonus position.
 */
using UnityEngine;

[CreateAssetMenu
(
    fileName = "ProcessMatch",
    menuName = "ScriptableObjects/Operations/ProcessMatch",
    order = 1
)]
public class ProcessMatchOperation : StateMachine.Operation {
    public override bool DoesAcceptEvent (StateMachine.IStateMachineEvent stateMachineEvent) {
        return stateMachineEvent is MatchEvent;
    }

    public override void Execute (
                                  StateMachine.StateSwitcherImplementation         stateSwitcher,
                                  StateMachine.IStateMachineEvent                  stateMachineEvent,
                                  StateMachine.IStateArgsProvider                  defaultStateArgsProvider,
                                  StateMachine.IStateArgsProvider overrideStateArgsProvider = null
                                 ) {
        var matchEvent = MaybeCastEventToType<MatchEvent>(stateMachineEvent);
        // A match with a bonus position produces no damage here and leaves the element untouched.
        // Without a bonus position, the element is damaged exactly as MatchChainOperation would
        // damage it.
        if (!matchEvent.BonusPosition.HasValue)
        {
            stateSwitcher.ReceiveEvent(new DamageEvent(matchEvent.DamageSource));
        }
    }
}
