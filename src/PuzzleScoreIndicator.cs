/*
 * Puzzle-mode score indicator with a progress bar. Activation sends the level's goal thresholds to
 * the bar, and each score change forwards the new total.
 */
using UnityEngine;

public class PuzzleScoreIndicator : ScoreCounterIndicator
{
    [SerializeField] private PuzzleScoreCounterProgressBar puzzleScoreCounterProgressBar;

    public override void Activate(LevelLoader.LevelDefinition levelDefinition, int currentScoreCount)
    {
        base.Activate(levelDefinition, currentScoreCount);

        int[] indicatorGoals = levelDefinition.IndicatorGoalCount;
        puzzleScoreCounterProgressBar.Init(indicatorGoals);
    }

    public override void UpdateScoreCount(int value)
    {
        base.UpdateScoreCount(value);
        // Passes the running total after the base adds value, not the increment itself.
        puzzleScoreCounterProgressBar.UpdateCurrentScore(scoreCount);
    }
}
