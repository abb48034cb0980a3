/// <summary>
/// Captures a user's name and total high score at construction for one leaderboard row.
/// </summary>
public class LeaderboardProfileData
{
    public string name;
    public int totalScore;
    
    public LeaderboardProfileData(UserData userData)
    {
        name = userData.userName;
        totalScore = userData.levelsStatisticData.TotalHighScore;
    }
   
    
}
