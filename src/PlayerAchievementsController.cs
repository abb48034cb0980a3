/*
 * Fills the scrolling achievements panel. Only achievements with a sprite are listed, split into
 * pages of countPerPage cards. Each card shows the player's record or, if none exists, a new
 * zero-count record that is not saved.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerAchievementsController : ScrollingPanel
{
    private AchievementsConfig AchievementsConfig => AchievementsReceiver.Instance.AchievementsConfig;
    
    protected override void SpawnItems()
    {
        List<UserAchievementData> userAchievements = UserData.userAchievementsData.userAchievementDatas;

        // FullAchievementDatas runs a blocking localized lookup for every config entry, including
        // those filtered out here.
        var allFullAchievements =
            AchievementsConfig.FullAchievementDatas.Where(x => x.Sprite != null).ToList();
        // The page count is rounded up; e.g. 11 achievements with 4 per page give 3 pages, and
        // card 9 lands on page 9 / 4 = 2.
        var pageCount = allFullAchievements.Count % countPerPage == 0
            ? allFullAchievements.Count / countPerPage
            : allFullAchievements.Count / countPerPage + 1;

        pages = SpawnPages(pageCount);

        for (int i = 0; i < allFullAchievements.Count; i++)
        {
            FullAchievementData achievementData = allFullAchievements[i];

            var userAchievement = userAchievements.FirstOrDefault(x => x.id == achievementData.Id);
            if(userAchievement == null)
                userAchievement = new UserAchievementData(achievementData.Id, achievementData.TargetCounts);
            
            SpawnAchievementInfo(userAchievement, achievementData, pages[i / countPerPage].transform);
        }

        paginationBarController.Init(pageCount);
    }

    private void SpawnAchievementInfo(UserAchievementData userAchievementData, FullAchievementData fullAchievementData, Transform pageTransform)
    {
        var achievementInfo = Instantiate(itemPrefab, pageTransform).GetComponent<AchievementInfoController>();
        achievementInfo.Init(userAchievementData, fullAchievementData);
    }
}
