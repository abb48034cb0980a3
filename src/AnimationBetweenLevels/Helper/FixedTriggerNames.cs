/*
 * Four fixed trigger names for between-level animation: start, loop, dragged, end.
 */
namespace AnimationBetweenLevels.Helper
{
    public enum FixedTriggerNames
    {
        Start,
        Loop,
        ObjectDragged,
        End
    }
}
