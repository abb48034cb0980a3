/*
 * Scripts whole menu journeys through the host: each test edits a fresh profile in a callback,
 * runs commands such as click, wait, swipe, key and show, then reads the captured show snapshots
 * by index together with the saved profile. Two tests work in process instead, one writing and
 * reading back a saved level and one checking the help configs against the level files. The
 * helpers find lines in the last snapshot by the end of an object's path, so a test can name an
 * object without its full scene path.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The way from the main menu into a level and back, through the host: the book, the islands,
    /// the endless mode, the pause menu, the end screens, resuming a saved level and the authors.
    /// The profile has seen the first-start story, which is its own issue.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// Passes the profile callback and the commands to the host and returns its whole text
        /// output, which the asserts then split into snapshots.
        /// </summary>
        private static string Run(Action<UserData> setup, params string[] commands) => Host.AsProfile(setup, commands);

        /// <summary>
        /// Sets both the current and the highest unlocked level, so the book's PlayButton starts
        /// that level and nothing after it is open.
        /// </summary>
        private static void Unlocked(UserData player, int level)
        {
            player.levelIndex = level;
            player.lastUnlockedLevelIndex = level;
        }

        /// <summary>
        /// A line matches when the path ends it or is followed by a space and attributes, so
        /// "Levels/Level1" matches "Levels/Level1 locked=true" but not "Levels/Level12".
        /// </summary>
        private static bool Shows(string show, string pathEnd) => Host.LastShow(show).Any(l => l.EndsWith(pathEnd) || l.Contains(pathEnd + " "));

        /// <summary>
        /// Single throws when no line or more than one line matches, so each path given here must
        /// pick out exactly one object.
        /// </summary>
        private static string Line(string show, string pathEnd) => Host.LastShow(show).Single(l => l.EndsWith(pathEnd) || l.Contains(pathEnd + " "));

        /// <summary>Level 1 opens with its start dialogue, skipped here.</summary>
        private static readonly string[] WinLevelOne = { "click PlayButton", "wait 3", "click SkipButton", "wait 2", "swipe 2 3 down", "wait 10" };

        [Fact]
        public void TheBookPlaysLevelOneAndItsWinUnlocksLevelTwo()
        {
            string output = Run(player => { }, new[] { "click Adventure", "wait 2", "show", "click Level2", "click RightButton", "click Chapter2", "wait 2", "show" }
                .Concat(WinLevelOne).Concat(new[] { "show", "click ContinueButton", "wait 2" }).ToArray());

            // shows[0] is the book on arrival; shows[1] is the book after clicks on the locked
            // Level2, on RightButton and on the locked Chapter2; shows[2] is the win popup after
            // level 1.
            string[] shows = Host.Shows(output);
            Assert.Equal("Chapter 1, level 1", Host.Text(shows[0], "RightPage/Description"));
            Assert.Contains(" locked=true", Line(shows[0], "Levels/Level2"));
            // The book's first visit shows its hint once.
            Assert.Equal("The endless mode plays on without moves to run out of.", Host.Text(shows[0], "TutorialHint(Clone)/Frame/Text"));
            Assert.True(Host.Saved().didShowInfiniteHint);
            Assert.Contains(" locked=true", Line(shows[0], "Chapters/Chapter2"));
            // None of those three clicks moved the book off level 1, the only unlocked level.
            Assert.Equal("Chapter 1, level 1", Host.Text(shows[1], "RightPage/Description"));
            Assert.Contains(" selected=true", Line(shows[1], "Levels/Level1"));
            Assert.True(Shows(shows[2], "WinScene/Statistics/ContinueButton"));
            // The win's popup shows the level's score and the best of all profiles on it, a made-up one here.
            Assert.Equal(Host.Text(shows[2], "ScoreCount"), Host.Text(shows[2], "WinScene/Statistics/Score"));
            Assert.Equal("Mira", Host.Text(shows[2], "WinScene/Statistics/BestPlayerName"));
            Assert.Equal("1500", Host.Text(shows[2], "WinScene/Statistics/BestPlayerScore"));
            UserData saved = Host.Saved();
            // Winning level 1 raised both the highest unlocked and the current level to 2 by the
            // time the profile was saved.
            Assert.Equal(2, saved.lastUnlockedLevelIndex);
            Assert.Equal(2, saved.levelIndex);
        }

        [Fact]
        public void TheLastLevelOfAChapterEndsWithTheChaptersAchievementAndTheWinScreen()
        {
            // Chapter 2 opens at level 13, so level 12 is the first chapter's last level; a single
            // swipe wins it, and the achievement with id 5 must then have a count of 1.
            string output = Run(player => Unlocked(player, 12), "click Adventure", "wait 2", "click PlayButton", "wait 1", "swipe 4 4 right", "wait 8");

            Assert.Contains("WinScene/Statistics/ContinueButton", Host.LastShow(output));
            Assert.Equal(1, Host.Saved().userAchievementsData.userAchievementDatas.Single(data => data.id == 5).currentCount);
        }

        [Fact]
        public void TheBooksButtonsStepThroughLevelsAndChapters()
        {
            // Current level 1 with levels up to 14 unlocked, so RightButton can cross into chapter
            // 2 but must stop at 14.
            string output = Run(player => { player.levelIndex = 1; player.lastUnlockedLevelIndex = 14; },
                "click Adventure", "wait 2", "click Level5", "wait 1.5", "show", "click RightButton", "wait 1.5", "show",
                "click Level12", "wait 1.5", "click RightButton", "wait 1.5", "show", "click LeftButton", "wait 1.5", "show",
                "click RightButton", "wait 1.5", "click RightButton", "wait 1.5", "click RightButton", "wait 1.5", "show",
                "click Chapter1", "wait 1.5", "show", "click Chapter3", "wait 1.5", "show");

            string[] shows = Host.Shows(output);
            Assert.Equal("Chapter 1, level 5", Host.Text(shows[0], "RightPage/Description"));
            // RightButton steps one level, from 5 to 6.
            Assert.Equal("Chapter 1, level 6", Host.Text(shows[1], "RightPage/Description"));
            // Past a chapter's last level the next chapter opens at its first level.
            Assert.Equal("Chapter 2, level 13", Host.Text(shows[2], "RightPage/Description"));
            Assert.Contains(" selected=true", Line(shows[2], "Chapters/Chapter2"));
            // LeftButton steps back over the chapter boundary, from 13 to 12.
            Assert.Equal("Chapter 1, level 12", Host.Text(shows[3], "RightPage/Description"));
            // Never past the last unlocked level.
            Assert.Equal("Chapter 2, level 14", Host.Text(shows[4], "RightPage/Description"));
            // Choosing chapter 1 while on level 14 opens it at level 12, as the asserts expect.
            Assert.Equal("Chapter 1, level 12", Host.Text(shows[5], "RightPage/Description"));
            // A locked chapter can't be chosen.
            Assert.Equal("Chapter 1, level 12", Host.Text(shows[6], "RightPage/Description"));
            Assert.Contains(" locked=true", Line(shows[6], "Chapters/Chapter3"));
        }

        [Fact]
        public void TheIslandsPlayAPuzzleLevelAndShowItsStarsAfterAWin()
        {
            // The profile gets the puzzle mode added before the menu starts; Level1001 opens its
            // tutorial, and OkButton dismisses it before the swipe.
            string output = Run(player => player.gameModesData.AddMode(UserData.GameType.Puzzle),
                "click Puzzle", "wait 2", "show", "click Level1001", "wait 3", "show", "click OkButton", "swipe 2 3 down", "wait 10", "show", "click ContinueButton", "wait 2");

            string[] shows = Host.Shows(output);
            // The goal's picture is the puzzle level's own; the level's tutorial waits for its OK button.
            Assert.Equal("Each piece of the picture is a puzzle level.", Host.Text(shows[1], "TutorialHint(Clone)/Frame/Text"));
            Assert.EndsWith("sprite=Level_1001", Line(shows[1], "GoalFrame/Goal"));
            // Before any win, level 1002 is not interactable and all three of level 1001's stars
            // are hidden.
            Assert.Contains("interactable=false", Line(shows[0], "Island1/Level1002"));
            Assert.Equal(3, Host.LastShow(shows[0]).Count(l => l.Contains("Island1/Level1001/Stars/Star") && l.Contains("hidden")));
            int score = int.Parse(Host.Text(shows[2], "ScoreCount"));
            // Stars earned are the score goals reached: a score of 500 passes 100 and 400, so two
            // stars must show.
            int stars = new[] { 100, 400, 1500 }.Count(goal => goal <= score);
            Assert.Equal(stars, Host.LastShow(output).Count(l => l.Contains("Island1/Level1001/Stars/Star") && !l.Contains("hidden")));
            // After ContinueButton the islands show level 1002 opened and the island's first
            // bottom-bar star lit.
            Assert.DoesNotContain("interactable=false", Line(output, "Island1/Level1002"));
            Assert.DoesNotContain("hidden", Line(output, "BottomBar/Island1/Stars/Star1"));
            // The saved puzzle index moves on to the next level, 1002.
            Assert.Equal(1002, Host.Saved().puzzleLevelIndex);
        }

        [Fact]
        public void TheEndlessButtonStartsLevelTenThousand()
        {
            string output = Run(player => player.gameModesData.AddMode(UserData.GameType.InfinityMode), "click Infinity", "wait 3");

            // The endless level starts with its goal at 0 of 30 on a board of seven rows.
            Assert.Equal("0/30", Host.Text(output, "GoalBar/Count"));
            Assert.Equal(7, Host.Board(output).Length);
        }

        [Fact]
        public void ThePauseMenuAsksBeforeRestartingOrLeavingAndCancelReturns()
        {
            // Level 8: a plain board with no tutorial.
            string output = Run(player => Unlocked(player, 8), "click Adventure", "wait 2", "click PlayButton", "wait 3", "swipe 2 3 down", "wait 2",
                "focus off", "wait 1", "focus on", "click RestartButton", "show", "click CancelButton", "show", "key Escape", "wait 1", "show",
                "key Escape", "wait 1", "click RestartButton", "click OkButton", "wait 4", "show",
                "key Escape", "wait 1", "click MainMenuButton", "show", "click OkButton", "wait 2");

            // After the focus is lost and regained the pause menu is open: shows[0] is the restart
            // question with the menu hidden, shows[1] the menu back after Cancel, shows[2] the
            // level after Escape, shows[3] the restarted level and shows[4] the leave question.
            string[] shows = Host.Shows(output);
            Assert.Equal("Restart the level?", Host.Text(shows[0], "ConfirmationPopup(Clone)/Text"));
            Assert.False(Shows(shows[0], "PopupGameplayMenu/Canvas"));
            Assert.True(Shows(shows[1], "PopupGameplayMenu/Canvas/LevelSelectionButton"));
            Assert.False(Shows(shows[2], "PopupGameplayMenu"));
            // The one swipe spent a move, 20 down to 19; the confirmed restart puts it back at 20
            // and the board waits for a swap again.
            Assert.Equal("19", Host.Text(shows[2], "MovesCount"));
            Assert.False(Shows(shows[3], "PopupGameplayMenu"));
            Assert.Equal("20", Host.Text(shows[3], "MovesCount"));
            Assert.Equal("WaitForSwap", Host.BoardState(shows[3]));
            Assert.Equal("Leave the level?", Host.Text(shows[4], "ConfirmationPopup(Clone)/Text"));
            // Confirming the leave question ends at the main menu, with no gameplay scene left.
            Assert.True(Shows(output, "MainMenu/Canvas/ProfileButton"));
            Assert.False(Shows(output, "GameplayScene"));
        }

        [Fact]
        public void LosingOffersRestartAndReturnToTheBook()
        {
            string[] lose = { "click PlayButton", "wait 3", "swipe 2 3 down", "wait 10" };
            string output = Run(player => Unlocked(player, 20), new[] { "click Adventure", "wait 2" }.Concat(lose)
                .Concat(new[] { "click RestartButton", "wait 4", "show", "swipe 2 3 down", "wait 10", "click ReturnButton", "wait 3" }).ToArray());

            // Level 20 starts with a single move, so each swipe that does not win ends in a loss;
            // after RestartButton the count is back at 1 and the lose screen is gone.
            string[] shows = Host.Shows(output);
            Assert.Equal("1", Host.Text(shows[0], "MovesCount"));
            Assert.False(Shows(shows[0], "LoseScene"));
            // ReturnButton from the lose screen goes back to the book, still on level 20.
            Assert.Equal("Chapter 2, level 20", Host.Text(output, "RightPage/Description"));
            Assert.False(Shows(output, "GameplayScene"));
        }

        [Fact]
        public void ALevelLeftThroughThePauseMenuResumesOrStartsAfresh()
        {
            // Leaving through the pause menu's level selection, confirmed with OK, keeps the level
            // as a saved game that the next PlayButton offers to resume.
            string[] leave = { "key Escape", "wait 1", "click LevelSelectionButton", "click OkButton", "wait 3" };
            string output = Run(player => Unlocked(player, 8), new[] { "click Adventure", "wait 2", "click PlayButton", "wait 3", "swipe 2 3 down", "wait 3", "show" }
                .Concat(leave).Concat(new[] { "click PlayButton", "show", "click OkButton", "wait 3", "show" })
                .Concat(leave).Concat(new[] { "click PlayButton", "click CancelButton", "wait 3" }).ToArray());

            // On the first return OK resumes the saved game exactly: moves, goal count, score and
            // every cell match the snapshot taken before leaving.
            string[] shows = Host.Shows(output);
            Assert.True(Shows(shows[1], "LoadSavedGameScreen/OkButton"));
            Assert.Equal("19", Host.Text(shows[2], "MovesCount"));
            // Spaces are removed before comparing, so "3 / 10" and "3/10" count as equal.
            Assert.Equal("3/10", Host.Text(shows[2], "GoalBar/Count").Replace(" ", ""));
            Assert.Equal(Host.Text(shows[0], "ScoreCount"), Host.Text(shows[2], "ScoreCount"));
            Assert.Equal(Host.Board(shows[0]).Select(row => string.Join(" ", row)), Host.Board(shows[2]).Select(row => string.Join(" ", row)));
            // Cancel on the second offer starts the level afresh, at 20 moves and an empty goal.
            Assert.Equal("20", Host.Text(output, "MovesCount"));
            Assert.Equal("0/10", Host.Text(output, "GoalBar/Count").Replace(" ", ""));
        }

        [Fact]
        public void ASavedLevelReadsBackForItsPlayerAndGameTypeOnly()
        {
            InProcess.Use();
            Application.streamingAssetsPath = System.IO.Path.Combine(InProcess.DataFolder, "StreamingAssets");
            System.IO.Directory.CreateDirectory(Application.streamingAssetsPath);
            // A new profile is made first; the global user data read on the next line is expected
            // to be that profile.
            UserDataConfig.Instance.CreateNewUserData("Saver");
            UserData player = GlobalPlayerDataProvider.getInstance().globalUserData;
            player.gameType = UserData.GameType.Adventure;
            var definition = JsonUtility.FromJson<LevelLoader.LevelDefinition>(System.IO.File.ReadAllText(System.IO.Path.Combine(UnityEngine.Assets.Root, "Levels", "Level_8.json")));
            // 25 cells cycling through colours 2 to 5: cell i gets 2 + i % 4, so cell 7 gets 5.
            int[] board = Enumerable.Range(0, 25).Select(i => 2 + i % 4).ToArray();
            definition.InstallLayerData(LevelLoader.LevelDefinition.PiecesLayerName, board);
            // levelGoalParameters is a string, and the read-back must keep "4" unchanged.
            var game = new GameData { remainingMoveCount = 7, currentScoreCount = 340, levelGoalParameters = "4" };

            // The setter stores the level under the player's current game type, Adventure here,
            // and the getter reads it back under that same type.
            SavedLevelDataProvider.Instance.SavedLevelData = new SavedLevelData(8, game, definition);
            SavedLevelData read = SavedLevelDataProvider.Instance.SavedLevelData;
            // SetData is called before piecesData and movesCount are read below.
            read.levelDefinition.SetData();

            Assert.Equal(8, read.levelId);
            Assert.Equal(new[] { 7, 340 }, new[] { read.gameData.remainingMoveCount, read.gameData.currentScoreCount });
            Assert.Equal("4", read.gameData.levelGoalParameters);
            // Cell 7 of the flat layer is 1 * 5 + 2, so the read-back grid holds it at [1, 2].
            Assert.Equal(board[7], read.levelDefinition.piecesData[1, 2]);
            // movesCount comes from the level file, not from the 7 remaining moves in the saved
            // game data.
            Assert.Equal(20, read.levelDefinition.movesCount);
            player.gameType = UserData.GameType.Puzzle;
            // Under the puzzle type the adventure save does not read back.
            Assert.Null(SavedLevelDataProvider.Instance.SavedLevelData);
            player.gameType = UserData.GameType.Adventure;
            // Assigning null clears the save for Adventure as well.
            SavedLevelDataProvider.Instance.SavedLevelData = null;
            Assert.Null(SavedLevelDataProvider.Instance.SavedLevelData);
        }

        [Fact]
        public void TheEndlessModeResumesFromTheMainMenu()
        {
            string output = Run(player => player.gameModesData.AddMode(UserData.GameType.InfinityMode),
                "click Infinity", "wait 3", "swipe 1 0 right", "wait 3", "show",
                "key Escape", "wait 1", "click MainMenuButton", "click OkButton", "wait 2", "click Infinity", "show", "click OkButton", "wait 3");

            string[] shows = Host.Shows(output);
            // Infinity on the main menu offers the saved endless game, and OK brings back the goal
            // count and score from before leaving rather than a fresh 0/30.
            Assert.True(Shows(shows[1], "LoadSavedGameScreen/OkButton"));
            Assert.NotEqual("0/30", Host.Text(shows[0], "GoalBar/Count"));
            Assert.Equal(Host.Text(shows[0], "GoalBar/Count"), Host.Text(output, "GoalBar/Count"));
            Assert.Equal(Host.Text(shows[0], "ScoreCount"), Host.Text(output, "ScoreCount"));
        }

        [Fact]
        public void TheHelpScreenShowsTheLevelsGoalAndObstaclesSwitchesTabsAndClosesBackToTheLevel()
        {
            // Level 21: ice, which its goal asks for; no spirits.
            string output = Run(player => Unlocked(player, 21), "click Adventure", "wait 2", "click PlayButton", "wait 1", "click HelpButton", "wait 1", "show",
                "click NextButton", "show", "click Tab3", "show", "key Escape", "wait 1");

            // Help opens on panel 1 with the ice goal's text; NextButton shows panel 2, Tab3 shows
            // panel 3, and Escape closes the screen, leaving the board waiting for a swap.
            string[] shows = Host.Shows(output);
            Assert.Equal("Matches next to the ice crack it; free the pieces it holds.", Host.Text(shows[0], "Panel1/Description"));
            Assert.False(Shows(shows[0], "Panel2"));
            // A tab that the level shows has its cover hidden; the spirits' tab keeps it.
            Assert.Contains("hidden", Line(shows[0], "Tab3/Hide"));
            Assert.DoesNotContain("hidden", Line(shows[0], "Tab4/Hide"));
            Assert.True(Shows(shows[1], "Panel2"));
            Assert.False(Shows(shows[1], "Panel1"));
            Assert.Equal("Obstacles hold pieces and cells until matches next to them break them.", Host.Text(shows[2], "Panel3/Description"));
            Assert.False(Shows(output, "HelpGameplayScreen"));
            Assert.Equal("WaitForSwap", Host.BoardState(output));
        }

        [Fact]
        public void EachLevelsHelpEntryIsTheOneThatItsGoalTypeAndBlockersGive()
        {
            InProcess.Use();
            var levels = (HelpGameplayLevelConfig)UnityEngine.Assets.Load("Assets/Configs/HelpGameplayLevelConfig.asset", typeof(HelpGameplayLevelConfig));
            var goals = (HelpGameplayLevelGoalConfig)UnityEngine.Assets.Load("Assets/Configs/HelpGameplayLevelGoalConfig.asset", typeof(HelpGameplayLevelGoalConfig));
            // For every level in the help config, the entry derived from the level file's goal and
            // blockers must be the very object that the level's stored levelGoalId names.
            foreach (HelpGameplayLevelData level in levels.datas)
            {
                var definition = JsonUtility.FromJson<LevelLoader.LevelDefinition>(System.IO.File.ReadAllText(
                    System.IO.Path.Combine(UnityEngine.Assets.Root, "Levels", "Level_" + level.levelId + ".json")));
                // SetData is called before the definition is passed to the lookup, as in the
                // saved-level test where piecesData is read only after it.
                definition.SetData();
                HelpGameplayLevelGoalData entry = goals.GetLevelGoalData(level.levelId, definition);
                Assert.NotNull(entry);
                Assert.Same(entry, goals.GetLevelGoalData(level.levelGoalId));
            }
            // The blocker level's goal asks for a blocker, the endless goal has no case of its own.
            Assert.Equal(30, levels.GetLevelData(26).levelGoalId);
            Assert.Equal(0, levels.GetLevelData(10000).levelGoalId);
        }

        [Fact]
        public void TheMenusScreensCloseOnEscapeForAPlayerWhoHasPlayed()
        {
            // Each button gets two snapshots, open and then after Escape, so button i's are
            // shows[2 * i] and shows[2 * i + 1].
            string[] buttons = { "AuthorsButton", "SettingsButton", "StatisticsButton", "ContentButton", "ProfileButton" };
            // Escape after opening the book returns to the main menu, so every button here is
            // clicked from the menu.
            string output = Run(player => Unlocked(player, 2), new[] { "click Adventure", "wait 2", "key Escape", "wait 1" }
                .Concat(buttons.SelectMany(button => new[] { "click " + button, "wait 1", "show", "key Escape", "wait 1", "show" })).ToArray());

            string[] shows = Host.Shows(output);
            Assert.Equal("Made by", Host.Text(shows[0], "Authors/Header"));
            for (int i = 0; i < buttons.Length; i++)
            {
                // An open screen shows at least one line that is neither a menu line nor an audio
                // line.
                Assert.Contains(Host.LastShow(shows[2 * i]), l => !l.StartsWith("MainMenu") && !l.StartsWith("audio"));
                // Escape leads back to the menu, not into the level that the player last chose.
                Assert.All(Host.LastShow(shows[2 * i + 1]), l => Assert.True(l.StartsWith("MainMenu") || l.StartsWith("audio"), l));
            }
        }
    }
}
