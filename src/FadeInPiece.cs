/*
 * On a FadeInEvent, asks the same state switcher to play the FadeIn animation. When the animation
 * answers, the response is fed back in as an AnimationCompleteEvent so the state machine can react
 * to it. The playing itself is left to whichever operation accepts PlayAnimationRequestedEvent,
 * such as PlayAnimationAction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu
(
    fileName = "FadeInPiece",
    menuName = "ScriptableObjects/Gameplay/GridElement/Operations/FadeInPiece",
    order = 1
)]
public class FadeInPiece : StateMachine.Operation {
    public override bool DoesAcceptEvent (StateMachine.IStateMachineEvent stateMachineEvent) {
        return stateMachineEvent is FadeInEvent;
    }

    public override void Execute
    (
        StateMachine.StateSwitcherImplementation         stateSwitcher,
        StateMachine.IStateMachineEvent                  stateMachineEvent,
        StateMachine.IStateArgsProvider                  defaultStateArgsProvider,
        StateMachine.IStateArgsProvider overrideStateArgsProvider = null
    )
    {
        // The request uses Variation -1. Its callback can run at once, for example when the
        // element has no visual, or later, when the visual answers.
        stateSwitcher.ReceiveEvent(
            new PlayAnimationRequestedEvent(new GameElementAnimationRequest(GameElementAnimation.FadeIn, -1),
                                            delegate(GameElementAnimationResponse response)
                                            {
                                                stateSwitcher
                                                   .ReceiveEvent(new AnimationCompleteEvent(response));
                                            }));
    }

    /// <summary>
    /// No state args are needed, so the required set is empty.
    /// </summary>
    public override HashSet<Type> GetRequiredArgTypes () {
        return new HashSet<Type>();
    }
}
