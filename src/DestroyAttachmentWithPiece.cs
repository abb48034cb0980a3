/*
 * Reacts to the owning element's destruction start by forwarding a new
 * GridElementDestructionStartEvent through the owner's IForwardedEventReceiver. The owner must
 * implement both IGridElement and IForwardedEventReceiver.
 */
using System;
using StateMachine;
using UnityEngine;

[CreateAssetMenu(fileName = "DestroyAttachmentWithPiece", menuName = "ScriptableObjects/Operations/DestroyAttachmentWithPiece", order = 1)]
public class DestroyAttachmentWithPiece : Operation
{
    public override bool DoesAcceptEvent(IStateMachineEvent stateMachineEvent)
    {
        return stateMachineEvent is GridElementDestructionStartEvent;
    }

    public override void Execute(
        StateSwitcherImplementation stateSwitcher,
        IStateMachineEvent stateMachineEvent,
        IStateArgsProvider defaultStateArgsProvider,
        IStateArgsProvider overrideStateArgsProvider = null
    )
    {
        IGridElement self = MaybeCastOwnerToType<IGridElement>(stateSwitcher.Owner);
        IForwardedEventReceiver forwardedEventReceiver = stateSwitcher.Owner as IForwardedEventReceiver;
        // An owner that cannot forward events throws here instead of letting the destruction go
        // unforwarded.
        if (forwardedEventReceiver == null) {
            throw new Exception("State switcher owner " + stateSwitcher.Owner + " does not support forwarded messages");
        }

        if (stateMachineEvent is GridElementDestructionStartEvent){
            // The incoming damage source is replaced by a PowerupDamageSource of 1, and the owner
            // itself is passed as the forwarding receiver.
            forwardedEventReceiver.ForwardEvent(new GridElementDestructionStartEvent(
                self,
                new PowerupDamageSource(1)
            ),
            forwardedEventReceiver);
        }
    }
}
