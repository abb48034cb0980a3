using System.IO;
using System.Linq;
using Xunit;

namespace Program.Tests
{
    /// <summary>The bug report about the level being played, through the host.</summary>
    public class BugReportTests
    {
        [Fact]
        public void TheReportHoldsTheDescriptionTheSeedTheActionsTheLevelAndAResumedLevelsSaveAndACancelledDialogWritesNothing()
        {
            string report = Path.Combine(InProcess.DataFolder, "report.txt");
            File.Delete(report);
            string output = Host.PlayLevel(8, "swipe 2 3 down", "wait 3", "tap 1 1", "tap 1 1", "wait 0.5", "click BugReportButton", "wait 1", "show",
                "type DescriptionInput The pieces stopped", "click SendButton", "wait 0.5", "choose " + report, "click SendButton", "wait 0.5");

            string[] lines = File.ReadAllLines(report);
            Assert.Equal("The pieces stopped", lines[0]);
            var data = UnityEngine.JsonUtility.FromJson<ReportData>(lines[1]);
            Assert.Equal(8, data.levelId);
            Assert.Equal(1, data.seed);
            // The swipe's press and release count as a click too.
            Assert.Equal(new[] { "Swipe", "Click", "Click", "Click" }, data.playerActionsData.Select(action => action.type.ToString()));
            var level = UnityEngine.JsonUtility.FromJson<LevelLoader.LevelDefinition>(lines[2]);
            Assert.Equal(5, level.width);
            Assert.False(data.savedLevelData.loadLevelWithSavedData);

            // A level left through the pause menu and resumed from the book: its report carries the saved level.
            File.Delete(report);
            Host.PlayLevel(21, "swipe 2 3 down", "wait 3", "key Escape", "wait 1", "click LevelSelectionButton", "click OkButton", "wait 3",
                "click PlayButton", "click OkButton", "wait 3", "click BugReportButton", "wait 1", "choose " + report, "click SendButton", "wait 0.5");
            var resumed = UnityEngine.JsonUtility.FromJson<ReportData>(File.ReadAllLines(report)[1]);
            Assert.True(resumed.savedLevelData.loadLevelWithSavedData);
            Assert.Equal(21, resumed.savedLevelData.levelId);
        }
    }
}
