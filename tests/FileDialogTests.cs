/*
 * Runs the samples scene in a host with a command script in which each choose line supplies the
 * path or paths the next dialog returns, then checks each sample's output text, the saved files'
 * contents and the final folder listing. Clicks with no choose before them stand for cancelled
 * dialogs.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>The file dialog's samples scene, which the start command opens by name.</summary>
    public class FileDialogTests
    {
        [Fact]
        public void EachSampleOpensOrSavesTheChosenFilesAndACancelledDialogDoesNothing()
        {
            using (var host = new Host { Scene = "FileDialogSamples" })
            {
                string files = Path.Combine(host.DataFolder, "files");
                Directory.CreateDirectory(files);
                string Named(string name) => Path.Combine(files, name);
                File.WriteAllText(Named("a.txt"), "alpha");
                File.WriteAllText(Named("b.txt"), "beta");
                // A 3 by 2 texture, so the image sample's line should read texture=3x2 once it
                // loads this file.
                File.WriteAllBytes(Named("image.png"), new Texture2D(3, 2).EncodeToPNG());

                // The second OpenFileText click and the last SaveFileImage click follow no choose,
                // so they act as cancelled dialogs: the text output must stay alpha and no extra
                // file may appear.
                string output = host.Run("wait 1", "choose " + Named("a.txt"), "click OpenFileText", "choose " + Named("a.txt") + ";" + Named("b.txt"),
                    "click OpenFileTextMultiple", "choose " + Named("image.png"), "click OpenFileImage", "click OpenFileText", "choose " + Named("saved.txt"),
                    "click SaveFileText", "choose " + Named("saved.png"), "click SaveFileImage", "click SaveFileImage", "wait 0.5", "show", "quit");

                Assert.Equal("alpha", Host.Text(output, "OpenFileText/Output"));
                // Two chosen files give their texts joined in order, alpha then beta.
                Assert.Equal("alphabeta", Host.Text(output, "OpenFileTextMultiple/Output"));
                Assert.Contains("FileDialogSamples/OpenFileImage/Output texture=3x2", Host.LastShow(output));
                Assert.Equal("Example text created by StandaloneFileBrowser", File.ReadAllText(Named("saved.txt")));
                var saved = new Texture2D(2, 2);
                // LoadImage resizes the 2 by 2 placeholder to the file's own size, so the width of
                // 100 comes from the saved PNG.
                saved.LoadImage(File.ReadAllBytes(Named("saved.png")));
                Assert.Equal(100, saved.width);
                // Exactly five sorted names: the cancelled save wrote nothing.
                Assert.Equal(new[] { "a.txt", "b.txt", "image.png", "saved.png", "saved.txt" }, Directory.GetFiles(files).Select(Path.GetFileName).OrderBy(name => name));
            }
        }
    }
}
