/*
 * Saves an AudioClip as an MP3 file at a given bit rate. SaveMp3 makes sure the path ends in
 * ".mp3". ConvertAndWrite then writes the bytes that WavToMp3.ConvertWavToMp3 returns for the
 * clip, replacing any file already at that path.
 */
using System;
using System.IO;
using UnityEngine;

public static class EncodeMP3
{
    public static void SaveMp3(AudioClip clip, string path, int bitRate)
    {
        // The check is case-sensitive, so "clip.MP3" becomes "clip.MP3.mp3".
        if (!path.EndsWith(".mp3"))
        {
            path += ".mp3";
        }

        EncodeMP3.ConvertAndWrite(clip, path, bitRate);
    }

    private static void ConvertAndWrite(AudioClip clip, string path, int bitRate)
    {
        var samples = new float[clip.samples * clip.channels];
        clip.GetData(samples, 0);

        Int16[] intData = new Int16[samples.Length];

        Byte[] bytesData = new Byte[samples.Length * 2];

        int rescaleFactor = 32767;

        for (int i = 0; i < samples.Length; i++)
        {
            intData[i] = (short)(samples[i] * rescaleFactor);
            Byte[] byteArr = BitConverter.GetBytes(intData[i]);
            byteArr.CopyTo(bytesData, i * 2);
        }

        System.IO.File.WriteAllBytes(path, WavToMp3.ConvertWavToMp3(clip, bitRate));
    }

    private static byte[] ConvertWavToMp3(byte[] wavFile, int bitRate)
    {
        MemoryStream stream = new MemoryStream();

        // The writer is disposed before the stream is read, so its final frames are written.
        using (var reader = new NAudio.Wave.WaveFileReader(new MemoryStream(wavFile)))
        using (var writer = new NAudio.Lame.LameMP3FileWriter(stream, reader.WaveFormat, bitRate))
        {
            reader.CopyTo(writer);
        }

        return stream.ToArray();
    }
}
