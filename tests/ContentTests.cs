using System.IO;
using System.Linq;
using Xunit;

namespace Program.Tests
{
    /// <summary>The downloadable soundtrack and wallpapers, through the host; downloads land in the data folder, the host's home.</summary>
    public class ContentTests
    {
        [Fact]
        public void TracksPreviewAndDownloadOnceWallpapersShowFullScreenAndDownloadAndThePagesTurn()
        {
            string output = Host.AsProfile(player => player.gameSettingsData.musicVolume = 0.5f, "click ContentButton", "wait 1",
                "click MusicContentInfo/PlayButton", "wait 0.3", "show",
                "wait 1", "show", "click Music/NextButton", "wait 1.5", "show", "click MusicContentInfo/DownloadButton", "wait 0.2", "show",
                "click MusicContentInfo/DownloadButton", "click FullscreenButton", "wait 0.2", "show", "click CloseFullscreenButton",
                "click WallpaperContentInfo/DownloadButton", "wait 0.2");

            string[][] shows = Host.Shows(output).Select(Host.LastShow).ToArray();
            // The preview plays at the player's music volume and pauses the menu's music while it plays; the music
            // goes on after it, and the entry shows its play button again.
            Assert.Contains("audio Music clip=track01 volume=0.5 playing", shows[0]);
            Assert.Contains("audio MusicPlayerController clip=menu01 volume=0.5", shows[0]);
            Assert.Single(shows[0], line => line.Contains("MusicContentInfo(Clone)/PauseButton"));
            Assert.Contains("audio MusicPlayerController clip=menu01 volume=0.5 playing", shows[1]);
            Assert.DoesNotContain(shows[1], line => line.Contains("MusicContentInfo(Clone)/PauseButton"));
            Assert.Equal(new[] { true, false }, shows[2].Where(line => line.StartsWith("DownloadableContentScreen/Canvas/Music/Pagination/"))
                .Select(line => line.EndsWith(" hidden")));
            string track = Directory.GetFiles(InProcess.DataFolder, "*.mp3", SearchOption.AllDirectories).Single();
            Assert.Equal("Morning on the page.mp3", Path.GetFileName(track));
            Assert.Equal(File.ReadAllBytes(Path.Combine(UnityEngine.Assets.Root, "Music", "Track_1.bytes")),
                File.ReadAllBytes(track));
            Assert.Contains("DownloadInfoPopup(Clone)/DownloadInfoWindow/Path text=\"" + track + "\"", shows[3]);
            Assert.Contains("DownloadableContentScreen/FullscreenImage", shows[4]);
            Assert.Contains("DownloadableContentScreen/FullscreenImage/Image sprite=Wallpaper_1", shows[4]);
            Assert.Contains("DownloadableContentScreen/FullscreenImage canvas=off", Host.LastShow(output));
            // The track's second download writes nothing but shows its popup again, beside the wallpaper's.
            Assert.Equal(3, Host.LastShow(output).Count(line => line == "DownloadInfoPopup(Clone)"));
            byte[] wallpaper = File.ReadAllBytes(Directory.GetFiles(InProcess.DataFolder, "*.jpg", SearchOption.AllDirectories).Single());
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, wallpaper.Take(2));
        }
    }
}
