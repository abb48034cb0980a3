/// <summary>
/// Four activation kinds: double tap, swap, combined and color bomb.
/// </summary>
public enum ActivationType
{
    DoubleTap,
    Swap,
    Combined,
    ColorBomb,
}
