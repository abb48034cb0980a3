/*
 * Checks the match finder and the move finder, both built in the constructor from pattern assets,
 * on small boards written as rows of letters. A swap is passed to FindMatches where the bonus
 * position depends on it, and the swap that the move finder returns is applied to the board so
 * that the match finder can confirm it makes a match.
 */
using System.Linq;
using Xunit;

namespace Program.Tests
{
    public class MatchRulesTests
    {
        private readonly MatchFinder matchFinder;
        private readonly MovesFinder movesFinder;

        public MatchRulesTests()
        {
            InProcess.Use();
            matchFinder = new MatchFinder((MatchPatternsConfig)UnityEngine.Assets.Load("Assets/Configs/MatchPatternsConfig.asset", typeof(MatchPatternsConfig)));
            movesFinder = new MovesFinder((SwapPatternsConfig)UnityEngine.Assets.Load("Assets/Configs/SwapPatternsConfig.asset", typeof(SwapPatternsConfig)));
        }

        /// <summary>A board from rows of letters, one colour a letter; '.' is an empty cell and '#' one that can't match.</summary>
        private static GridColorsState Board(params string[] rows)
        {
            // GridPosition takes the column count first, so Board("AAAB") is 4 wide and 1 high,
            // and At(col, row) follows the same order.
            var state = new GridColorsState(new GridPosition(rows[0].Length, rows.Length));
            for (int row = 0; row < rows.Length; row++)
            {
                for (int col = 0; col < rows[row].Length; col++)
                {
                    char c = rows[row][col];
                    // 'A' becomes colour 2 and 'B' colour 3, and so on; '.' gets no colour, and
                    // '#' passes false for both flags, which is what keeps it out of any run.
                    state.UpdateCellState(new GridPosition(col, row), c == '.' ? (int?)null : c - 'A' + 2, c != '#', c != '#', 0);
                }
            }
            return state;
        }

        private static GridPosition At(int col, int row) => new GridPosition(col, row);

        [Fact]
        public void LongerPatternsWinAndEachGivesItsBonus()
        {
            // With a second row that has no three alike, the five A's are the only match, and the
            // bonus sits on the middle cell, column 2.
            Match five = matchFinder.FindMatches(Board("AAAAA", "BCBCB")).Single();
            Assert.Equal(5, five.matchCells.Length);
            Assert.Equal(10, five.bonusId);
            Assert.Equal(At(2, 0), five.bonusPosition);

            // The A's in the left column and the bottom row form an L of five cells, and the bonus
            // goes to the corner at (0, 2).
            Match corner = matchFinder.FindMatches(Board("ABC", "ACB", "AAA")).Single();
            Assert.Equal(11, corner.bonusId);
            Assert.Equal(At(0, 2), corner.bonusPosition);

            Match four = matchFinder.FindMatches(Board("B", "A", "A", "A", "A")).Single();
            Assert.Equal(13, four.bonusId);

            Match three = matchFinder.FindMatches(Board("AAAB")).Single();
            // A plain three has no bonus id and lists its cells from left to right.
            Assert.Null(three.bonusId);
            Assert.Equal(new[] { At(0, 0), At(1, 0), At(2, 0) }, three.matchCells);
        }

        [Fact]
        public void EverySwapOfTwoBonusesHasItsCombination()
        {
            var combinations = (CombineBonusesConfig)UnityEngine.Assets.Load("Assets/Configs/CombineBonusesConfig.asset", typeof(CombineBonusesConfig));
            // All 16 ordered pairs are checked, so both orders of a pair and each bonus paired
            // with itself must have a result.
            int[] bonuses = { 10, 11, 12, 13 };

            // A swap of two bonuses with no combination throws in the middle of the swap.
            Assert.All(bonuses.SelectMany(first => bonuses.Select(second => (first, second))),
                pair => Assert.NotNull(combinations.GetComboResult(pair.first, pair.second)));
        }

        [Fact]
        public void CellsThatCantMatchBreakARun()
        {
            // The '#' and the '.' split the A's into runs of two and one, and neither run is long
            // enough to match.
            Assert.Empty(matchFinder.FindMatches(Board("AA#A", "BCBC")));
            Assert.Empty(matchFinder.FindMatches(Board("AA.A")));
        }

        [Fact]
        public void ASwapsBonusGoesToItsNewestCellOfTheMatch()
        {
            // The match is the first row's four A's; the two timestamps below decide which cell of
            // that match gets the bonus, and the asserts expect (3, 0).
            GridColorsState board = Board("AAAA", "ABCB", "BCBC");
            board.GetCellState(0, 1).timestamp = 9;
            board.GetCellState(3, 0).timestamp = 5;

            Match four = matchFinder.FindMatches(board, new Swap(At(3, 1), At(3, 0))).Single();

            Assert.True(four.causedBySwap);
            Assert.Equal(13, four.bonusId);
            Assert.Equal(At(3, 0), four.bonusPosition);
            Assert.Contains(four.bonusPosition, four.matchCells);
        }

        [Fact]
        public void MovesFinderFindsASwapThatMakesThreeOrNone()
        {
            GridColorsState board = Board("ABAA", "CDCD");
            // Swapping the first two cells of ABAA gives BAAA, a three in the top row, and the
            // expected answer is that leftmost swap.
            Swap swap = movesFinder.FindMove(board);

            Assert.Equal(At(0, 0), swap.from);
            Assert.Equal(At(1, 0), swap.to);
            board.SwapCells(swap.from, swap.to);
            Assert.Single(matchFinder.FindMatches(board));

            // ABAB over CDCD has at most two cells of any colour, so no swap can make three:
            // FindMove returns null and the colour check fails, though the board has room for a
            // three.
            Assert.Null(movesFinder.FindMove(Board("ABAB", "CDCD")));
            Assert.False(movesFinder.HasEnoughColorsForMatch(Board("ABAB", "CDCD")));
            Assert.True(movesFinder.HasEnoughSpaceForMatch(Board("ABAB", "CDCD")));
        }
    }
}
