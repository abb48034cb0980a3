/// <summary>
/// Four swipe directions; Up is the default value 0.
/// </summary>
public enum SwipeDirection
{
    Up,
    Down,
    Left,
    Right
}
