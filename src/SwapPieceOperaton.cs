/*
 * Moves a plain piece along a SwapEvent's route and, on arrival, reports a MovementCompleteEvent
 * of the same movement type to the state switcher. It triggers no activation and does not look at
 * the hint flag.
 */
using UnityEngine;

[CreateAssetMenu
(
    fileName = "SwapPiece",
    menuName = "ScriptableObjects/Operations/SwapPiece",
    order = 1
)]
public class SwapPieceOperaton : StateMachine.Operation {
    public override bool DoesAcceptEvent (StateMachine.IStateMachineEvent stateMachineEvent) {
        return stateMachineEvent is SwapEvent; 
    }

    public override void Execute(
        StateMachine.StateSwitcherImplementation         stateSwitcher,
        StateMachine.IStateMachineEvent                  stateMachineEvent,
        StateMachine.IStateArgsProvider                  defaultStateArgsProvider,
        StateMachine.IStateArgsProvider overrideStateArgsProvider = null
    )
    {
        var moveEvent = MaybeCastEventToType<SwapEvent>(stateMachineEvent);
        
        var pieceSelf = MaybeCastOwnerToType<IGridElement>(stateSwitcher.Owner);
        RouteMovementLogic movementLogic = pieceSelf.GetMovementLogic();
        // Without movement logic the swap does nothing, and no completion is reported.
        if (movementLogic)
        {
            movementLogic.SetRoute(moveEvent.Route);
            // The same movement type goes both to StartMoving and to the completion event, so the
            // two agree.
            movementLogic.StartMoving(
                () =>
                {
                    // Send the message that the other piece has reached it's destination
                    stateSwitcher.ReceiveEvent(new MovementCompleteEvent(moveEvent.MovementType));

                }, 
                moveEvent.MovementType);
        }
    }
}
