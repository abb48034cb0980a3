/*
 * Puzzle score bar with a marker per goal. Init spawns the markers and places each along the fill
 * sprite at its share of the highest goal. Update then eases the fill toward the current score and
 * marks the goals the fill has passed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleScoreCounterProgressBar : MonoBehaviour
{
    [SerializeField] private Image fillImage;
    [SerializeField] private Transform goalArea;
    [SerializeField] private PuzzleScoreCounterGoalImage goalImagePrefab;
    [SerializeField] private List<PuzzleScoreCounterGoalImage> goalImages;

    private const float minGoalImageDistance = 0.2f;

    private int currentScore;
    /// <summary>
    /// Starts at 1 so Update never divides by zero before Init.
    /// </summary>
    private int targetScore = 1;

    public void Init(int[] scoreGoals)
    {
        SpawnGoalImages(scoreGoals);
        Activate(scoreGoals);
    }

    public void SpawnGoalImages(int[] scoreGoals)
    {
        foreach (var scoreGoal in scoreGoals)
        {
            var goalImage = Instantiate(goalImagePrefab, goalArea);
            goalImage.Init(scoreGoal);
            goalImages.Add(goalImage);
        }
    }

    public void Activate(int[] scoreGoals)
    {
        // The highest goal defines a full bar; Max throws on an empty array.
        targetScore = scoreGoals.Max();
        for (int i= 0; i < goalImages.Count; i++)
        {
            // Goals are read by marker index, so scoreGoals needs at least as many entries as
            // goalImages.
            var scoreGoal = scoreGoals[i];
            var vector = fillImage.transform.position;
            // Starts at the sprite's left edge in world units. With width 200, scale 0.01 and goal
            // 50 of 100, it moves -1 then +1, landing at the centre.
            vector.x -= fillImage.sprite.rect.width / 2 * fillImage.transform.lossyScale.x;
            vector.x += (fillImage.sprite.rect.width * scoreGoal / targetScore) * fillImage.transform.lossyScale.x;
            goalImages[i].transform.position = vector;

            // Markers closer than 0.2 world units are spread apart. The last marker keeps its spot
            // and pushes the previous one left; any other marker moves right of the previous one.
            if (i != 0 && goalImages[i].transform.position.x - goalImages[i-1].transform.position.x < minGoalImageDistance)
            {
                if (i == goalImages.Count-1)
                {
                    var previousVector = goalImages[i - 1].transform.position;
                    previousVector.x = goalImages[i].transform.position.x - minGoalImageDistance;

                    goalImages[i - 1].transform.position = previousVector;
                }
                else
                {
                    var afterVector = goalImages[i].transform.position;
                    afterVector.x = goalImages[i - 1].transform.position.x + minGoalImageDistance;

                    goalImages[i].transform.position = afterVector;
                }
            }
        }
    }

    public void UpdateCurrentScore(int currentScore)
    {
        this.currentScore = currentScore;
    }

    private void Update()
    {
        // Lerp by deltaTime covers a fraction of the remaining gap each frame, so the fill eases
        // in and slows near the target.
        fillImage.fillAmount = Mathf.Lerp(fillImage.fillAmount, (float)currentScore / targetScore, Time.deltaTime);
        // Only the first unachieved marker the fill has passed is marked each frame, so several
        // passed goals are marked over several frames.
        goalImages.FirstOrDefault(x => !x.IsGoalAchieved && (float)x.ScoreGoal / targetScore <= fillImage.fillAmount)?.OnGoalAchieved();
    }
}
