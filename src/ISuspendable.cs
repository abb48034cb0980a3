/*
 * Event listener that can be suspended and resumed in show, hide and pop-up variants, matching
 * SuspendType.
 */
using EventSystem;

public interface ISuspendable : IEventListener
{
    void Suspend();
    void Unsuspend();
    void HideSuspend();
    void HideUnsuspend();
    void PopUpSuspend();
    void PopUpUnsuspend();

    public enum SuspendType
    {
        Show,
        Hide,
        PopUp
    }
}
