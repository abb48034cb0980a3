/*
 * Fills the player statistics labels from the global user data when the object wakes. All labels
 * are cleared first, then the rank name is awaited, and only after that are the high score, play
 * time, removed pieces and removed bonuses written, so the numbers stay blank until the rank
 * lookup completes. The user data is read through the global provider on every access rather than
 * cached.
 */
using System.Threading.Tasks;
using TMPro;
using UnityEngine;

public class PlayerStatisticController : MonoBehaviour
{
    [SerializeField] private PlayerRankProgressController playerRankProgressController;
    [SerializeField] private TextMeshProUGUI playerRankText;
    [SerializeField] private TextMeshProUGUI totalHighScoreValue;
    [SerializeField] private TextMeshProUGUI totalGameTimeValue;
    [SerializeField] private TextMeshProUGUI totalRemovedPiecesValue;
    [SerializeField] private TextMeshProUGUI totalRemovedBonusesValue;
    private UserData currentUserData => GlobalPlayerDataProvider.getInstance().globalUserData;

    private void Awake()
    {
        ResetPlayerStatisticText();
        SetPlayerStatisticText();
    }

    private void ResetPlayerStatisticText()
    {
        playerRankText.text = "";
        
        totalHighScoreValue.text = "";
        totalGameTimeValue.text = "";
        totalRemovedPiecesValue.text = "";
        totalRemovedBonusesValue.text =  "";
    }

    /// <summary>
    /// Async void runs the sequence without blocking Awake; the rank must resolve before the
    /// numeric labels are set.
    /// </summary>
    private async void SetPlayerStatisticText()
    {
        await SetPlayerRankText();
        SetGameStatisticText();
    }

    private void SetGameStatisticText()
    {
        totalHighScoreValue.text = $"{currentUserData.levelsStatisticData.TotalHighScore}";
        totalGameTimeValue.text = FormatTime(currentUserData.gameStatisticData.totalGameTime);
        totalRemovedPiecesValue.text = $"{currentUserData.gameStatisticData.totalRemovedPieces}";
        totalRemovedBonusesValue.text = $"{currentUserData.gameStatisticData.totalRemovedBonuses}";
    }

    /// <summary>
    /// Truncates to whole seconds and does not wrap minutes into hours: 3725.9 becomes 3725, which
    /// is 62 minutes and 5 seconds, shown as "62:05".
    /// </summary>
    private string FormatTime(float timeInSec)
    {
        var minutes = (int)timeInSec / 60;
        var secs = (int)timeInSec - minutes * 60;
        return string.Format("{0:00}:{1:00}", minutes, secs);
    }

    /// <summary>
    /// Picks the rank entry whose score range matches the total high score, then awaits the rank's
    /// display name by its id before writing it.
    /// </summary>
    private async Task SetPlayerRankText()
    {
        var playerRankConfig = playerRankProgressController.PlayerRankConfig;
        var playerRankData = playerRankConfig.GetPlayerRankDataByScores(currentUserData.levelsStatisticData.TotalHighScore);
        string playerRankName = await playerRankConfig.GetPlayerRankDataNameById(playerRankData.id);
        playerRankText.text = playerRankName;
    }
}
