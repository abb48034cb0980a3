/// <summary>
/// Grid element categories: Piece is value 0 and Attachment is value 1.
/// </summary>
public enum GridElementType
{
    Piece,
    Attachment,
}
