/// <summary>
/// Three input kinds: Tap as the default value 0, then DoubleTap and Swipe.
/// </summary>
public enum InputType
{
    Tap,
    DoubleTap,
    Swipe
}
