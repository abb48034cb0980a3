/*
 * Turns every MatchEvent into a DamageEvent with the same damage source and sends it back into the
 * owner's state switcher, where a damage operation can apply it.
 */
using UnityEngine;

[CreateAssetMenu
(
    fileName = "MatchChain",
    menuName = "ScriptableObjects/Operations/MatchChain",
    order = 1
)]
public class MatchChainOperation : StateMachine.Operation {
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
        // Unlike ProcessMatchOperation, this forwards the damage even when the match carries a
        // bonus position.
        stateSwitcher.ReceiveEvent(new DamageEvent(matchEvent.DamageSource));
    }
}
