// Stand-in for SavWav: writes a WAV file's header for an AudioClip's 16-bit samples.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public static class SavWav
{
    private const int HeaderSize = 44;

    /// <summary>
    /// Writes the 44-byte RIFF header at the start of a stream that already holds the clip's 16-bit
    /// samples after 44 free bytes, and leaves the stream at its start.
    /// </summary>
    public static void WriteHeader(Stream stream, AudioClip clip)
    {
        int channels = clip.channels;
        int frequency = clip.frequency;
        int dataSize = (int)stream.Length - HeaderSize;
        stream.Seek(0, SeekOrigin.Begin);
        var writer = new BinaryWriter(stream, Encoding.ASCII, true);
        writer.Write(Encoding.ASCII.GetBytes("RIFF"));
        writer.Write(dataSize + HeaderSize - 8);
        writer.Write(Encoding.ASCII.GetBytes("WAVE"));
        writer.Write(Encoding.ASCII.GetBytes("fmt "));
        writer.Write(16);
        writer.Write((short)1);
        writer.Write((short)channels);
        writer.Write(frequency);
        writer.Write(frequency * channels * 2);
        writer.Write((short)(channels * 2));
        writer.Write((short)16);
        writer.Write(Encoding.ASCII.GetBytes("data"));
        writer.Write(dataSize);
        writer.Flush();
        stream.Seek(0, SeekOrigin.Begin);
    }
}
