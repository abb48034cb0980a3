using EventSystem;

/// <summary>
/// An event that the board sends out to the level's controllers.
/// </summary>
public interface IGridOutputEvent : IMultipurposeEvent
{
}
