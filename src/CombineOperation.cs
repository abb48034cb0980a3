/*
 * Handles a MatchEvent that carries a bonus position by moving the owning grid element along a
 * single-section route to that position, using the Combine movement type. When the move finishes,
 * the callback first announces the element's destruction start to its event listener, passing the
 * match's damage source. It then sends MovementCompleteEvent(Combine) into the state switcher, so
 * the state machine advances only after the move.
 */
using UnityEngine;
using StateMachine;
using System;

[CreateAssetMenu(fileName = "Combine", menuName = "ScriptableObjects/Operations/Combine", order = 1)]
public class CombineOperation : Operation
{
    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return stateMachineEvent is MatchEvent;
    }

    public override void Execute(
        StateSwitcherImplementation stateSwitcher,
        IStateMachineEvent stateMachineEvent,
        IStateArgsProvider defaultStateArgsProvider,
        IStateArgsProvider overrideStateArgsProvider = null
    )
    {
        MatchEvent matchEvent = MaybeCastEventToType<MatchEvent>(stateMachineEvent);
        
        // A match without a bonus position gives no target cell, so the operation throws instead
        // of moving.
        if (!matchEvent.BonusPosition.HasValue) {
            throw new Exception("Trying to combine pieces in a match without bonus position");
        }

        IGridElement self = MaybeCastOwnerToType<IGridElement>(stateSwitcher.Owner);
        RouteMovementLogic movementLogic = self.GetMovementLogic();

        RouteSection route = new RouteSection(matchEvent.BonusPosition.Value);
        movementLogic.SetRoute(new Route(new System.Collections.Generic.List<RouteSection>{route}));
        // Inside the callback, listeners receive the destruction start before the state switcher
        // is told the movement completed.
        movementLogic.StartMoving(() => {
            self.GetEventListener().ReceiveEvent(new GridElementDestructionStartEvent(
                self,
                matchEvent.DamageSource
            ));
           
            stateSwitcher.ReceiveEvent(new MovementCompleteEvent(RouteMovementDefintion.RouteMovementType.Combine));
        }, RouteMovementDefintion.RouteMovementType.Combine); 
    }
}
