/*
 * Audio source contract: a wave format, and Read, which fills a byte buffer from an offset.
 */
namespace NAudio.Wave
{
    public interface IWaveProvider
    {
        WaveFormat WaveFormat { get; }
        int Read(byte[] buffer, int offset, int count);
    }
}
