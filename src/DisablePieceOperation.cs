/*
 * Handles a DisableEvent by finishing a piece's destruction. It reports completion to the
 * element's listener, drops the listeners registered on its event sender, hides its visual and
 * clears the state switcher's current state. The steps run in that order, and the switcher is left
 * with no state at the end.
 */
using UnityEngine;

[CreateAssetMenu
(
    fileName = "DisablePieceOperation",
    menuName = "ScriptableObjects/Operations/DisablePiece",
    order = 1
)]
public class DisablePieceOperation : StateMachine.Operation {
    public override bool DoesAcceptEvent (StateMachine.IStateMachineEvent stateMachineEvent) {
        return stateMachineEvent is DisableEvent;
    }

    public override void Execute (
                                  StateMachine.StateSwitcherImplementation         stateSwitcher,
                                  StateMachine.IStateMachineEvent                  stateMachineEvent,
                                  StateMachine.IStateArgsProvider                  defaultStateArgsProvider,
                                  StateMachine.IStateArgsProvider overrideStateArgsProvider = null
                                 ) {
        var gridElement = MaybeCastOwnerToType<IGridElement>(stateSwitcher.Owner);
        
        gridElement.GetEventListener().ReceiveEvent(new GridElementDestructionCompleteEvent(stateSwitcher.Owner as IGridElement));
        // Listeners are cleared only after the completion event has been delivered. An element
        // without an event sender skips this step.
        gridElement.GetEventSender()?.ClearAllListeners();
        gridElement.GetVisualComponent()?.SetEnabled(false);
        
        stateSwitcher.ClearState();
    }
}
