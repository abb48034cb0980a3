/*
 * On a FlipPieceEvent, sends a Fold animation request straight to the owning grid element's event
 * listener rather than to the state switcher. Once the animation responds, the flip event's
 * callback is invoked.
 */
using UnityEngine;

[CreateAssetMenu
(
    fileName = "FlipPieceOperation",
    menuName = "ScriptableObjects/Operations/FlipPiece",
    order = 1
)]
public class FlipPieceOperation : StateMachine.Operation {
    public override bool DoesAcceptEvent (StateMachine.IStateMachineEvent stateMachineEvent) {
        return stateMachineEvent is FlipPieceEvent;
    }

    public override void Execute
    (
        StateMachine.StateSwitcherImplementation         stateSwitcher,
        StateMachine.IStateMachineEvent                  stateMachineEvent,
        StateMachine.IStateArgsProvider                  defaultStateArgsProvider,
        StateMachine.IStateArgsProvider overrideStateArgsProvider = null
    )
    {
        // The delegate below captures this local, so it calls the callback of this particular flip
        // event even if it runs after Execute returns.
        var flipEvent = MaybeCastEventToType<FlipPieceEvent>(stateMachineEvent);
        // The response is ignored, so the callback runs for any result, including Cancelled or
        // VisualComponentMissing. The callback is invoked without a null check, so a flip event
        // has to carry one.
        MaybeCastOwnerToType<IGridElement>(stateSwitcher.Owner).GetEventListener().ReceiveEvent(
                                                              new PlayAnimationRequestedEvent(
                                                               new GameElementAnimationRequest(
                                                                GameElementAnimation.Fold,
                                                                -1
                                                               ),
                                                               delegate(GameElementAnimationResponse response)
                                                               {
                                                                   flipEvent.callback();
                                                               }
                                                              )
                                                             );
    }
}
