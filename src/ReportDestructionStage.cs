/*
 * Accepts any event and answers it by sending a GridElementDestructionCompleteEvent for the owner
 * back into the state switcher.
 */
using UnityEngine;

[CreateAssetMenu
(
    fileName = "ReportDestructionStage",
    menuName = "ScriptableObjects/Operations/ReportDestructionStage",
    order = 1
)]
public class ReportDestructionStage : StateMachine.Operation {
    public override bool DoesAcceptEvent (StateMachine.IStateMachineEvent stateMachineEvent) {
        return true; 
    }

    public override void Execute (
                                  StateMachine.StateSwitcherImplementation         stateSwitcher,
                                  StateMachine.IStateMachineEvent                  stateMachineEvent,
                                  StateMachine.IStateArgsProvider                  defaultStateArgsProvider,
                                  StateMachine.IStateArgsProvider overrideStateArgsProvider = null
                                 ) {
        // The owner is cast directly to Piece, so it has to be a Piece; any other owner makes the
        // cast throw InvalidCastException.
        stateSwitcher.ReceiveEvent(new GridElementDestructionCompleteEvent((Piece) stateSwitcher.Owner));
    }
}
