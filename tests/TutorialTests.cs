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
