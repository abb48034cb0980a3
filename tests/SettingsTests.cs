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
        private static bool Shows(string show, string line) => Host.LastShow(show).Contains(line);

        [Fact]
        public void TheSettingsScreenAppliesEachSettingAtOnceAndTheNextStartKeepsThem()
        {
            string output = Host.AsProfile(player => { }, "click SettingsButton", "wait 1", "show", "type MusicSlider 0.3", "type SoundSlider 0.5",
                "click FullscreenToggle", "click SystemCursorToggle", "click LiteModeToggle", "wait 0.5", "show", "key Escape", "wait 1");

            string[] shows = Host.Shows(output);
            Assert.True(Shows(shows[0], "GameSettingsScreen/Canvas/FullscreenToggle on=true"));
            Assert.True(Shows(shows[1], "audio MusicPlayerController clip=menu01 volume=0.3 playing"));
            Assert.Contains("Windowed 1795 1010", shows[1]);
            Assert.DoesNotContain(Host.LastShow(output), line => line.StartsWith("GameSettingsScreen"));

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
            string output = Host.AsProfile(player => { player.levelIndex = 1; }, "show", "click SettingsButton", "wait 0.2", "show",
                "type MusicSlider 0", "key Escape", "wait 1", "click Adventure", "wait 2", "click PlayButton", "wait 3");

            string[] shows = Host.Shows(output);
            Assert.True(Shows(shows[0], "audio MusicPlayerController clip=menu01 volume=1 playing"));
            Assert.True(Shows(shows[1], "audio SoundsPlayerController clip=button_click volume=1 playing"));
            // Level 1 has a playlist of its own; the others play the default one.
            Assert.True(Shows(output, "audio MusicPlayerController clip=gameplay02 volume=0 playing"));
            var playlists = (LevelPlaylistConfig)UnityEngine.Assets.Load("Assets/Configs/LevelPlaylistConfig.asset", typeof(LevelPlaylistConfig));
            Assert.Equal("gameplay01", playlists.GetEntryForLevel(8).tracks.Single().name);
        }

        [Fact]
        public void TheConfigsCopyrightReplacesTheTablesTextAndAConfigWithoutOneLeavesIt()
        {
            string output = Host.AsProfile(player => { });
            Assert.True(Shows(output, "MainMenu/Canvas/Copyright text=\"Copyright 2026 the Program team\""));
            Assert.Contains("\nen\n", output.Replace("\r", ""));

            File.WriteAllText(Path.Combine(Application.streamingAssetsPath, "config.json"), "{\"language\": \"en\"}");
            var reader = new GameObject("Config").AddComponent<CopyrightReader>();
            var label = new GameObject("Copyright").AddComponent<TextMeshProUGUI>();
            var replacer = label.gameObject.AddComponent<CopyrightReplacer>();
            replacer.label = label;
            replacer.OnLocalizationChanged("All rights reserved by the authors.");
            Assert.Equal("All rights reserved by the authors.", label.text);
            Object.Destroy(reader.gameObject);
        }
    }
}
