/*
 * Shows the current user's rank on a progress bar on Awake. The rank comes from the total high
 * score, and the goal is the next rank's threshold.
 */
using UnityEngine;

public class PlayerRankProgressController : LevelProgressController
{
    [SerializeField]
    private PlayerRankConfig playerRankConfig;
    public PlayerRankConfig PlayerRankConfig => playerRankConfig;

    private UserData currentUserData => GlobalPlayerDataProvider.getInstance().globalUserData;
    private PlayerRankData currentPlayerRankData => playerRankConfig.GetPlayerRankDataByScores(currentUserData.levelsStatisticData.TotalHighScore);

    private void Awake()
    {
        UpdatePlayerRankProgressBar();
    }

    private void UpdatePlayerRankProgressBar()
    {
        PlayerRankData playerRankData = currentPlayerRankData;
        // The rank icon is shown only when the rank has a sprite.
        if (playerRankData.rankSprite != null)
        {
            SetTypeIcon(playerRankData.rankSprite);
            typeIconImage.enabled = true;
        }

        // The next rank is taken to be id + 1; at the top rank none exists, so the current rank is
        // used and the goal becomes its own threshold.
        PlayerRankData nextPlayerRankData = PlayerRankConfig.GetPlayerRankDataById(playerRankData.id+1);
        if (nextPlayerRankData == null)
        {
            nextPlayerRankData = playerRankData;
        }
        var currentProgress = currentUserData.levelsStatisticData.TotalHighScore;
        // Example: total 180, current rank id 2, rank 3 requiring 250 gives progress 180 of 250.
        var maxProgress = nextPlayerRankData.requiredScores;
        SetGoalProgress(currentProgress, maxProgress);
    }
}
