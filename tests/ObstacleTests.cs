using System;
using System.Linq;
using Xunit;

namespace Program.Tests
{
    /// <summary>Obstacles on the board through the host, each on a level made for it.</summary>
    public class ObstacleTests
    {
        private static string Play(int level, params string[] commands) => Host.PlayLevel(level, commands);

        private static string[][] Covers(string output) => Host.LastShow(output).Where(l => l.StartsWith("cover "))
            .Select(l => l.Substring(5).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).ToArray();

        [Fact]
        public void IceHoldsItsPieceTakesTheDamageOfNearbyMatchesAndCountsForTheGoalWhenItGoes()
        {
            // Level 21: ice at (0,2) with health 3 and at (1,2) with health 1 over the plain board.
            string output = Play(21, "swipe 0 2 down", "swipe 2 3 down", "wait 4");

            string before = Host.Shows(output)[0];
            Assert.Equal(new[] { "20:3", "20:1", ".", ".", "." }, Covers(before)[2]);
            Assert.Equal("9", Host.Text(output, "MovesCount"));
            Assert.Equal("1/2", Host.Text(output, "GoalBar/Count").Replace(" ", ""));
            string[] covered = Covers(output)[2];
            Assert.Equal(".", covered[1]);
            Assert.InRange(int.Parse(covered[0].Substring(3)), 1, 2);
            // The piece in the ice stayed where it was while the row below it went.
            Assert.Equal("5", Host.Board(output)[2][0]);
            Assert.Equal("WaitForSwap", Host.BoardState(output));
            // The broken ice scores 50 beside the pieces' 20 each, with no warning.
            Assert.Equal(10, int.Parse(Host.Text(output, "ScoreCount")) % 20);
            Assert.DoesNotContain("not includes", output);
        }

        [Fact]
        public void AHoleHoldsNothingTakesNoSwapAndPiecesPassIt()
        {
            // Level 22: the plain board with a hole at (2,2).
            string output = Play(22, "swipe 2 1 down", "tap 2 2", "tap 2 1", "wait 0.3", "show", "swipe 2 3 down", "wait 4");

            string[] shows = Host.Shows(output);
            Assert.Equal("#", Host.Board(shows[0])[2][2]);
            Assert.Equal("10", Host.Text(shows[1], "MovesCount"));
            Assert.Equal("9", Host.Text(output, "MovesCount"));
            Assert.Equal("#", Host.Board(output)[2][2]);
            Assert.DoesNotContain(".", Host.Board(output).SelectMany(row => row));
            Assert.DoesNotContain("Exception", output.Substring(output.IndexOf("== end", StringComparison.Ordinal)));
            // With no blockers on the level, no unlocker comes in with the new pieces.
            Assert.DoesNotContain(output.Split('\n'), line => line.StartsWith("cover "));
        }

        [Theory]
        // Level 26: a blocker at (4,1) and three unlockers on the pieces of one swap's match;
        // the group costs three unlockers and the goal asks for the blocker. Level 27: the same
        // blocker in group 2, with no group 1, so that group 2 is the first step.
        [InlineData(26, 30)]
        [InlineData(27, 31)]
        public void CollectedUnlockersRemoveTheBlockersOfTheirGroup(int level, int blocker)
        {
            string output = Play(level, "swipe 2 3 down", "wait 0.2", "show", "wait 10");

            string[] shows = Host.Shows(output);
            string[][] before = Covers(shows[0]);
            Assert.Equal(blocker + ":4", before[1][4]);
            Assert.Equal(3, before.SelectMany(row => row).Count(cover => cover == "33"));
            Assert.InRange(Covers(shows[1]).SelectMany(row => row).Count(cover => cover == "33"), 0, 3);
            Assert.Equal("1/1", Host.Text(output, "GoalBar/Count").Replace(" ", ""));
            Assert.Contains("WinScene/Statistics/ContinueButton", Host.LastShow(output));
            Assert.DoesNotContain("not includes", output);
        }

        [Fact]
        public void ADropItemFallsWithThePiecesAndIsCollectedOnceAtTheBottom()
        {
            // Level 23: the drop item at (1,3) over a bottom row; its goal asks for two.
            string output = Play(23, "swipe 2 4 right", "wait 4");

            Assert.Equal("98", Host.Board(Host.Shows(output)[0])[3][1]);
            Assert.Equal("1/2", Host.Text(output, "GoalBar/Count").Replace(" ", ""));
            // At most one stands on the board at a time: the next one came in from the top.
            Assert.Single(Host.Board(output).SelectMany(row => row), cell => cell.TrimEnd('*') == "98");
            Assert.NotEqual("98", Host.Board(output)[4][1]);
            Assert.Equal(10, int.Parse(Host.Text(output, "ScoreCount")) % 20);
            Assert.DoesNotContain("not includes", output);
        }

        [Fact]
        public void APathItemMovesAlongItsPathAsNearbyMatchesHitItAndIsCollectedAtItsEnd()
        {
            // Level 24: the path item at (1,1) on a path to the right, whose exit is at (3,1); the goal asks for the item.
            string output = Play(24, "swipe 0 2 down", "wait 2", "show", "swipe 1 2 down", "wait 4");

            string[] shows = Host.Shows(output);
            Assert.Equal(new[] { ".", "40:1", ".", "41", "." }, Covers(shows[0])[1]);
            Assert.Equal(new[] { ".", ".", "40:1", "41", "." }, Covers(shows[1])[1]);
            Assert.Equal("1/1", Host.Text(output, "GoalBar/Count").Replace(" ", ""));
            Assert.Contains("WinScene/Statistics/ContinueButton", Host.LastShow(output));
            Assert.DoesNotContain("not includes", output);
        }

        [Fact]
        public void AResumedLevelKeepsWhatCoversItsPiecesWithTheirHealth()
        {
            string output = Play(21, "swipe 2 3 down", "wait 3", "show", "key Escape", "wait 1", "click LevelSelectionButton", "click OkButton", "wait 3",
                "click PlayButton", "click OkButton", "wait 3");

            string left = Host.Shows(output)[1];
            Assert.Equal(Covers(left).Select(row => string.Join(" ", row)), Covers(output).Select(row => string.Join(" ", row)));
            Assert.Contains("20:", string.Join(" ", Covers(output).SelectMany(row => row)));
            Assert.Equal(Host.Text(left, "GoalBar/Count"), Host.Text(output, "GoalBar/Count"));
        }
    }
}
