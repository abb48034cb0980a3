/// <summary>
/// Two file extension values with explicit codes: jpg is 0 and mp3 is 1.
/// </summary>
public enum FileExtensions
{
    jpg = 0,
    mp3 = 1
}
