/*
 * Checks the story: the condition for the dialogue scene, tested directly on the GameplayScene
 * state asset, then the first-start story, a level's dialogues and the scene between levels, all
 * through Host scripts. Host.Text reads a label's text from a dump, and Host.Board and
 * Host.BoardState read the board.
 */
using System.Linq;
using StateMachine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The story through the host: the first-start story, the dialogues before and after a level,
    /// and the scene between levels where the level's piece is dragged into place.
    /// </summary>
    public class StoryTests
    {
        private const string Splash = "wait 3";

        private static bool Shows(string show, string pathStart) => Host.LastShow(show).Any(l => l.StartsWith(pathStart));

        [Fact]
        public void OnlyALevelWithAStartDialogueAndNotYetPlayedGetsTheDialogueScene()
        {
            // The profile made here becomes the global player whose levelIndex and game type the
            // condition reads.
            InProcess.Use();
            UserDataConfig.Instance.CreateNewUserData("Reader");
            UserData player = GlobalPlayerDataProvider.getInstance().globalUserData;
            player.gameType = UserData.GameType.Adventure;
            var state = (SceneState)UnityEngine.Assets.Load("Assets/SceneStateMachine/GameplayScene.asset", typeof(SceneState));
            Transition transition = state.Transitions.Single();
            var args = (IStateArgsProvider)typeof(Transition).GetField("stateArgsContainer", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(transition);
            // Shown sets the level and the dialogue mode, then evaluates the state's only
            // transition for a SceneLoadedEvent, with the args container read by reflection.
            bool Shown(int level, DialogueMode mode, SceneName loaded)
            {
                player.levelIndex = level;
                GlobalPlayerDataProvider.getInstance().DialogueMode = mode;
                return transition.condition.IsSatisfied(new HistoryStateSwither(null, state), new SceneLoadedEvent(loaded), state, args);
            }

            // Only level 1, in PreLevel mode, on a GameplayScene load gives true; changing any one
            // of the three makes the condition false.
            Assert.True(Shown(1, DialogueMode.PreLevel, SceneName.GameplayScene));
            Assert.False(Shown(2, DialogueMode.PreLevel, SceneName.GameplayScene));
            Assert.False(Shown(1, DialogueMode.Gameplay, SceneName.GameplayScene));
            Assert.False(Shown(1, DialogueMode.PreLevel, SceneName.MainMenu));
        }

        [Fact]
        public void TheFirstAdventureStartTellsTheStoryOnceAndEndsInTheBook()
        {
            using (var host = new Host())
            {
                string first = host.Run(Splash, "type FirstNameScreen/NameInput Anna", "click FirstNameScreen/OkButton", "wait 1",
                    "click Adventure", "wait 2", "show", "click StartButton", "wait 0.5", "show", "click NextButton", "show",
                    "click NextButton", "wait 2", "show", "click SkipButton", "wait 2", "show", "quit");

                string[] shows = Host.Shows(first);
                Assert.True(Shows(shows[0], "FirstStoryScreen/StoryCanvas/StartButton"));
                Assert.Equal("The old picture book has lost its pages.", Host.Text(shows[1], "SpeechText"));
                // The prompt stays hidden while the first speech is still on screen.
                Assert.Contains("FirstStoryScreen/Dialogue/DialogueCanvas/Speech/Prompt hidden", Host.LastShow(shows[1]));
                // The first click shows the whole text, the second goes to the next speech.
                Assert.Equal("The old picture book has lost its pages.", Host.Text(shows[2], "SpeechText"));
                Assert.Equal("Then we will find them, one level at a time.", Host.Text(shows[3], "SpeechText"));
                Assert.Equal("Chapter 1, level 1", Host.Text(first, "RightPage/Description"));
                Assert.False(Shows(first, "FirstStoryScreen"));
                // The book under the story keeps its first-visit hint, shown once when the story ends.
                Assert.Single(Host.LastShow(first), l => l.StartsWith("TutorialHint(Clone)/Frame/Text text=\"The endless mode"));

                // F12 saves a picture of the menu's and of the book's main camera.
                string second = host.Run(Splash, "key F12", "click Adventure", "wait 2", "key F12", "show", "quit");
                // On the second start neither the story nor its hint comes back, and the book
                // still opens at level 1.
                Assert.False(Shows(second, "FirstStoryScreen"));
                Assert.Equal("Chapter 1, level 1", Host.Text(second, "RightPage/Description"));
                Assert.False(Shows(second, "TutorialHint"));
                foreach (string scene in new[] { "MainMenu", "LevelSelection" })
                {
                    Assert.Single(System.IO.Directory.GetFiles(host.DataFolder, "output_" + scene + ".png", System.IO.SearchOption.AllDirectories));
                }
            }
        }

        [Fact]
        public void ALevelsDialoguesComeBeforeItsBoardAndAfterItsWinAndTheBetweenLevelsSceneLeadsOn()
        {
            // Seed = 1 makes the boards repeat from run to run, and the script's fixed swipe and
            // drag coordinates rely on that.
            using (var host = new Host() { Seed = 1 })
            {
                string output = host.Run(Splash, "type FirstNameScreen/NameInput Anna", "click FirstNameScreen/OkButton", "wait 1",
                    "click Adventure", "wait 2", "click StartButton", "click SkipButton", "wait 2", "click PlayButton", "wait 3", "show",
                    "swipe 2 3 down", "click SkipButton", "wait 2", "show", "swipe 2 3 down", "wait 10", "click ContinueButton", "wait 2", "show",
                    "drag DraggableObject 0 3", "wait 1", "show", "wait 3", "show", "drag DraggableObject 2 0", "wait 2", "show",
                    "click SkipButton", "wait 3", "show", "quit");

                string[] shows = Host.Shows(output);
                Assert.Equal("Swap two neighbouring pieces to make a row of three.", Host.Text(shows[0], "SpeechText"));
                // The swipe made while the start dialogue still covers the board must get this
                // notice instead of moving pieces.
                Assert.Contains("! No board is loaded", output);
                Assert.Equal("WaitForSwap", Host.BoardState(shows[1]));
                Assert.False(Shows(shows[1], "DemoDialogue"));
                // The win's continue opens level 1's scene; a drag off its area changes nothing.
                Assert.True(Shows(shows[2], "Level_1/Frame/DraggableObject"));
                // The drag hint is absent on arrival and after the drag off the area, and appears
                // only after the further wait.
                Assert.False(Shows(shows[2], "Level_1/DragHint"));
                Assert.False(Shows(shows[3], "DemoDialogue"));
                Assert.True(Shows(shows[4], "Level_1/DragHint(Clone)/Frame/Text"));
                Assert.Equal("The first page is back in the book.", Host.Text(shows[5], "SpeechText"));
                // Level 2 has no start dialogue: its board follows at once.
                Assert.False(Shows(shows[6], "DemoDialogue"));
                Assert.False(Shows(shows[6], "Level_1"));
                // Seven rows show that level 2's board came straight after the between-levels
                // scene.
                Assert.Equal(7, Host.Board(shows[6]).Length);
            }
        }
    }
}
