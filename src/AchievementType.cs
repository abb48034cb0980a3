/// <summary>
/// Has a single member, Test, with underlying value 0.
/// </summary>
public enum AchievementType
{
    Test
}
