/// <summary>
/// Game element animation kinds, numbered explicitly from None at 0 to FadeOut at 7.
/// </summary>
public enum GameElementAnimation
{
    None = 0,
    Idle = 1,
    Damage = 2,
    Destroyed = 3,
    Fold = 4,
    Unflod = 5,
    FadeIn = 6,
    FadeOut = 7
}
