/*
 * Turns an AudioClip into MP3 bytes. It converts the clip's float samples to 16-bit PCM, builds an
 * in-memory WAV stream with a header, and has NAudio's LAME writer encode it at the given bit
 * rate.
 */
using NAudio.Lame;
using NAudio.Wave;
using System;
using System.IO;
using UnityEngine;
using NAudio.Wave.SampleProviders;

public static class WavToMp3
{
    public static byte[] ConvertWavToMp3(AudioClip clip, int bitRate)
    {
        // GetData fills interleaved samples for all channels, so the buffer length is samples
        // times channels.
        var samples = new float[clip.samples * clip.channels];
        clip.GetData(samples, 0);

        // Scales the float range from -1 to 1 to 16-bit values; for example 0.5 becomes 16383
        // after truncation.
        const float rescaleFactor = 32767; 
        var shortSamples = new short[samples.Length];
        var shortSamplesBytes = new byte[samples.Length * 2];

        for (var i = 0; i < samples.Length; i++)
        {
            shortSamples[i] = (short)(samples[i] * rescaleFactor);
            var byteArr = BitConverter.GetBytes(shortSamples[i]);
            byteArr.CopyTo(shortSamplesBytes, i * 2);
        }
        var mp3 = new MemoryStream();
        // The first 44 bytes are left zero as room for the header, which WriteHeader is given
        // after the sample bytes are written.
        var ms = new MemoryStream(44 + shortSamplesBytes.Length);
        
        for(var i = 0; i < 44; i++)
            ms.WriteByte(0);
        
        ms.Write(shortSamplesBytes, 0, shortSamplesBytes.Length);
        SavWav.WriteHeader(ms, clip);

        using (var reader = new WaveFileReader(ms))
        using (var writer = new LameMP3FileWriter(mp3, reader.WaveFormat, bitRate))
        {
            reader.CopyTo(writer);
            // Flushing inside the using block pushes encoded data into the mp3 stream before it is
            // read out.
            writer.Flush();
        }

        return mp3.ToArray();
    }
}
