/*
 * Handles a SwapEvent for a color bomb by moving the owner along the swap route. On arrival it
 * reports MovementCompleteEvent. Unless the swap is a hint, it then triggers the color bomb effect
 * for the other piece's match color and sends itself a Swap ActivateEvent.
 */
using UnityEngine;

[CreateAssetMenu
(
    fileName = "SwapColorBomb",
    menuName = "ScriptableObjects/Operations/SwapColorBomb",
    order = 1
)]
public class SwapColorBombOperaton : StateMachine.Operation {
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
        MaybeCastOwnerToType<Piece>(stateSwitcher.Owner);
        
        RouteMovementLogic movementLogic = pieceSelf.GetMovementLogic();
        // Without movement logic there is no movement, no completion event and no activation.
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
                        // The color is read from the other piece when the movement ends, not when
                        // the swap starts.
                        MaybeCastOwnerToType<IGridElement>(stateSwitcher.Owner)
                           .GetEventListener()
                           .ReceiveEvent(new TriggerColorBombEffectEvent(moveEvent.OtherPiece.State.DefinitionData
                                                                                 .MatchColor));
                        // The effect event reaches the element's listener before ActivateEvent
                        // reaches the switcher.
                        stateSwitcher.ReceiveEvent(new ActivateEvent(ActivationType.Swap));
                    }
                }, 
                moveEvent.MovementType);
        }
    }
}
