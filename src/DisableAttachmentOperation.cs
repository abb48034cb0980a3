/*
 * Handles a DisableEvent by finishing the owning grid element's destruction. It tells the
 * element's own listener that destruction is complete, hides its visual, and then clears the state
 * switcher's current state. Unlike the piece variant, it leaves the listeners of the element's
 * event sender in place.
 */
using UnityEngine;

[CreateAssetMenu
(
    fileName = "DisableAttachmentOperation",
    menuName = "ScriptableObjects/Operations/DisableAttachment",
    order = 1
)]
public class DisableAttachmentOperation : StateMachine.Operation {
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
        
        // Completion is reported first and the state is cleared last, so the event is delivered
        // while the switcher still holds its current state.
        gridElement.GetEventListener().ReceiveEvent(new GridElementDestructionCompleteEvent(stateSwitcher.Owner as IGridElement));
        gridElement.GetVisualComponent()?.SetEnabled(false);
        stateSwitcher.ClearState();
    }
}
