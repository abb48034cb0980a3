/// <summary>
/// Piece kinds; Unknown is 0, and the rest count upward from DefaultPiece at 1.
/// </summary>
public enum PieceType
{
    Unknown = 0,
    DefaultPiece,
    Chain,
    Wall,
    Firefly,
    Blocker,
    Flask,
    BonusLine,
    Bomb,
    BonusRainbow,
    DropPiece,
    RemainingMove
}
