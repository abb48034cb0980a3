/*
 * Marker for one score goal on the puzzle progress bar. It stores its threshold and, once
 * achieved, never resets.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzleScoreCounterGoalImage : MonoBehaviour
{
    private int scoreGoal;
    private bool isGoalAchieved;

    public int ScoreGoal { get { return scoreGoal; } }
    public bool IsGoalAchieved { get { return isGoalAchieved; } }

    public void Init(int scoreGoal)
    {
        this.scoreGoal = scoreGoal;
    }

    public void OnGoalAchieved()
    {
        isGoalAchieved = true;
    }
}
