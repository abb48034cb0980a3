/*
 * On wake, shows the current level score and the best score anyone has on that level. Candidates
 * are the real users followed by the fake users, keeping only those with a record for the level.
 * The one with the highest score is shown by name and score.
 */
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// Класс управляет элементами на StatisticCanvas
/// </summary>
public class StatisticCanvasController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI currentScore;
    [SerializeField] private TextMeshProUGUI bestPlayerName;
    [SerializeField] private TextMeshProUGUI bestPlayerScore;

    private void Awake()
    {
        var currentLevelStatisticData = GlobalPlayerDataProvider.getInstance().globalUserData.currentLevelStatisticData;
        SetScore(currentLevelStatisticData.scoreCount);
        int currentLevelIndex = currentLevelStatisticData.levelIndex;
        // First() throws if no user has a record for this level. OrderByDescending is stable, so
        // on equal scores the user earlier in the list wins, and real users come before fake ones.
        var bestPlayer = GlobalPlayerDataProvider.getInstance().UserDataConfig.AllUserDatas
            .Where(x => x.levelsStatisticData.FindStatisticById(currentLevelIndex) != null)
            .OrderByDescending(x => x.levelsStatisticData.FindStatisticById(currentLevelIndex).scoreCount).First();
        SetBestPlayer(currentLevelIndex, bestPlayer);
    }

    private void SetBestPlayer(int currentLevelIndex, UserData bestPlayer)
    {
        bestPlayerName.text = bestPlayer.userName;
        bestPlayerScore.text =
            $"{bestPlayer.levelsStatisticData.FindStatisticById(currentLevelIndex).scoreCount}";
    }

    public void SetScore(int currentScore)
    {
        this.currentScore.text = $"{currentScore}";
    }
}
