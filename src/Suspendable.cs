/*
 * Base for components that react to RequestChangeSuspendStateEvent. A suspend request records its
 * type and calls the matching suspend method. A resume request calls the unsuspend method for the
 * last recorded type, so each resume undoes the style of the latest suspend.
 */
using EventSystem;
using UnityEngine;

public abstract class Suspendable : MonoBehaviour, ISuspendable
{
    public ISuspendable.SuspendType LastSuspendType;
    public abstract void Suspend();
    public abstract void Unsuspend();
    public abstract void HideSuspend();
    public abstract void HideUnsuspend();
    public abstract void PopUpSuspend();
    public abstract void PopUpUnsuspend();

    /// <summary>
    /// Events of any other type are ignored.
    /// </summary>
    public virtual void ReceiveEvent(IMultipurposeEvent multipurposeEvent)
    {
        var requestChangeSuspendStateEvent = multipurposeEvent as RequestChangeSuspendStateEvent;

        if (requestChangeSuspendStateEvent != null && requestChangeSuspendStateEvent.Suspend == true)
        {
            // Stored before dispatch so that a later resume picks the same style, since the resume
            // event's own SuspendType is not read.
            LastSuspendType = requestChangeSuspendStateEvent.SuspendType;
            switch (requestChangeSuspendStateEvent.SuspendType)
            {
                case ISuspendable.SuspendType.Show:
                    Suspend();
                    break;
                case ISuspendable.SuspendType.Hide:
                    HideSuspend();
                    break;
                case ISuspendable.SuspendType.PopUp:
                    PopUpSuspend();
                    break;
            }
        }
        else if (requestChangeSuspendStateEvent != null)
        {
            // Two suspends in a row leave only the second one's type, and that is the one resumed.
            switch (LastSuspendType)
            {
                case ISuspendable.SuspendType.Show:
                    Unsuspend();
                    break;
                case ISuspendable.SuspendType.Hide:
                    HideUnsuspend();
                    break;
                case ISuspendable.SuspendType.PopUp:
                    PopUpUnsuspend();
                    break;
            }
        }
    }
}
