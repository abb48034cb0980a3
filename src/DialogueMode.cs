/// <summary>
/// Three dialogue modes: before a level, after a level, or during gameplay.
/// </summary>
public enum DialogueMode
{
    PreLevel,
    PostLevel,
    Gameplay
}
