/// <summary>
/// Sound name enum holding only None, with value 0 as the default.
/// </summary>
public enum FixedSoundName
{
    None = 0,
}
