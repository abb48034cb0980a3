namespace EventSystem
{
    /// <summary>
    /// Marks every event that an IEventSender delivers to its listeners.
    /// </summary>
    public interface IMultipurposeEvent
    {
    }
}
