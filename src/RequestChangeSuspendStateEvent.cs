/*
 * Event asking suspendables to suspend or resume. SuspendType chooses the suspend style, defaults
 * to Show, and is not read on resume.
 */
using EventSystem;
using StateMachine;
using UnityEngine;

public class RequestChangeSuspendStateEvent : IStateMachineEvent
{
    public ISuspendable.SuspendType SuspendType;
    public bool Suspend;
    public RequestChangeSuspendStateEvent(bool suspend, ISuspendable.SuspendType suspendType = ISuspendable.SuspendType.Show)
    {
        this.SuspendType = suspendType;
        this.Suspend = suspend;
    }
}
