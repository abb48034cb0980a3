/*
 * Event that hands a finished animation's response, request plus result, to conditions such as
 * AnimationCompleted.
 */
using EventSystem;
using StateMachine;
using UnityEngine;

public class AnimationCompleteEvent : IStateMachineEvent, IMultipurposeEvent
{
    public GameElementAnimationResponse response;

    public AnimationCompleteEvent(GameElementAnimationResponse response)
    {
        this.response = response;
    }
}
