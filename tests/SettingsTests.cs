using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>The settings screen, the music and the sounds, and the config's language and copyright, through the host.</summary>
    public class SettingsTests
    {
        /// <summary>
        /// The array's Contains matches a whole dump line, so the expected text must equal a full
        /// line, not just part of one.
        /// </summary>
        private static bool Shows(string show, string line) => Host.LastShow(show).Contains(line);

        [Fact]
        public void TheSettingsScreenAppliesEachSettingAtOnceAndTheNextStartKeepsThem()
        {
            // The lambda gets the player before the script runs, so a test can set fields such as
            // levelIndex; an empty one leaves the defaults.
            string output = Host.AsProfile(player => { }, "click SettingsButton", "wait 1", "show", "type MusicSlider 0.3", "type SoundSlider 0.5",
                "click FullscreenToggle", "click SystemCursorToggle", "click LiteModeToggle", "wait 0.5", "show", "key Escape", "wait 1");

            string[] shows = Host.Shows(output);
            Assert.True(Shows(shows[0], "GameSettingsScreen/Canvas/FullscreenToggle on=true"));
            Assert.True(Shows(shows[1], "audio MusicPlayerController clip=menu01 volume=0.3 playing"));
            // shows[1] is taken after the fullscreen toggle was clicked, so its window line
            // already reads Windowed.
            Assert.Contains("Windowed 1795 1010", shows[1]);
            Assert.DoesNotContain(Host.LastShow(output), line => line.StartsWith("GameSettingsScreen"));

            // A new Host on the same InProcess.DataFolder starts from what the first run saved,
            // which is how the test checks that the settings persist. The check that the output
            // starts with "Windowed" means the fullscreen choice is applied from the very first
            // output line.
            string next = new Host(InProcess.DataFolder).Run("wait 3", "click SettingsButton", "wait 1", "show", "quit");
            Assert.StartsWith("Windowed", next);
            Assert.True(Shows(next, "GameSettingsScreen/Canvas/MusicSlider value=0.3"));
            Assert.True(Shows(next, "GameSettingsScreen/Canvas/SoundSlider value=0.5"));
            Assert.True(Shows(next, "GameSettingsScreen/Canvas/FullscreenToggle on=false"));
            Assert.True(Shows(next, "GameSettingsScreen/Canvas/SystemCursorToggle on=true"));
            Assert.True(Shows(next, "GameSettingsScreen/Canvas/LiteModeToggle on=true"));
            Assert.DoesNotContain("Fail with", next);
        }

        [Fact]
        public void TheMenuAndEachLevelPlayTheirMusicAButtonItsSoundAndASilencedMusicIsSilent()
        {
            // The music slider is set to 0 before the level starts, so the level's track later
            // shows as playing at volume 0: muted, not stopped.
            string output = Host.AsProfile(player => { player.levelIndex = 1; }, "show", "click SettingsButton", "wait 0.2", "show",
                "type MusicSlider 0", "key Escape", "wait 1", "click Adventure", "wait 2", "click PlayButton", "wait 3");

            string[] shows = Host.Shows(output);
            Assert.True(Shows(shows[0], "audio MusicPlayerController clip=menu01 volume=1 playing"));
            Assert.True(Shows(shows[1], "audio SoundsPlayerController clip=button_click volume=1 playing"));
            // Level 1 has a playlist of its own; the others play the default one.
            Assert.True(Shows(output, "audio MusicPlayerController clip=gameplay02 volume=0 playing"));
            // Level 8 has no playlist of its own, so its entry is the default playlist with one
            // track.
            var playlists = (LevelPlaylistConfig)UnityEngine.Assets.Load("Assets/Configs/LevelPlaylistConfig.asset", typeof(LevelPlaylistConfig));
            Assert.Equal("gameplay01", playlists.GetEntryForLevel(8).tracks.Single().name);
        }

        [Fact]
        public void TheConfigsCopyrightReplacesTheTablesTextAndAConfigWithoutOneLeavesIt()
        {
            string output = Host.AsProfile(player => { });
            Assert.True(Shows(output, "MainMenu/Canvas/Copyright text=\"Copyright 2026 the Program team\""));
            // With carriage returns removed, the language code stands alone on a line of the
            // output.
            Assert.Contains("\nen\n", output.Replace("\r", ""));

            // The rest builds the objects by hand, outside the host, with streamingAssetsPath set
            // to the test's data folder so that the config.json written by Label lies under it.
            Application.streamingAssetsPath = Path.Combine(InProcess.DataFolder, "StreamingAssets");
            string Label(string config)
            {
                File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "config.json"), config);
                var reader = new GameObject("Config").AddComponent<CopyrightReader>();
                var label = new GameObject("Copyright").AddComponent<TextMeshProUGUI>();
                var replacer = label.gameObject.AddComponent<CopyrightReplacer>();
                replacer.label = label;
                replacer.OnLocalizationChanged("All rights reserved by the authors.");
                UnityEngine.Object.DestroyImmediate(reader.gameObject);
                return label.text;
            }
            Assert.Equal("Ours", Label("{\"language\": \"en\", \"copyright\": \"Ours\"}"));
            Assert.Equal("All rights reserved by the authors.", Label("{\"language\": \"en\"}"));
        }

        [Fact]
        public void AProfileFileDamagedOnDiskIsReportedOnceAtTheNextStartAndTheOthersGoOn()
        {
            // The same host runs several times against its own data folder, and using disposes it
            // at the end.
            using (var host = new Host())
            {
                host.Run("wait 3", "type FirstNameScreen/NameInput Anna", "click FirstNameScreen/OkButton", "wait 1", "click ProfileButton", "wait 1",
                    "click CreateButton", "type EnterNameScreen/NameInput Bob", "click SaveButton", "click CreateButton", "type EnterNameScreen/NameInput Cid",
                    "click SaveButton", "click FrameScreen/OkButton", "wait 1", "quit");
                // The first two profiles' files are overwritten with text that cannot be read
                // back; Cid's file stays intact.
                foreach (string name in new[] { "UserData0", "UserData1" })
                {
                    File.WriteAllText(Directory.GetFiles(host.DataFolder, name, SearchOption.AllDirectories).Single(), "damaged");
                }

                string output = host.Run("wait 3", "show", "click OkButton", "wait 0.5", "show", "click OkButton", "wait 0.5", "show", "quit");
                // Each show becomes its last dump joined by newlines, so Contains and Substring
                // work on a single string.
                string[] shows = Host.Shows(output).Select(show => string.Join("\n", Host.LastShow(show))).ToArray();
                Assert.Contains("A player's file could not be read and was left out:\n", shows[0]);
                // The two popups may come in either order, so the names are sorted before
                // comparing; the 10 characters take the file name plus the closing quote.
                Assert.Equal(new[] { "UserData0\"", "UserData1\"" }, shows.Take(2).Select(show => show.Substring(show.IndexOf("UserData", StringComparison.Ordinal), 10)).OrderBy(name => name));
                Assert.DoesNotContain("ConfirmationPopup", shows[2]);
                Assert.Contains("MainMenu/Canvas/ProfileButton/PlayerName text=\"Player: Cid\"", shows[2]);

                // A further start shows no popup, so each damaged file is reported only once.
                Assert.DoesNotContain("ConfirmationPopup", host.Run("wait 3", "show", "quit"));
            }
        }

        [Fact]
        public void AltEnterAScreenshotAndTheCheatsAndFrameRateThatTheirKeyShows()
        {
            // "tap 2 2" picks the board cell that the LeftControl+X cheat then destroys.
            string output = Host.PlayLevel(8, "key LeftAlt+Return", "wait 0.2", "key F12", "key LeftControl+D", "wait 0.5", "show", "tap 2 2",
                "key LeftControl+X", "show", "type CheatsInput 1009", "key LeftControl+G", "wait 4");

            string[] shows = Host.Shows(output);
            Assert.Contains("Windowed 1795 1010", shows[1]);
            Assert.NotEmpty(Directory.GetFiles(InProcess.DataFolder, "output_GameplayScene.png", SearchOption.AllDirectories));
            Assert.Contains("GameplayScene/DebugCanvas label=\"FPS :60\"", Host.LastShow(shows[1]));
            Assert.Contains("LeftControl+X :\nDestroy the piece under the mouse", shows[1]);
            Assert.Equal("Destroy", Host.BoardState(shows[2]));
            // The asterisk marks the tapped cell, row 2 and column 2 of the board dump.
            Assert.EndsWith("*", Host.Board(shows[2])[2][2]);
            // The level typed is a puzzle level, which the puzzle mode plays.
            Assert.Equal("Swap these two pieces.", Host.Text(output, "TutorialHint(Clone)/Frame/Text"));
            Assert.Equal(9, Host.Board(output).Length);
        }
    }
}
