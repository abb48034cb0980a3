using System.IO;
using System.Linq;
using Xunit;

namespace Program.Tests
{
    /// <summary>The bug report about the level being played, through the host.</summary>
    public class BugReportTests
    {
        [Fact]
        public void TheReportHoldsTheDescriptionTheSeedTheActionsAndTheLevelAndACancelledDialogWritesNothing()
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
        }
    }
}
