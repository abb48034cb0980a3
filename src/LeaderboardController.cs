/*
 * On Awake, builds the leaderboard from every stored user. Each user becomes profile data, the
 * list is sorted by total high score from highest down, and one row is spawned under the container
 * for each profile with its one-based rank.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LeaderboardController : MonoBehaviour
{
    [SerializeField] private LeaderboardProfileInfo leaderboardProfilePrefab;
    [SerializeField] private Transform containerRoot;
    
    private void Awake()
    {
        var allUserDatas = GlobalPlayerDataProvider.getInstance().UserDataConfig.AllUserDatas;
        SpawnProfiles(allUserDatas);
    }

    private void SpawnProfiles(List<UserData> userDatas)
    {
        var resultProfileList = new List<LeaderboardProfileData>();
        resultProfileList.AddRange(userDatas.Select(x => new LeaderboardProfileData(x)));

        // OrderByDescending is a stable sort, so users with equal scores keep their input order.
        var sortedProfileList = resultProfileList.OrderByDescending(x => x.totalScore).ToList();

        foreach (var profile in sortedProfileList)
        {
            var profileInfo =  Instantiate(leaderboardProfilePrefab, containerRoot);
            // LeaderboardProfileData does not override equality, so IndexOf finds this exact
            // profile; three profiles get ranks 1, 2 and 3 even when their scores tie.
            var profilePosInList = sortedProfileList.IndexOf(profile) + 1;
            profileInfo.Init(profilePosInList, profile);
        }
    }
}
