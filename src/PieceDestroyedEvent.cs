using EventSystem;

public class PieceDestroyedEvent : IMultipurposeEvent
{
    /// <summary>
    /// Carries only the destroyed piece's type id.
    /// </summary>
    int pieceType; public int PieceType { get => pieceType;}

    public PieceDestroyedEvent(int pieceType)
    {
        this.pieceType = pieceType;
    }
}
