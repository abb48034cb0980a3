using System.Linq;
using Xunit;

namespace Program.Tests
{
    /// <summary>The tutorial's hints on the levels that have them, played from the book.</summary>
    public class TutorialTests
    {
        private static bool Shows(string show, string pathEnd) => Host.LastShow(show).Any(l => l.Contains(pathEnd));

        [Fact]
        public void LevelOnesHintTakesOnlyItsSwapAndItsStepsFollowOnTheirOkButton()
        {
            // Level 1 opens with its start dialogue, skipped here; (2,1) up would match too, but lies outside the hint.
            string output = Host.AsProfile(player => player.levelIndex = 1, "click Adventure", "wait 2", "click PlayButton", "wait 3",
                "click SkipButton", "wait 1", "show", "swipe 2 1 up", "wait 1", "show", "swipe 2 3 down", "wait 0.5", "show",
                "wait 0.5", "click OkButton", "wait 0.5", "show", "click OkButton", "wait 0.5");

            string[] shows = Host.Shows(output);
            Assert.Equal("Swap these two pieces to make a row of three.", Host.Text(shows[0], "TutorialHint(Clone)/Frame/Text"));
            Assert.False(Shows(shows[0], "TutorialHint(Clone)/Frame/OkButton"));
            Assert.Equal("10", Host.Text(shows[1], "MovesCount"));
            Assert.Equal("3", Host.Board(shows[1])[1][2]);
            Assert.Equal("9", Host.Text(shows[2], "MovesCount"));
            Assert.Equal("Every piece of the goal's colour that you match fills the goal.", Host.Text(shows[2], "TutorialHint(Clone)/Frame/Text"));
            Assert.Equal("Each swap takes a move: reach the goal before the moves run out.", Host.Text(shows[3], "TutorialHint(Clone)/Frame/Text"));
            Assert.False(Shows(output, "TutorialHint"));
        }

        [Fact]
        public void ALaterTutorialLevelShowsItsSwapOnTheBoardAndTakesNoOther()
        {
            // Level 12: (2,1) up would match, but the hint asks for (4,4) right, which MenuTests plays to the win.
            string output = Host.PlayLevel(12, new[] { "swipe 2 1 up", "wait 1", "show" }
                .Concat(Enumerable.Repeat(new[] { "wait 0.2", "show" }, 20).SelectMany(c => c)).ToArray());

            string[] shows = Host.Shows(output);
            Assert.Equal("Swap these two pieces.", Host.Text(shows[0], "TutorialHint(Clone)/Frame/Text"));
            Assert.Equal("10", Host.Text(shows[1], "MovesCount"));
            Assert.Equal("3", Host.Board(shows[1])[1][2]);
            string[][] demo = Host.Board(shows.First(show => Host.BoardState(show) == "FakeSwap"));
            Assert.Equal(new[] { "5*", "2*" }, new[] { demo[4][4], demo[4][5] });
        }

        [Fact]
        public void LevelTwosTutorialSetsOffItsBonusTwelveThenMakesALineBonusAndSetsOffTheAreaBonusToItsLastStep()
        {
            // Level 2: the 12 placed at (3,4) falls to (3,5) with the first match; four of colour 2 in column 8; the area bonus at (7,4).
            string output = Host.PlayLevel(2, "swipe 4 4 down", "wait 2.5", "show", "swipe 3 5 right", "wait 2.5", "show",
                "swipe 7 3 right", "wait 2.5", "show", "swipe 7 3 down", "wait 2.5");

            string[] shows = Host.Shows(output);
            Assert.Equal("Swap these two pieces.", Host.Text(shows[0], "TutorialHint(Clone)/Frame/Text"));
            Assert.Equal("12", Host.Board(shows[0])[4][3]);
            Assert.Equal("Swap the bonus to set it off.", Host.Text(shows[1], "TutorialHint(Clone)/Frame/Text"));
            Assert.Equal("12", Host.Board(shows[1])[5][3]);
            Assert.Equal("Swap these two pieces to make four in a line: they make a line bonus.", Host.Text(shows[2], "TutorialHint(Clone)/Frame/Text"));
            Assert.DoesNotContain("12", Host.Board(shows[2]).SelectMany(row => row));
            Assert.Equal("Swap the bonus to set it off.", Host.Text(shows[3], "TutorialHint(Clone)/Frame/Text"));
            Assert.Equal("11", Host.Board(shows[3])[4][7]);
            Assert.False(Shows(output, "TutorialHint"));
            // The 12 scores as a bonus and counts with the 11 for the area bonuses' achievement.
            Assert.DoesNotContain("not includes", output);
            Assert.True(Host.Saved().userAchievementsData.userAchievementDatas.Single(data => data.id == 13).currentCount >= 2);
        }

        [Fact]
        public void APuzzleTutorialsLineBonusSetsOffTheBonusTwelveInItsRowAndItsLastStepWaitsForOk()
        {
            // Level 1017: the first swap makes four of colour 6 in row 0 and a line bonus at (2,0); swapped down, it clears row 1 and the 12 at (0,1).
            string output = Host.AsProfile(player =>
            {
                player.gameModesData.AddMode(UserData.GameType.Puzzle);
                player.puzzleLevelIndex = 1017;
                player.unlockedPuzzleLevelIndex = new[] { 1001, 1017 };
            }, "click Puzzle", "wait 2", "click Level1017", "wait 3", "swipe 2 0 down", "wait 2.5", "swipe 6 0 down", "wait 2.5", "show",
                "swipe 2 0 down", "wait 2.5", "show", "click OkButton", "wait 1");

            string[] shows = Host.Shows(output);
            Assert.Equal("Swap the bonus to set it off.", Host.Text(shows[0], "TutorialHint(Clone)/Frame/Text"));
            Assert.Equal(new[] { "13", "12" }, new[] { Host.Board(shows[0])[0][2], Host.Board(shows[0])[1][0] });
            Assert.Equal("A bonus caught in a blast goes off too.", Host.Text(shows[1], "TutorialHint(Clone)/Frame/Text"));
            Assert.DoesNotContain("12", Host.Board(shows[1]).SelectMany(row => row));
            Assert.False(Shows(output, "TutorialHint"));
        }

        [Fact]
        public void ASpiritTutorialChargesTheSpiritAndItsStepEndsWithTheSpiritsTap()
        {
            // Level 5: the bonus at (4,6) is the swap that the hint asks for; the spirit starts with two of its three charges.
            // The spirit takes a tap while the board waits for a swap, not while the idle board plays its hint: the tap is tried a few times.
            string output = Host.PlayLevel(5, new[] { "swipe 4 5 down", "wait 6", "show" }
                .Concat(Enumerable.Repeat(new[] { "click AirSpirit", "wait 0.4" }, 5).SelectMany(c => c)).ToArray());

            string[] shows = Host.Shows(output);
            Assert.Contains("SpiritBonusIndicator charge=2", string.Join("\n", Host.LastShow(shows[0])));
            Assert.Equal("Swap the bonus to set it off.", Host.Text(shows[0], "TutorialHint(Clone)/Frame/Text"));
            Assert.Equal("The spirit is charged: tap it to set it off.", Host.Text(shows[1], "TutorialHint(Clone)/Frame/Text"));
            Assert.False(Shows(output, "TutorialHint"));
            Assert.DoesNotContain("PrechargeSpirit", output);
        }
    }
}
