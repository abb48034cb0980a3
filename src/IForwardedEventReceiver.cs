/*
 * Accepts forwarded events along with their sender, either directly or toward a link parent.
 */
using EventSystem;

public interface IForwardedEventReceiver
{
    void ForwardEvent(IMultipurposeEvent multipurposeEvent, IForwardedEventReceiver sender);
    void ForwardEventToLinkParent(IMultipurposeEvent multipurposeEvent, IForwardedEventReceiver sender);
}
