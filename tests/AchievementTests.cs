/*
 * Drives the game through Host with scripted commands (clicks, keys, waits and show) and checks
 * the printed hierarchy snapshots and the saved player data. The tests cover achievement popups,
 * the mode unlocks that follow level wins, and the statistics screen's rank, achievement and
 * leaderboard tabs. Each check reads the lines of a chosen show snapshot or the saved data after
 * the script ends.
 */
using System.Linq;
using Xunit;

namespace Program.Tests
{
    /// <summary>Achievements and the mode unlocks that ride on them, through the host.</summary>
    public class AchievementTests
    {
        /// <summary>
        /// Starts a new host on the same data folder, so it sees whatever earlier runs saved. It
        /// joins the menu snapshot into one string so that a check for "Puzzle\n" passes only when
        /// the button line ends there, which means it has no interactable=false flag.
        /// </summary>
        private static string Menu() => string.Join("\n", Host.LastShow(new Host(InProcess.DataFolder).Run("wait 3", "show", "quit")));

        [Fact]
        public void DestroyedBonusesEarnTheirStagedAchievementWithOnePopupAtItsFirstStage()
        {
            // Level 18: the two line bonuses swapped together both go.
            string output = Host.PlayLevel(18, "swipe 1 1 right", "wait 1.5", "show", "wait 3");

            string[] popups = Host.LastShow(Host.Shows(output)[1]);
            UserAchievementData saved = Host.Saved().userAchievementsData.userAchievementDatas.Single(data => data.id == (int)AchievementType.DestroyLineBonus);
            // The saved record is the proof that the stage was reached; the popup checks below
            // only cover what was shown.
            Assert.Equal(1, saved.CurrentStage);
            // One popup for each achievement received; the line bonus's shows its first stage.
            Assert.Single(popups, line => line == "AchievementPopup(Clone)/AchievementInfo/Name text=\"Line breaker\"");
            string lineBreaker = string.Join("\n", popups.SkipWhile(line => line != "AchievementPopup(Clone)/AchievementInfo/Name text=\"Line breaker\"").Take(8));
            // The description shows the current count over the threshold of the next stage.
            Assert.Contains("Description text=\"Set off line bonuses.\n1/10\"", lineBreaker);
            Assert.Contains("AchievementInfo/Stars/Star1\n", lineBreaker);
            Assert.Contains("AchievementInfo/Stars/Star2 hidden", lineBreaker);
            // Each popup root must match exactly one Name line, so no popup holds two achievements
            // and no achievement is shown twice.
            Assert.Equal(popups.Count(line => line == "AchievementPopup(Clone)"), popups.Count(line => line.EndsWith("/Name text=\"Line breaker\"") || line.Contains("/Name text=")));
            // The final snapshot is taken after the last wait, and by then every popup has closed.
            Assert.DoesNotContain("AchievementPopup", string.Join("\n", Host.LastShow(output)));
        }

        [Fact]
        public void WinningLevelFiveOpensThePuzzleModeAndLevelTenTheEndlessModeWhileALossOpensNothing()
        {
            // The cheats win or lose the level at once: LeftControl+D shows them, then W wins and L loses.
            Host.PlayLevel(5, "key LeftControl+D", "key LeftControl+L", "wait 3");
            // After the loss the Puzzle button is still listed with interactable=false, so a lost
            // level 5 unlocks nothing.
            string lost = Menu();
            Assert.Contains("MainMenu/Canvas/GameTypes/Puzzle interactable=false", lost);

            // A win first fires the bonuses left on the board, then turns the moves left into score.
            Host.PlayLevel(5, "key LeftControl+D", "key LeftControl+W", "wait 25");
            string five = Menu();
            Assert.Contains("MainMenu/Canvas/GameTypes/Puzzle\n", five);
            Assert.Contains("MainMenu/Canvas/GameTypes/Infinity interactable=false", five);

            Host.PlayLevel(10, "key LeftControl+D", "key LeftControl+W", "wait 25");
            Assert.Contains("MainMenu/Canvas/GameTypes/Infinity\n", Menu());
        }

        [Fact]
        public void TheStatisticsScreenShowsTheRankTheAchievementsStagesAndTheLeaderboardWithTheProfile()
        {
            string output = Host.AsProfile(player =>
            {
                // Level scores of 700 and 500 give the total of 1200 that the rank assertions
                // expect.
                player.levelsStatisticData.AddLevelStatisticData(new LevelStatisticData(1, 700));
                player.levelsStatisticData.AddLevelStatisticData(new LevelStatisticData(2, 500));
                // The stage thresholds are 1, 10 and 50. A count of 12 passes the first two, which
                // is why the tab shows Frame_2, a visible Star2, a hidden Star3 and 12/50.
                player.userAchievementsData.userAchievementDatas.Add(new UserAchievementData((int)AchievementType.DestroyLineBonus, new[] { 1, 10, 50 }) { currentCount = 12 });
            }, "click StatisticsButton", "wait 1", "show", "click AchievementsTab", "wait 0.5", "show", "click LeaderboardTab", "wait 0.5", "show", "key Escape", "wait 1");

            string[][] shows = Host.Shows(output).Select(Host.LastShow).ToArray();
            // 1200 points reach the rank at 500 and count toward the next at 2000.
            Assert.Contains("PlayerStatisticScreen/Canvas/Statistic/Rank/RankName text=\"Apprentice\"", shows[0]);
            Assert.Contains("PlayerStatisticScreen/Canvas/Statistic/Rank/Progress text=\"1200/2000\"", shows[0]);
            Assert.Contains("PlayerStatisticScreen/Canvas/Statistic/TotalScore text=\"1200\"", shows[0]);
            string lineBreaker = string.Join("\n", shows[1].SkipWhile(line => !line.EndsWith("/Name text=\"Line breaker\"")).Take(8));
            Assert.Contains("Description text=\"Set off line bonuses.\n12/50\"", lineBreaker);
            Assert.Contains("Frame sprite=Frame_2", lineBreaker);
            Assert.Contains("Stars/Star2\n", lineBreaker);
            Assert.Contains("Stars/Star3 hidden", lineBreaker);
            // The order is checked exactly, and the profile appears under the name Player.
            Assert.Equal(new[] { "Mira", "Player", "Tomas", "Ines" },
                shows[2].Where(line => line.Contains("LeaderboardProfile(Clone)/Name text=")).Select(line => line.Split('"')[1]));
            // Escape closes the screen, so the snapshot taken afterwards has no
            // PlayerStatisticScreen lines.
            Assert.DoesNotContain(shows[3], line => line.StartsWith("PlayerStatisticScreen"));
        }
    }
}
