/// <summary>
/// Piece destruction stages, from None through Marked and started to completed.
/// </summary>
public enum PieceDestructionStage 
{
    None,
    Marked,
    DestructionStarted,
    DestructionCompleted
}
