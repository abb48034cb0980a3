using System.Linq;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>The level goals through the host.</summary>
    public class GoalTests
    {
        private static string Play(int level, params string[] commands) => Host.PlayLevel(level, commands);

        [Theory]
        // Level 28 counts any destroyed piece, level 29 their score; both have one move.
        [InlineData(28, "GoalCounter/Count", "0/4")]
        [InlineData(29, "GoalBar/Count", "0/80")]
        public void TheLongMatchReachesTheGoalInTheOneMoveAndTheShortOneLoses(int level, string counter, string start)
        {
            string won = Play(level, "swipe 2 3 down", "wait 6");
            string lost = Play(level, "swipe 2 0 down", "wait 6");

            Assert.Equal(start, Host.Text(Host.Shows(won)[0], counter));
            Assert.Contains("WinScene", won);
            Assert.Contains("LoseScene", lost);
            Assert.DoesNotContain("WinScene", lost);
        }

        [Fact]
        public void TheBossLosesALifeToEachMoveOfItsColourAttacksAfterEachMoveAndKeepsItsLivesWhenResumed()
        {
            // Level 30: two lives, taken by a match of colour 2 (swipe 2 0 down), then of colour 3 (swipe 2 3 down).
            string won = Play(30, "swipe 2 0 down", "wait 3", "show", "swipe 2 3 down", "wait 6");
            string lost = Play(30, "swipe 2 0 down", "wait 3", "key Escape", "wait 1", "click LevelSelectionButton", "click OkButton", "wait 3",
                "click PlayButton", "click OkButton", "wait 3", "show", "swipe 2 3 down", "wait 6");

            string[] shows = Host.Shows(won);
            Assert.Equal("0/2", Host.Text(shows[0], "GoalBar/Count").Replace(" ", ""));
            Assert.Equal("1/2", Host.Text(shows[1], "GoalBar/Count").Replace(" ", ""));
            Assert.Contains(Host.LastShow(shows[1]), l => l.EndsWith("GoalBar/TypeIcon sprite=Piece_3"));
            // The boss's attack after the move dropped a drop item on the board.
            Assert.Single(Host.Board(shows[1]).SelectMany(row => row), "98");
            Assert.Contains("WinScene", won);
            Assert.Equal("1/2", Host.Text(Host.Shows(lost)[1], "GoalBar/Count").Replace(" ", ""));
            Assert.Contains("LoseScene", lost);
        }

        [Fact]
        public void TheAnimatedPuzzlesRingsStepRoundToTheirPlace()
        {
            // Level 31: a ring of colour 2 and one of colour 3, each one step from its place, and two moves.
            string won = Play(31, "swipe 2 0 down", "wait 1.2", "show", "swipe 2 3 down", "wait 6");
            string lost = Play(31, "swipe 2 3 down", "wait 1.2", "swipe 1 4 up", "wait 6");

            string[] shows = Host.Shows(won);
            Assert.Equal(new[] { "step=3", "step=3" }, Rings(shows[0]));
            Assert.Equal(new[] { "step=0", "step=3" }, Rings(shows[1]));
            Assert.Contains("WinScene", won);
            Assert.Equal(new[] { "step=3", "step=0" }, Rings(lost));
            Assert.Contains("LoseScene", lost);
        }

        private static string[] Rings(string output) => Host.LastShow(output).Where(l => l.Contains("/Ring")).Select(l => l.Substring(l.LastIndexOf(' ') + 1)).ToArray();

        [Fact]
        public void TheTetrisRowsRiseAfterEachMoveAFullLineWinsAndTheStackInTheSpawnZoneLoses()
        {
            // Level 33: four back cells at the bottom; the top three rows are the spawn zone.
            string won = Play(33, "swipe 2 2 up", "wait 5");
            string lost = Play(33, "swipe 2 0 down", "wait 5");
            string resumed = Play(33, "swipe 2 3 up", "wait 3", "show", "key Escape", "wait 1", "click LevelSelectionButton", "click OkButton", "wait 3",
                "click PlayButton", "click OkButton", "wait 3");

            Assert.Equal(new[] { ".  .  .  .  .", "8  8  8  8  ." }, BackRows(Host.Shows(won)[0]).Skip(3));
            Assert.Equal("1/1", Host.Text(won, "GoalCounter/Count"));
            Assert.Contains("WinScene", won);
            Assert.Equal("0/1", Host.Text(lost, "GoalCounter/Count"));
            Assert.Contains("LoseScene", lost);
            // A match below the spawn zone adds no cell; the move raises the row and brings a new one in, and a resumed level has just those.
            string[] raised = BackRows(Host.Shows(resumed)[1]);
            Assert.Equal(new[] { ".  .  .  .  .", "8  8  8  8  .", "8  8  8  8  ." }, raised.Skip(2));
            Assert.Equal(raised, BackRows(resumed));
            Assert.DoesNotContain("LoseScene", resumed);
        }

        private static string[] BackRows(string output) => Host.LastShow(output).Where(l => l.StartsWith("back ")).Select(l => l.Substring(5).Trim()).ToArray();

        [Fact]
        public void AMatchOfALinesColourOnItDestroysItAndAMoveThatClearsNoneRaisesTheLines()
        {
            // Level 34: one move; the bottom line is of colour 2 or 3, and the swap at (2,4) matches three of each on the bottom row.
            string won = Play(34, "swipe 2 4 right", "wait 4");
            string lost = Play(34, "swipe 2 0 right", "wait 4");

            string[] lines = { "2  2  2  2  2  2", "3  3  3  3  3  3" };
            Assert.Contains(BackRows(Host.Shows(won)[0])[4], lines);
            Assert.Equal("1/1", Host.Text(won, "GoalCounter/Count"));
            Assert.Contains("WinScene", won);
            // The line rose a row, and one of the other colour came in under it.
            string bottom = BackRows(Host.Shows(lost)[0])[4];
            Assert.Equal(bottom, BackRows(lost)[3]);
            Assert.Equal(lines.Single(line => line != bottom), BackRows(lost)[4]);
            Assert.Contains("LoseScene", lost);
        }

        [Fact]
        public void ADestroyedFlaskUncoversThePictureAroundItAndTheUncoveredPictureWins()
        {
            // Level 32: two moves; the flask of colour 5 (55) at (0,4) lies on the picture's one tile (back cell 9).
            string won = Play(32, "swipe 0 3 right", "wait 1.5", "swipe 4 3 down", "wait 4");
            string lost = Play(32, "swipe 1 3 right", "wait 1.2", "swipe 4 3 down", "wait 4");

            Assert.Equal("55", Host.Board(Host.Shows(won)[0])[4][0]);
            Assert.Equal("9", BackRows(Host.Shows(won)[0])[4].Split(' ')[0]);
            Assert.Contains("WinScene", won);
            Assert.DoesNotContain(BackRows(won), row => row.Contains("9"));
            Assert.Equal("9", BackRows(lost)[4].Split(' ')[0]);
            Assert.Contains("LoseScene", lost);
        }

        [Fact]
        public void AMatchSelectsAPictureSPartTheNextSwapsItWithTheSelectedOneAndThePictureInPlaceWins()
        {
            // Level 35: nine parts of a picture scrambled over a 9x9 board, and one move.
            string lost = Play(35, "swipe 2 0 down", "wait 4");
            // Level 35 resumed with three moves and only the first two parts changed round: the match
            // at (2,0) falls in the first part's block and selects it, the one at (2,4) in the second's.
            string won = Resumed(35, 3, "1:4-1:1-1:7-4:1-4:4-4:7-7:1-7:4-7:7,:", "show", "swipe 2 0 down", "wait 1.2", "swipe 2 4 down", "wait 4");

            Assert.Equal(9, BackRows(lost).Sum(row => row.Split(' ').Count(cell => cell == "0")));
            Assert.Contains("LoseScene", lost);
            Assert.Equal("3", Host.Text(Host.Shows(won)[0], "MovesCount"));
            Assert.Contains("WinScene", won);
        }

        [Theory]
        // Level 33 saved with no back cells left in its stack, level 34 with no line left.
        [InlineData(33, "0,0,")]
        [InlineData(34, "0,")]
        public void ALevelSavedWithNoBackCellsLeftResumesWithNone(int level, string goalParameters)
        {
            string output = Resumed(level, 1, goalParameters, "wait 1");

            Assert.DoesNotContain("FormatException", output);
            Assert.Equal("WaitForSwap", Host.BoardState(output));
            Assert.All(BackRows(output), row => Assert.DoesNotMatch("[0-9]", row));
        }

        /// <summary>The level resumed from a saved level with its moves and its goal's saved parameters.</summary>
        private static string Resumed(int level, int moves, string goalParameters, params string[] commands) => Host.AsProfile(player =>
        {
            player.levelIndex = level;
            player.lastUnlockedLevelIndex = level;
            player.gameType = UserData.GameType.Adventure;
            UserDataConfig.Instance.CurrentUserDataId = player.id;
            Application.streamingAssetsPath = System.IO.Path.Combine(InProcess.DataFolder, "StreamingAssets");
            System.IO.Directory.CreateDirectory(Application.streamingAssetsPath);
            var definition = JsonUtility.FromJson<LevelLoader.LevelDefinition>(System.IO.File.ReadAllText(System.IO.Path.Combine(UnityEngine.Assets.Root, "Levels", "Level_" + level + ".json")));
            SavedLevelDataProvider.Instance.SavedLevelData = new SavedLevelData(level,
                new GameData { remainingMoveCount = moves, levelGoalParameters = goalParameters }, definition);
        }, new[] { "click Adventure", "wait 2", "click PlayButton", "click OkButton", "wait 1" }.Concat(commands).ToArray());

        [Theory]
        // Levels 40 to 43: the two line bonuses of level 18 and one spirit that two destroyed bonuses charge.
        [InlineData(40, "AirSpirit", true)]
        [InlineData(41, "FireSpirit", true)]
        [InlineData(42, "StoneSpirit", true)]
        [InlineData(43, "WaterSpirit", false)]
        public void DestroyedBonusesChargeTheSpiritAndATapWhenFullSetsItOff(int level, string spirit, bool strikes)
        {
            string output = Play(level, "click " + spirit, "wait 0.5", "show", "swipe 1 1 right", "wait 3", "show", "click " + spirit, "wait 5");

            string[] shows = Host.Shows(output);
            // A tap before the spirit is full does nothing.
            Assert.Equal(Host.Board(shows[0]), Host.Board(shows[1]));
            Assert.Equal("0", Host.Text(shows[1], "ScoreCount"));
            Assert.EndsWith("charge=2", Host.LastShow(shows[2]).Single(l => l.EndsWith("SpiritBonusIndicator charge=2")));
            Assert.Contains(Host.LastShow(output), l => l.EndsWith("SpiritBonusIndicator charge=0"));
            if (strikes)
            {
                Assert.True(int.Parse(Host.Text(output, "ScoreCount")) > int.Parse(Host.Text(shows[2], "ScoreCount")));
            }
            else
            {
                // The water spirit turns pieces blue rather than striking them.
                Assert.NotEqual(Host.Board(shows[2]), Host.Board(output));
            }
        }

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
            // The level-up's budget buys a random mix of ice and line bonuses.
            Assert.True(Host.LastShow(output).Any(line => line.StartsWith("cover ") && line.Contains("20:"))
                || Host.Board(output).SelectMany(row => row).Contains("13"));
            Assert.Equal("WaitForSwap", Host.BoardState(output));
            Assert.DoesNotContain(Host.LastShow(output), line => line.StartsWith("GameplayScene/Board/Attachment"));
        }
    }
}
