// Stand-in for NAudio.Lame's LameMP3FileWriter: encodes 16-bit PCM to MP3 through Debian's
// libmp3lame.so.0.
using System;
using System.IO;
using System.Runtime.InteropServices;
using NAudio.Wave;

namespace NAudio.Lame
{
    public class LameMP3FileWriter : Stream
    {
        /// <summary>
        /// This stub binds to the system's libmp3lame.so.0 by name, so it works only where that
        /// shared library loads, whereas NAudio.Lame ships and loads its own libmp3lame DLLs for
        /// Windows.
        /// </summary>
        private const string Library = "libmp3lame.so.0";

        [DllImport(Library)] private static extern IntPtr lame_init();
        [DllImport(Library)] private static extern int lame_set_in_samplerate(IntPtr gfp, int rate);
        [DllImport(Library)] private static extern int lame_set_num_channels(IntPtr gfp, int channels);
        [DllImport(Library)] private static extern int lame_set_brate(IntPtr gfp, int brate);
        [DllImport(Library)] private static extern int lame_set_mode(IntPtr gfp, int mode);
        [DllImport(Library)] private static extern int lame_init_params(IntPtr gfp);
        [DllImport(Library)] private static extern int lame_encode_buffer(IntPtr gfp, short[] left, short[] right, int samples, byte[] mp3buf, int size);
        [DllImport(Library)] private static extern int lame_encode_buffer_interleaved(IntPtr gfp, short[] pcm, int samples, byte[] mp3buf, int size);
        [DllImport(Library)] private static extern int lame_encode_flush(IntPtr gfp, byte[] mp3buf, int size);
        [DllImport(Library)] private static extern int lame_close(IntPtr gfp);

        private readonly Stream output;
        private readonly int channels;
        private IntPtr lame;
        private byte[] pending = new byte[0];
        private bool flushed;

        public LameMP3FileWriter(Stream outStream, WaveFormat format, int bitRate)
        {
            if (format.Encoding != WaveFormatEncoding.Pcm || format.BitsPerSample != 16)
            {
                throw new ArgumentException("Only 16-bit PCM input is supported", nameof(format));
            }
            output = outStream;
            channels = format.Channels;
            lame = lame_init();
            lame_set_in_samplerate(lame, format.SampleRate);
            lame_set_num_channels(lame, channels);
            lame_set_brate(lame, bitRate);
            lame_set_mode(lame, channels == 1 ? 3 : 1);
            if (lame_init_params(lame) < 0)
            {
                throw new InvalidOperationException("LAME refused the encoder settings");
            }
        }

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => output.Length;
        public override long Position { get { return output.Position; } set { throw new NotSupportedException(); } }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (flushed)
            {
                throw new InvalidOperationException("The encoder has been flushed");
            }
            var data = new byte[pending.Length + count];
            Buffer.BlockCopy(pending, 0, data, 0, pending.Length);
            Buffer.BlockCopy(buffer, offset, data, pending.Length, count);
            int frameBytes = 2 * channels;
            int usable = data.Length / frameBytes * frameBytes;
            pending = new byte[data.Length - usable];
            Buffer.BlockCopy(data, usable, pending, 0, pending.Length);
            Encode(data, usable);
        }

        private void Encode(byte[] data, int byteCount)
        {
            int samples = byteCount / 2;
            if (samples == 0)
            {
                return;
            }
            var pcm = new short[samples];
            Buffer.BlockCopy(data, 0, pcm, 0, samples * 2);
            int frames = samples / channels;
            var mp3 = new byte[(int)(1.25 * frames) + 7200];
            int written = channels == 1
                ? lame_encode_buffer(lame, pcm, pcm, frames, mp3, mp3.Length)
                : lame_encode_buffer_interleaved(lame, pcm, frames, mp3, mp3.Length);
            if (written < 0)
            {
                throw new IOException("LAME failed to encode: " + written);
            }
            output.Write(mp3, 0, written);
        }

        /// <summary>Writes out the last frames; no more samples can follow.</summary>
        public override void Flush()
        {
            if (flushed || lame == IntPtr.Zero)
            {
                output.Flush();
                return;
            }
            flushed = true;
            var mp3 = new byte[7200];
            int written = lame_encode_flush(lame, mp3, mp3.Length);
            if (written > 0)
            {
                output.Write(mp3, 0, written);
            }
            output.Flush();
        }

        protected override void Dispose(bool disposing)
        {
            if (lame != IntPtr.Zero)
            {
                Flush();
                lame_close(lame);
                lame = IntPtr.Zero;
            }
            base.Dispose(disposing);
        }

        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
