/// <summary>
/// Player action kinds: swipe, click, double click and spirit click.
/// </summary>
public enum PlayerActionDataType
{
    Swipe,
    Click,
    DoubleClick,
    ClickSpirit
}
