/*
 * Base score display. It holds the running total and writes it to a label on each change, with
 * subclasses adding to both steps.
 */
using TMPro;
using UnityEngine;
using static LevelLoader;

public abstract class ScoreCounterIndicator : MonoBehaviour
{
    [SerializeField] private TextMeshPro scoreCountLabel;
    protected int scoreCount;

    public int ScoreCount { get { return scoreCount; } }

    public virtual void Activate(LevelDefinition levelDefinition, int currentScoreCount)
    {
        scoreCount = currentScoreCount;
        // Adding 0 writes the starting score to the label, and an override also sees the initial
        // total.
        UpdateScoreCount(0);
        gameObject.SetActive(true);
    }

    public virtual void UpdateScoreCount(int value)
    {
        scoreCount += value;
        scoreCountLabel.text = scoreCount.ToString();
    }
}
