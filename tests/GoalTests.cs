using System.Linq;
using Xunit;

namespace Program.Tests
{
    /// <summary>The level goals through the host.</summary>
    public class GoalTests
    {
        [Fact]
        public void TheEndlessGoalNeverEndsOnMovesAndItsBarRefillsWithAHigherTargetAndNewElements()
        {
            string output = Host.AsProfile(player => player.gameModesData.AddMode(UserData.GameType.InfinityMode),
                "click Infinity", "wait 3", "swipe 1 0 right", "wait 3", "show", "swipe 2 6 right", "wait 3", "swipe 4 5 right", "wait 8");

            Assert.DoesNotContain("MovesCount", output);
            int destroyed = int.Parse(Host.Text(Host.Shows(output)[0], "GoalBar/Count").Split('/')[0]);
            Assert.InRange(destroyed, 3, 29);
            // Thirty destroyed elements raise the target by fifteen and bring in ice and line bonuses.
            Assert.EndsWith("/45", Host.Text(output, "GoalBar/Count"));
            Assert.Contains(Host.LastShow(output), line => line.StartsWith("cover ") && line.Contains("20:"));
            Assert.Contains("13", Host.Board(output).SelectMany(row => row));
            Assert.Equal("WaitForSwap", Host.BoardState(output));
            Assert.DoesNotContain(Host.LastShow(output), line => line.StartsWith("GameplayScene/Board/Attachment"));
        }
    }
}
