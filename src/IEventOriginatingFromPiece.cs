using EventSystem;

/// <summary>
/// An event that a piece sends about itself to whoever listens to it, such as its cell.
/// </summary>
public interface IEventOriginatingFromPiece : IMultipurposeEvent
{
}
