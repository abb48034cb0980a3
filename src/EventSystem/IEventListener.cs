/*
 * Listener contract with one method that receives each delivered multipurpose event.
 */
namespace EventSystem
{
    public interface IEventListener
    {
        void ReceiveEvent(IMultipurposeEvent multipurposeEvent);
    }
}
