using UnityEngine;

[CreateAssetMenu
(
    fileName = "SwapBonus",
    menuName = "ScriptableObjects/Operations/SwapBonus",
    order = 1
)]
public class SwapBonusOperaton : StateMachine.Operation {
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
        // Result unused, this only runs the cast on the owner as a Piece.
        MaybeCastOwnerToType<Piece>(stateSwitcher.Owner);
        
        RouteMovementLogic movementLogic = pieceSelf.GetMovementLogic();
        // Without movement logic nothing moves and no activation is triggered.
        if (movementLogic)
        {
            movementLogic.SetRoute(moveEvent.Route);
            movementLogic.StartMoving(
                () =>
                {
                    // Send the message that the other piece has reached it's destination
                    stateSwitcher.ReceiveEvent(new MovementCompleteEvent(moveEvent.MovementType));

                    // if we not doing a hint swap, lets trigger *my* activation...
                    if (!moveEvent.IsHint)
                    {
                        // NOTE: This is kinda hacky, we check if the *other* piece is a bonus, and trigger an 
                        // activation accordingly
                        if (moveEvent.OtherPiece.State.DefinitionData.IsBonus)
                        {
                            // Both pieces receive a Combined activation, the other piece first,
                            // then this owner.
                            moveEvent.OtherPiece.ReceiveEvent(new RequestGridElementActivationEvent(ActivationType.Combined));
                            
                            // and trigger ourselves.. Also hacky, since we are not doing a lot of the things that a normal
                            // swap would..
                            var ownerListener = stateSwitcher.Owner as EventSystem.IEventListener;
                            ownerListener.ReceiveEvent(new RequestGridElementActivationEvent(ActivationType.Combined));
                        }
                        else
                        {
                            var ownerListener = stateSwitcher.Owner as EventSystem.IEventListener;
                            // Swapping with a plain piece activates only this bonus, as a Swap
                            // activation.
                            ownerListener.ReceiveEvent(new RequestGridElementActivationEvent(ActivationType.Swap));
                        }
                        
                    }
                }, 
                moveEvent.MovementType);
        }
    }
}
