/// <summary>
/// Outcomes of a game element animation; Completed is the default value 0.
/// </summary>
public enum GameElementAnimationResult
{
    Completed,
    NotImplemented,
    VisualComponentMissing,
    Cancelled
}
