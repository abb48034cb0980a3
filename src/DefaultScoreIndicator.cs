/// <summary>
/// Concrete subclass of ScoreCounterIndicator that adds no members of its own.
/// </summary>
public class DefaultScoreIndicator : ScoreCounterIndicator
{
}
