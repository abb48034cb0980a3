/*
 * Starts the owning grid element moving along the route carried by a MoveViaRouteEvent. When the
 * movement ends, it reports a Drop MovementCompleteEvent to the state switcher and runs the
 * event's completion callback. Owners that are not grid elements are ignored, and so are owners
 * without movement logic.
 */
using UnityEngine;

[CreateAssetMenu
(
    fileName = "DropPiece",
    menuName = "ScriptableObjects/Operations/DropPiece",
    order = 1
)]
public class DropPieceOperation : StateMachine.Operation {
    public override bool DoesAcceptEvent (StateMachine.IStateMachineEvent stateMachineEvent) {
        return stateMachineEvent is MoveViaRouteEvent;
    }

    public override void Execute
    (
        StateMachine.StateSwitcherImplementation         stateSwitcher,
        StateMachine.IStateMachineEvent                  stateMachineEvent,
        StateMachine.IStateArgsProvider                  defaultStateArgsProvider,
        StateMachine.IStateArgsProvider overrideStateArgsProvider = null
    )
    {
        var moveEvent = stateMachineEvent as MoveViaRouteEvent;
        
        if (!(stateSwitcher.Owner is IGridElement gridElement))
        {
            return;
        }

        RouteMovementLogic movementLogic = gridElement.GetMovementLogic();
        // With no movement logic the event is dropped, and no MovementCompleteEvent is ever
        // reported for it.
        if (movementLogic)
        {
            movementLogic.SetRoute(moveEvent.route);
            movementLogic.StartMoving(
                () =>
                {
                    // The completion event always goes to the switcher first, whether or not the
                    // caller supplied its own callback.
                    stateSwitcher.ReceiveEvent(new MovementCompleteEvent(movementType: RouteMovementDefintion.RouteMovementType.Drop));
                    if (moveEvent.completeCallback != null)
                    {
                        moveEvent.completeCallback();
                        // The sound is requested only when a completion callback was supplied,
                        // right after that callback has run.
                        SoundsPlayerController.Instance.ReceiveEvent(new RequestPlaySoundEvent("button_clicked_warning", 0.5f));
                    }
                },
                moveEvent.type);
        }
    }
}
