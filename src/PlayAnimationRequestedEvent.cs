using System;
using EventSystem;
using StateMachine;
using UnityEngine;

/**
 * The purpose of this event is to allow other systems to trigger animations without
 * them having to know which visual to call whose animation
 */
[Serializable]
public class PlayAnimationRequestedEvent : IStateMachineEvent, IMultipurposeEvent
{
    /// <summary>
    /// Both fields are serialized; the delegate has no inspector value, so the callback is only set
    /// through code.
    /// </summary>
    [SerializeField] private GameElementAnimationRequest request;
    [SerializeField] private Action<GameElementAnimationResponse> responseCallback;

    /// <summary>
    /// The callback receives the response for the request; callers may pass null, so users must
    /// check it before calling.
    /// </summary>
    public PlayAnimationRequestedEvent(
        GameElementAnimationRequest request, 
        Action<GameElementAnimationResponse> responseCallback = null
    )
    {
        Request = request;
        ResponseCallback = responseCallback;
    }


    public GameElementAnimationRequest Request
    {
        get
        {
            return request;
        }
        set
        {
            request = value;
        }
    }

    public Action<GameElementAnimationResponse> ResponseCallback
    {
        get
        {
            return responseCallback;
        }
        set
        {
            responseCallback = value;
        }
    }
}
