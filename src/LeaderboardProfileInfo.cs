/*
 * Displays one leaderboard row. Init writes the rank, the player name and the total score into
 * three text fields, turning both numbers into plain strings.
 */
using TMPro;
using UnityEngine;

public class LeaderboardProfileInfo : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI posNumText;
    [SerializeField] private TextMeshProUGUI playerNameText;
    [SerializeField] private TextMeshProUGUI totalScoreText;

    public void Init(int position, LeaderboardProfileData profileData)
    {
        posNumText.text = $"{position}";
        playerNameText.text = profileData.name;
        totalScoreText.text = $"{profileData.totalScore}";
    }
}
