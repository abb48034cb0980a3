/// <summary>
/// Click phases, with None as the default value 0, then Down, Pressed and Up.
/// </summary>
public enum ClickState
{
    None,
    Down,
    Pressed,
    Up
}
