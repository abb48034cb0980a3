using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>The MP3 encoding of an audio clip, in the test's own process.</summary>
    public class Mp3Tests
    {
        [Fact]
        public void SaveMp3WritesTheFramesOfAToneToAPathThatItGivesTheMp3Extension()
        {
            // One second of a 440 Hz tone, mono at 44.1 kHz.
            AudioClip clip = AudioClip.Create("tone", 44100, 1, 44100, false);
            var samples = new float[44100];
            for (int i = 0; i < samples.Length; i++)
            {
                samples[i] = 0.5f * Mathf.Sin(2 * Mathf.PI * 440 * i / 44100f);
            }
            clip.SetData(samples, 0);
            // A folder of its own, so that the downloads test finds no other MP3 in the data folder.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, "tone");

            EncodeMP3.SaveMp3(clip, path, 128);

            byte[] mp3 = File.ReadAllBytes(path + ".mp3");
            Directory.Delete(folder, true);
            // MPEG-1 layer III frames at 128 kbit/s and 44.1 kHz: each starts with its sync word and
            // is 417 or 418 bytes long, about 38 of them a second.
            int frames = 0;
            for (int at = 0; at + 4 <= mp3.Length; frames++)
            {
                Assert.Equal(0xFF, mp3[at]);
                Assert.Equal(0xFB, mp3[at + 1]);
                Assert.Equal(0x9, mp3[at + 2] >> 4);
                at += 417 + ((mp3[at + 2] >> 1) & 1);
            }
            Assert.InRange(frames, 38, 42);
        }
    }
}
