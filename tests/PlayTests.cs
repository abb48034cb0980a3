/*
 * Plays single levels through the host and reads the board grid, the board state and named texts
 * from the snapshots to check swaps, cascades, scoring, bonuses, hints, reshuffles and the end
 * screens. Play prepends a two-second wait and returns the whole output, and the asserts treat '.'
 * and a trailing '*' on a cell as marks of cleared or hinted cells.
 */
using System;
using System.Linq;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// A level played through the host: a profile in the adventure at the level, which it plays
    /// from the book; the first `show` is the level's start, and the commands follow three seconds in.
    /// </summary>
    public class PlayTests
    {
        private static string Play(int level, params string[] commands) => Host.PlayLevel(level, new[] { "wait 2" }.Concat(commands).ToArray());

        /// <summary>
        /// The grid is indexed by row first, so Cell(output, 0, 4) is the first column of row 4.
        /// </summary>
        private static string Cell(string output, int col, int row) => Host.Board(output)[row][col];

        [Fact]
        public void MatchesClearDropAndCascadeWhileANoMatchSwapGoesBack()
        {
            // Swiping (0, 0) right makes no match, so the two cells swap back and keep their
            // colours 3 and 4.
            string back = Play(8, "swipe 0 0 right", "wait 1");
            Assert.Equal("3", Cell(back, 0, 0));
            Assert.Equal("4", Cell(back, 1, 0));

            string output = Play(8, "swipe 2 3 down", "wait 3");

            Assert.Equal("WaitForSwap", Host.BoardState(output));
            // Once the cascade settles, no cell is empty or marked.
            Assert.DoesNotContain(Host.Board(output).SelectMany(row => row), cell => cell == "." || cell.EndsWith("*"));
            // The 2s went, the 5s that dropped onto the column's last 5 went in turn, and the 3 at
            // the top of the column fell to the bottom.
            Assert.Equal("3", Cell(output, 0, 4));
            // At least 120 points: two threes at 20 points a piece, one from the swap and one from
            // the cascade.
            Assert.True(int.Parse(Host.Text(output, "ScoreCount")) >= 120);
        }

        [Fact]
        public void SwapsCountMovesAndDestroyedPiecesScoreAndFillTheGoal()
        {
            string before = Play(8, "swipe 0 0 right", "wait 1");
            Assert.Equal("20", Host.Text(before, "MovesCount"));
            Assert.Equal("0", Host.Text(before, "ScoreCount"));
            // A level with no tutorial shows no hint.
            Assert.DoesNotContain("TutorialHint", before);

            string after = Play(8, "swipe 2 3 down", "wait 3");

            Assert.Equal("19", Host.Text(after, "MovesCount"));
            // The swap spent one move and cleared three of the goal's ten pieces.
            Assert.Equal("3/10", Host.Text(after, "GoalBar/Count"));
            // The score must be a multiple of 20, the value per piece used by the other bounds
            // here.
            Assert.Equal(0, int.Parse(Host.Text(after, "ScoreCount")) % 20);
        }

        [Fact]
        public void PatternsMakeBonusesThatClearTheirLineAreaOrColourAndCombine()
        {
            string line = Play(13, "swipe 2 3 up", "wait 2", "show", "tap 2 2", "tap 2 2", "wait 0.3");
            // The swap up at column 2 leaves bonus 13 at (2, 2) in the second snapshot; the two
            // taps fire it, marking row 2 and leaving the bonus cell empty.
            Assert.Equal("13", Cell(Host.Shows(line)[1], 2, 2));
            Assert.Equal(new[] { "4*", "5*", ".", "4*", "3*", "4*", "5*" }, Host.Board(line)[2]);

            string bomb = Play(13, "swipe 2 5 up", "wait 2", "show", "swipe 2 4 up", "wait 3");
            string made = Host.Shows(bomb)[1];
            Assert.Equal("10", Cell(made, 2, 4));
            int fours = Host.Board(made).SelectMany(row => row).Count(cell => cell == "4");
            // Bonus 10, swapped at (2, 4), must clear every 4 counted in the made snapshot, so the
            // score rises by at least 20 per 4 plus 50.
            Assert.True(int.Parse(Host.Text(bomb, "ScoreCount")) - int.Parse(Host.Text(made, "ScoreCount")) >= fours * 20 + 50);

            string area = Play(15, "swipe 2 3 up", "wait 2", "show", "swipe 2 2 right", "wait 0.4");
            Assert.Equal("11", Cell(Host.Shows(area)[1], 2, 2));
            // Bonus 11 at (2, 2), swapped right, marks columns 2 to 4 of the rows above and below
            // it.
            Assert.Equal(new[] { "2*", "4*", "5*" }, Host.Board(area)[1].Skip(2).ToArray());
            Assert.Equal(new[] { "3*", "4*", "5*" }, Host.Board(area)[3].Skip(2).ToArray());

            // Two line bonuses swapped together clear a cross: the row and the column, 9 pieces.
            string cross = Play(18, "swipe 1 1 right", "wait 3");
            Assert.Equal("19", Host.Text(cross, "MovesCount"));
            // At least 9 × 20 = 180 points for the cross, one move spent, and no 13 left on the
            // board.
            Assert.True(int.Parse(Host.Text(cross, "ScoreCount")) >= 9 * 20);
            Assert.DoesNotContain("13", Host.Board(cross).SelectMany(row => row));
        }

        [Fact]
        public void AnIdleBoardHintsASwapAndABoardWithoutSwapsReshuffles()
        {
            // Fifteen snapshots 0.2 seconds apart cover three idle seconds; the first one in the
            // FakeSwap state must mark exactly two cells.
            string idle = Play(8, Enumerable.Repeat(new[] { "wait 0.2", "show" }, 15).SelectMany(c => c).ToArray());
            string hint = Host.Shows(idle).First(show => Host.BoardState(show) == "FakeSwap");
            Assert.Equal(2, Host.Board(hint).SelectMany(row => row).Count(cell => cell.EndsWith("*")));

            string stuck = Play(14, "wait 4");
            // Level 14 starts with no swap that matches, so after four seconds its first row must
            // differ and the rebuilt board must have a move.
            Assert.NotEqual(new[] { "2", "3", "4", "5", "2" }, Host.Board(stuck)[0]);
            var board = new GridColorsState(new GridPosition(5, 5));
            for (int row = 0; row < 5; row++)
            {
                for (int col = 0; col < 5; col++)
                {
                    // Marks are trimmed so that each cell parses as its colour number.
                    board.UpdateCellState(new GridPosition(col, row), int.Parse(Cell(stuck, col, row).TrimEnd('*')), true, true, 0);
                }
            }
            var moves = new MovesFinder((SwapPatternsConfig)UnityEngine.Assets.Load("Assets/Configs/SwapPatternsConfig.asset", typeof(SwapPatternsConfig)));
            Assert.NotNull(moves.FindMove(board));
        }

        [Fact]
        public void TheGoalWinsWithMovesLeftAsScoreAndRunningOutOfMovesLoses()
        {
            string win = Play(19, "swipe 2 3 down", "wait 8");
            Assert.Contains("WinScene/Statistics/ContinueButton", Host.LastShow(win));
            LevelStatisticData record = Host.Saved().levelsStatisticData.FindStatisticById(19);
            Assert.Equal(int.Parse(Host.Text(win, "ScoreCount")), record.scoreCount);
            // The bound is 120 for the swap's match plus 4 × 100 = 400 that the moves left over
            // are expected to add.
            Assert.True(record.scoreCount >= 120 + 4 * 100);

            // Level 20 has a single move, so one swipe that does not win ends on the lose screen.
            string lose = Play(20, "swipe 2 3 down", "wait 8");
            Assert.Contains("LoseScene/Statistics/RestartButton", Host.LastShow(lose));
        }
    }
}
